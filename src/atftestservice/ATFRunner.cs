using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using atfdata;
using log4net;

namespace atftestservice
{
	/// <summary>
	/// Runs every file of a folder as a test program. Exit code 0 passes, any other fails.
	/// </summary>
	public class ATFRunner : ITestService
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(ATFRunner));

		/// <summary>
		/// The progress of a test run.
		/// </summary>
		public class TestProgress
		{
			/// <summary>
			/// The number of tests finished so far.
			/// </summary>
			public int TestsDone;

			/// <summary>
			/// The number of tests in the run.
			/// </summary>
			public int TotalNumberOfTests;
		}

		/// <summary>
		/// Raised with a message about the test run.
		/// </summary>
		public event EventHandler<string> TestNotification;

		/// <summary>
		/// Raised after each test with the progress of the run.
		/// </summary>
		public event EventHandler<TestProgress> TestProgressUpdate;

		/// <summary>
		/// Raised at the end of the run with the campaign and its results.
		/// </summary>
		public event EventHandler<TestCampaign> TestResultNotification;

		/// <summary>
		/// Runs every file directly in the folder, in ordinal order of name, and returns when the run is over.
		/// </summary>
		/// <param name="path">The folder that holds the tests.</param>
		public void startTests(string path)
		{
			if (!Directory.Exists(path))
			{
				TestNotification?.Invoke(this, "Folder " + path + " does not exist, no tests were executed.");
				return;
			}

			TestCampaign campaign = new TestCampaign { name = new DirectoryInfo(path).Name };
			string[] files = Directory.GetFiles(path);
			Array.Sort(files, StringComparer.Ordinal);

			string start = string.Format("Running {0} tests from {1}", files.Length, path);
			log.Info(start);
			TestNotification?.Invoke(this, start);

			foreach (string file in files)
			{
				TestCase tc = new TestCase { name = Path.GetFileName(file), testResult = runTest(file, path) };
				campaign.testCases.Add(tc);
				TestProgressUpdate?.Invoke(this, new TestProgress { TestsDone = campaign.testCases.Count, TotalNumberOfTests = files.Length });
			}

			TestResultNotification?.Invoke(this, campaign);
		}

		/// <summary>
		/// Starts the file as a program and waits for its end.
		/// </summary>
		/// <returns>The result of the test.</returns>
		/// <param name="file">The test file.</param>
		/// <param name="folder">The working directory of the test.</param>
		private TestResult runTest(string file, string folder)
		{
			TestResult result = new TestResult { errorMessage = string.Empty };
			try
			{
				ProcessStartInfo info = new ProcessStartInfo(file)
				{
					WorkingDirectory = folder,
					UseShellExecute = false,
					RedirectStandardOutput = true,
					RedirectStandardError = true
				};
				using (Process process = Process.Start(info))
				{
					// Standard error is read in the background so that neither stream can block the other.
					Task<string> error = process.StandardError.ReadToEndAsync();
					string output = process.StandardOutput.ReadToEnd();
					process.WaitForExit();

					if (process.ExitCode != 0)
					{
						result.failed = true;
						result.errorMessage = error.Result.Trim();
						if (result.errorMessage.Length == 0)
						{
							result.errorMessage = "exit code " + process.ExitCode;
						}
					}
					log.Info(string.Format("{0} {1}: {2}{3}{4}", Path.GetFileName(file),
						result.failed ? "failed" : "passed", result.errorMessage, Environment.NewLine, output + error.Result));
				}
			}
			catch (Exception e)
			{
				result.failed = true;
				result.errorMessage = e.Message;
				log.Info(Path.GetFileName(file) + " failed: " + e.Message);
			}
			return result;
		}
	}
}
