using System;
using System.Collections.Generic;
using System.IO;
using atfconsoleinterface;
using atfdata;
using atftestservice;
using Xunit;

namespace atfconsoleinterface.tests
{
	/// <summary>
	/// Tests of the console view and the runner behind it. They share Console and the current directory, so
	/// they stay in one class and do not run in parallel.
	/// </summary>
	public class ConsoleViewTests
	{
		/// <summary>
		/// Makes a new empty temporary folder.
		/// </summary>
		private static string makeFolder()
		{
			return Directory.CreateTempSubdirectory("atf").FullName;
		}

		/// <summary>
		/// Writes a script into the folder, with its run bit if executable is set.
		/// </summary>
		private static void writeScript(string folder, string name, string body, bool executable = true)
		{
			string file = Path.Combine(folder, name);
			File.WriteAllText(file, "#!/bin/sh\n" + body + "\n");
			if (executable)
			{
				File.SetUnixFileMode(file, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
			}
		}

		/// <summary>
		/// Runs the console view with the arguments and returns what it printed.
		/// </summary>
		private static string runView(params string[] args)
		{
			TextWriter original = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				new ConsoleView().run(args);
			}
			finally
			{
				Console.SetOut(original);
			}
			return output.ToString();
		}

		[Fact]
		public void runPrintsProgressAndSummaryWithFailures()
		{
			string folder = makeFolder();
			writeScript(folder, "a_pass.sh", "exit 0");
			writeScript(folder, "b_fail.sh", "echo 'value was 41' >&2\nexit 1");

			string output = runView(folder);

			Assert.Contains("Results for Campaign: " + Path.GetFileName(folder), output);
			Assert.Contains("Tests run: 2 passed: 1 failed: 1", output);
			Assert.Contains("b_fail.sh failed with ErrorMessage: value was 41", output);
			Assert.Contains("Test 2/2 done", output);
		}

		[Fact]
		public void runnerReportsTestsThatCannotRunOrFailSilently()
		{
			string folder = makeFolder();
			writeScript(folder, "a_norunbit.sh", "exit 0", false);
			writeScript(folder, "b_silent.sh", "exit 3");
			ATFRunner runner = new ATFRunner();
			List<string> notifications = new List<string>();
			TestCampaign campaign = null;
			runner.TestNotification += (sender, e) => notifications.Add(e);
			runner.TestResultNotification += (sender, e) => campaign = e;

			runner.startTests(folder);

			Assert.Equal("a_norunbit.sh", campaign.testCases[0].name);
			Assert.True(campaign.testCases[0].testResult.failed);
			Assert.NotEmpty(campaign.testCases[0].testResult.errorMessage);
			Assert.True(campaign.testCases[1].testResult.failed);
			Assert.Equal("exit code 3", campaign.testCases[1].testResult.errorMessage);

			notifications.Clear();
			campaign = null;
			runner.startTests(Path.Combine(folder, "missing"));

			Assert.Contains("does not exist", Assert.Single(notifications));
			Assert.Null(campaign);
		}

		[Fact]
		public void runTakesRelativeAndEmptyPathsFromCurrentDirectory()
		{
			string folder = makeFolder();
			string original = Directory.GetCurrentDirectory();
			Directory.CreateDirectory(Path.Combine(folder, "relative"));
			writeScript(Path.Combine(folder, "relative"), "pass.sh", "exit 0");
			Directory.SetCurrentDirectory(folder);
			try
			{
				Assert.Contains("Results for Campaign: relative", runView("relative"));
				Assert.Contains("Results for Campaign: " + Path.GetFileName(folder), runView(""));
			}
			finally
			{
				Directory.SetCurrentDirectory(original);
			}
		}
	}
}
