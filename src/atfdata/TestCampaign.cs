using System.Collections.Generic;

namespace atfdata
{
	/// <summary>
	/// A test campaign: the tests of one folder and their results.
	/// </summary>
	public class TestCampaign
	{
		/// <summary>
		/// The name of the campaign, the name of its folder.
		/// </summary>
		public string name;

		/// <summary>
		/// The test cases of the campaign.
		/// </summary>
		public List<TestCase> testCases = new List<TestCase>();
	}
}
