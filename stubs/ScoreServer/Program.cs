// Stand-in for the game's score servers (written for this project, not the real server).
using System;
using System.IO;
using System.Threading;

namespace ScoreServer {
	internal static class Program {
		static void Main(string[] args) {
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			Server server = new Server(port, Path.Combine(AppContext.BaseDirectory, "users.txt"));
			server.Start();
			Console.WriteLine("ScoreServer listening on http://127.0.0.1:" + port + "/");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
