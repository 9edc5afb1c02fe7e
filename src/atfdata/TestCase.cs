namespace atfdata
{
	/// <summary>
	/// A single test case, one file of the campaign's folder.
	/// </summary>
	public class TestCase
	{
		/// <summary>
		/// The name of the test, the name of its file.
		/// </summary>
		public string name;

		/// <summary>
		/// The result of the test run.
		/// </summary>
		public TestResult testResult;
	}
}
