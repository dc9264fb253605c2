// Stand-in for the game server: the console start of the WebSocket server in Server.cs.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// dotnet run --project stubs/GameServer -- [--port N] [--responses FILE]
	/// Defaults: port 2059, responses.json beside the binary. Runs until Ctrl+C.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 2059;
			string responses = Server.DefaultResponsesPath;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port" && i + 1 < args.Length)
					port = int.Parse(args[++i]);
				else if (args[i] == "--responses" && i + 1 < args.Length)
					responses = Path.GetFullPath(args[++i]);
				else
				{
					Console.Error.WriteLine("usage: GameServer [--port N] [--responses FILE]");
					return 2;
				}
			}

			ManualResetEvent quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
			using (Server server = new Server())
			{
				server.Start(port, responses);
				Console.WriteLine("GameServer listening on 127.0.0.1:" + server.Port + ", responses " + responses);
				quit.WaitOne();
			}
			return 0;
		}
	}
}
