// Entry point of the stand-in for the roster web service the app talks to: mono RosterServer.exe PORT SEEDFILE.
using System.Threading;

namespace RosterServer
{
	static class Program
	{
		static void Main(string[] args)
		{
			new Server(args[1]).Start(int.Parse(args[0]));
			System.Console.WriteLine("Roster service listening on http://127.0.0.1:" + args[0] + "/");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
