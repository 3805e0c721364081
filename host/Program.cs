using System;
using System.IO;

namespace MiniFootball.Host
{
    // dotnet run --project host [-- --data DIR]: starts the game at the PreLoader scene and reads commands,
    // one a line, until `quit`, the end of input, or the game quits.
    static class Program
    {
        static void Main(string[] args)
        {
            var dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MiniFootballData");
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--data") dataDir = args[i + 1];
            var host = new GameHost(dataDir);
            host.Start();
            string line;
            while (host.Running && (line = Console.ReadLine()) != null) host.Execute(line);
        }
    }
}
