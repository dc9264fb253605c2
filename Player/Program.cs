// The start: dotnet run --project Player -- [--scene MainMonoBehavior|GM] [--server HOST:PORT]
// [--account NAME] [--data DIR]. Reads one command a line from standard input while the frames run.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "MainMonoBehavior", server = null, account = "player1", data = Directory.GetCurrentDirectory();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--scene": scene = args[i + 1]; break;
                case "--server": server = args[i + 1]; break;
                case "--account": account = args[i + 1]; break;
                case "--data": data = args[i + 1]; break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }
        string dir = AppContext.BaseDirectory;
        Host host = new Host(Path.Combine(dir, "scenes.json"), Path.Combine(dir, "Resources"), data, server, account);
        host.Boot(scene);

        // Commands are read on their own thread so that the frames go on while nothing is typed.
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
                lines.Add(line);
            lines.Add("quit");
        }) { IsBackground = true }.Start();

        while (!host.Quit)
        {
            if (lines.TryTake(out string command))
                Console.Write(host.Execute(command));
            else
                host.Frame();
        }
        return 0;
    }
}
