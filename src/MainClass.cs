using System;
using System.IO;
using atfdata;
using atftestservice;
using log4net.Config;

namespace atfconsoleinterface
{
	class MainClass
	{
		public MainClass ()
		{

		}
		
		/// <summary>
		/// Main method, entry point for program execution
		/// </summary>
		/// <param name="args">Arguments.</param>
		public static void Main(string[] args)
		{
			// log4net must be configured before the runner is created so that logging during setup
			// and the test run is not lost.
			XmlConfigurator.Configure();

			new ConsoleView().run(args);
		}
	}

	/// <summary>
	/// This class represents a view for the console application. It performs the testrun for the path given in
	/// the program arguments and prints progress and results. 
	/// </summary>
	public class ConsoleView
	{

        private ATFRunner runner;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConsoleView"/> class.
        /// </summary>
        public ConsoleView ()
        {
            runner = new ATFRunner();

            registerEvents();
        }

        /// <summary>
        /// Run the specified args. Executes the testcases in the given folder. If no folder is specified the current
        /// directory will be choosen.
        /// </summary>
        /// <param name="args">Argument of the programm. A path to the cases which should be executed.</param>
        public void run (string[] args)
		{
			string path = getPath(args);

            try
            {
                // The result is discarded; the call only checks that the path is well formed,
                // since GetFullPath throws on illegal characters or an unsupported format.
                Path.GetFullPath(path);
            }
            catch (Exception e)
            {
                Console.WriteLine("Illegal path, no tests were executed.");
				Console.WriteLine(e.Message);
				// Exit code 1 tells the calling shell that no tests were run.
				System.Environment.Exit(1);
            }

            runner.startTests(path);
		}

        /// <summary>
        /// Gets the path of the test files. Uses current directory of no location was specified in arguments.
        /// </summary>
        /// <returns>The path.</returns>
        /// <param name="args">Arguments.</param>
        private string getPath (string[] args)
		{
			if (args.Length == 0) {
				return Directory.GetCurrentDirectory ();
			} else {
				string path = args [0];
                if (Path.IsPathRooted(path)) {
                    return path;
                }
                else { 
                    return Directory.GetCurrentDirectory() + "/" + path;
                }
			}
		}

        /// <summary>
        /// Registers for testservice events.
        /// </summary>
        private void registerEvents () {
            // The casts assume the sender of every event implements ITestService. Any other sender
            // throws InvalidCastException inside the handler.
            runner.TestNotification += (sender, e) => 
                    onTestNotificationReceived ((ITestService)sender, e);
            runner.TestProgressUpdate += (sender, e) => 
                    onProgressUpdateReceived ((ITestService)sender, e);
            runner.TestResultNotification += (sender, e) => 
                    onTestResultReceived ((ITestService)sender, e);
        }

        /// <summary>
        /// Output the test notification in the console
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">The test notification.</param>
        private void onTestNotificationReceived(ITestService sender, string e)
        {
            Console.WriteLine(e);
        }

        /// <summary>
        /// Output the progress in the console. Progressbar showing done tests in comparison to remainging tests
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">The progress data.</param>
        private void onProgressUpdateReceived(ITestService sender, ATFRunner.TestProgress e)
        {
            int testsDone = e.TestsDone;
            int totalTests = e.TotalNumberOfTests;
            // Integer division rounds down, so 7 of 9 tests gives 700 / 9 = 77%. A zero total
            // throws DivideByZeroException.
            int percentage = testsDone * 100 / totalTests;

            string bar = String.Empty;
            // One bar character stands for 2%, so the bar is at most 50 characters wide and 77%
            // draws 38 of them.
            for (int i = 0; i < percentage/2; i++)
            {
                bar += "|";
            }

            updateConsoleLine(string.Format("{0}% {1} Test {2}/{3} done", percentage, bar, testsDone, totalTests));
        }

        /// <summary>
        /// Handles the test results and prints the results on the console
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="campaign">The result campaign.</param>
        private void onTestResultReceived(ITestService sender, TestCampaign campaign)
        {
            int successful = 0;
            int failed = 0;

            foreach (TestCase tc in campaign.testCases)
            {
                if (tc.testResult.failed)
                {
                    failed++; 
                }
                else
                {
                    successful++;
                }
            }

            // Two blank lines move the summary off the progress line, which was written without a
            // line break.
            Console.WriteLine(string.Empty);
            Console.WriteLine(string.Empty);

            Console.WriteLine(".......................................................");
            Console.WriteLine("Results for Campaign: " + campaign.name);
            Console.WriteLine(string.Format("Tests run: {0} passed: {1} failed: {2}",
                        campaign.testCases.Count, 
                        successful,
                        failed
                    )
               );

            foreach (var tc in campaign.testCases)
            {
                // The color is set for every test, but only failed tests write anything, so only
                // failure messages come out in red.
                Console.ForegroundColor = ConsoleColor.Red;
                if (tc.testResult.failed)
                {
                    Console.WriteLine(tc.name + " failed with ErrorMessage: " + tc.testResult.errorMessage);
                }

                // Resetting after each test keeps the closing separator and any later output in
                // the default color.
                Console.ResetColor();
            }

            Console.WriteLine(".......................................................");
        }

        /// <summary>
        /// Updates thte console line.
        /// </summary>
        /// <param name="line">Line.</param>
        private void updateConsoleLine(string line)
        {
            // The carriage return moves the cursor to the start of the line so each update
            // overwrites the last one. The trailing spaces cover leftover characters when the new
            // text is shorter than the old.
            Console.Write("\r{0}   ", line);
        }
	}
}
