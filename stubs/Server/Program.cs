// Stand-in for the game's server (not available here): console start; operator lines from stdin.
using System;

namespace Server
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 7691, http = 7692;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				else if (args[i] == "--http") http = int.Parse(args[i + 1]);
			}
			PoolServer server = new PoolServer(port, http);
			server.Start();
			Console.WriteLine("Server listening on 127.0.0.1:" + port + " (tcp) and http://127.0.0.1:" + http + "/");
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
				if (line.Trim().Length > 0) server.Operator(line.Trim());
			}
			// Once its console input ends (started in the background), it runs until it is stopped.
			if (line == null)
				System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			server.Stop();
			return 0;
		}
	}
}
