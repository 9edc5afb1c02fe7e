namespace atfdata
{
	/// <summary>
	/// The result of a test case.
	/// </summary>
	public class TestResult
	{
		/// <summary>
		/// True if the test failed.
		/// </summary>
		public bool failed;

		/// <summary>
		/// Why the test failed; empty if it passed.
		/// </summary>
		public string errorMessage;
	}
}
