using System;
using atfdata;

namespace atftestservice
{
	/// <summary>
	/// A service that runs tests and reports notifications, progress and results through its events.
	/// </summary>
	public interface ITestService
	{
		/// <summary>
		/// Raised with a message about the test run.
		/// </summary>
		event EventHandler<string> TestNotification;

		/// <summary>
		/// Raised after each test with the progress of the run.
		/// </summary>
		event EventHandler<ATFRunner.TestProgress> TestProgressUpdate;

		/// <summary>
		/// Raised at the end of the run with the campaign and its results.
		/// </summary>
		event EventHandler<TestCampaign> TestResultNotification;

		/// <summary>
		/// Runs the tests in the given folder and returns when the run is over.
		/// </summary>
		/// <param name="path">The folder that holds the tests.</param>
		void startTests(string path);
	}
}
