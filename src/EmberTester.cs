/*
 * Runs an interactive console session against an IDeviceAccess device. It prints the root node,
 * then reads commands line by line and dispatches each one, by exact text or by regex, to
 * navigation, parameter get/set, function calls, reconnects or help. The local root holds the
 * current node: cd, reset and the connect commands replace it, and get and call reprint it.
 * printNode shows a node's number and identifier, followed by its children.
 */
using System;
using System.Text.RegularExpressions;
using atfemberlib;

namespace atfconsoleinterface
{

	public static class EmberTester
	{
		
		public static void Run(IDeviceAccess device)
		{
			ElementDTO root = device.getRootNode();
			printNode(root);
			string input;
			// Console.ReadLine returns null at end of input, so the loop ends there or on the
			// exact word "quit".
			while((input = Console.ReadLine()) != null && input != "quit")
			{
				
				Match match = null;
				// The captured id goes to getNodeByName without Trim, unlike set, get and call, so
				// surrounding spaces stay part of the name.
				if((match = Regex.Match(input, @"^cd (.*)\r?$")).Success)
				{
					root = device.getNodeByName(match.Groups[1].Value);
					printNode(root);
				}
				else if(input == "path")
				{
					string path = "device/identity";
					Console.WriteLine(device.getNodeByPath(path.Split('/')));
				}
				else if(input == "reset")
				{
					root = device.getRootNode();
					printNode(root);
				}
				else if((match = Regex.Match(input, @"^set (.*)\s?'(.*)'\r?$")).Success)
				{
					// Greedy group 1 backtracks to just before the last-but-one quote, so "set
					// gain '5'" gives "gain " (hence Trim) and "5".
					Console.WriteLine(device.setParameterValueByName(match.Groups[1].Value.Trim(), match.Groups[2].Value));
					Console.WriteLine("ParameterValue: " + device.getParameterValueByName(match.Groups[1].Value.Trim()));
				}
				else if((match = Regex.Match(input, @"^connect1")).Success)
				{
					// This pattern and the two below are anchored only at the start, so any input
					// beginning with the command word matches.
					device.connectToDevice ("192.168.1.106", 9009);
					root = device.getRootNode();
					printNode(root);
				}
				else if((match = Regex.Match(input, @"^connect2")).Success)
				{
					device.connectToDevice ("192.168.1.105", 9009);
					root = device.getRootNode();
					printNode(root);
				}
				else if((match = Regex.Match(input, @"^connect3")).Success)
				{
					device.connectToDevice ("192.168.1.104", 9009);
					root = device.getRootNode();
					printNode(root);
				}
				else if((match = Regex.Match(input, @"^get (.*)\r?$")).Success)
				{
					Console.WriteLine("ParameterValue: " + device.getParameterValueByName(match.Groups[1].Value.Trim()));
					printNode(root);
				}
				else if((match = Regex.Match(input, @"^call (.*)\r?$")).Success)
				{
					FunctionCallResult result = device.callEmberFunctionByName(match.Groups[1].Value.Trim());
					Console.WriteLine("Response: " + result.Response + " Success: " + result.Success);
					printNode(root);
				}
				else if(input == "?" || input == "help")
				{
					Console.WriteLine("cd <id>        - change to node with identifier <id>");
					Console.WriteLine("set <id> '<v>' - set value of parameter with identifier <id> to <v>");
					Console.WriteLine("get <id>       - get value of parameter with identifier <id>");
					Console.WriteLine("call <id>      - calls function with identifier <id>");
					Console.WriteLine("reset          - change to root node");
					Console.WriteLine("quit           - exit program");
				}
				else if(!String.IsNullOrEmpty(input))
				{
					// Reached only for non-empty text, so blank lines are skipped silently.
					Console.WriteLine("Unknown command");
				}
			}
		}
		
		public static void printNode(ElementDTO node)
		{
			Console.WriteLine();
			Console.WriteLine("Number: " + node.Number + " Identifier: " + node.Identifier);
			// Child lines print the identifier before the number, the reverse of the header line.
			foreach(ElementDTO child in node.Children)
			{
				Console.WriteLine ("child: " + child.Identifier + " " + child.Number);
			}
			Console.WriteLine();
		}
	}
}
