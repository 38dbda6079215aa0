// Test helper: the roster service stand-in on a free loopback port and the app on the device stand-in, each with data of its own.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Android;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace Tests
{
	public sealed class Phone : IDisposable
	{
		static readonly string folder = Path.GetDirectoryName (typeof (Phone).Assembly.Location);
		readonly string data = Path.Combine (Path.GetTempPath (), "roster-test-" + Guid.NewGuid ().ToString ("N"));
		public readonly RosterServer.Server Server = new RosterServer.Server (Path.Combine (folder, "seed.json"));
		public readonly string Url;
		public Device Device;

		/// <summary>A phone running the app, logged in as the user unless user is null.</summary>
		public Phone (string user = "staff", string password = "staff123")
		{
			var probe = new TcpListener (IPAddress.Loopback, 0);
			probe.Start ();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop ();
			Url = "http://127.0.0.1:" + port;
			Server.Start (port);
			Restart ();
			if (user != null)
				Login (user, password);
		}

		public string Login (string user, string password)
		{
			return Do ("type loginServerAddress " + Url, "type loginUsername " + user, "type loginPassword " + password, "tap loginButton");
		}

		public RosterServer.Task Task (int id)
		{
			return Server.Tasks.First (t => t.TaskId == id);
		}

		/// <summary>Starts the app anew on the same data folder, as after the phone closed it.</summary>
		public void Restart ()
		{
			Device = new Device (typeof (ValvaNex.MainApplication).Assembly.Location, data);
		}

		/// <summary>Runs the commands as a person types them and answers the screen after them.</summary>
		public string Do (params string[] commands)
		{
			foreach (var command in commands)
				Assert.DoesNotContain ("error:", Device.Exec (command));
			return Device.Show ();
		}

		/// <summary>The screens until one shows the text (web answers that open no progress dialog), 10 seconds at most.</summary>
		public string Wait (string text)
		{
			var seen = "";
			for (int i = 0; i < 200 && !seen.Contains (text); i++) {
				Thread.Sleep (50);
				seen += Do ("");
			}
			Assert.Contains (text, seen);
			return seen;
		}

		/// <summary>Opens a page from the side menu by its title.</summary>
		public string Open (string title)
		{
			Do ("tap menuButton");
			return Do ("item menuList " + Row (Device.Show (), title));
		}

		/// <summary>The position of the first list row that holds the text.</summary>
		public static int Row (string screen, string text)
		{
			return int.Parse (Regex.Match (screen, @"\[(\d+)\][^\n]*" + Regex.Escape (text)).Groups [1].Value);
		}

		public void Dispose ()
		{
			Server.Stop ();
			Directory.Delete (data, true);
		}
	}
}
