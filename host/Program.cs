using System;
using System.Globalization;
using System.IO;

namespace MiniFootball.Host
{
    // dotnet run --project host [-- --data DIR] [--device ID] [--clock TIME] [--server FILE]: starts the game at the
    // PreLoader scene and reads commands, one a line, until `quit`, the end of input, or the game quits. The device id
    // is the career's login; TIME (UTC, e.g. 21:05) sets the game server's clock, which runs on from there; FILE keeps
    // the game server's objects: two data folders (two devices) given one FILE meet on one server.
    static class Program
    {
        static void Main(string[] args)
        {
            var dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MiniFootballData");
            string device = null;
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--data") dataDir = args[i + 1];
                else if (args[i] == "--device") device = args[i + 1];
                else if (args[i] == "--server") Parse.ParseClient.StorePath = args[i + 1];
                else if (args[i] == "--clock")
                {
                    var offset = DateTime.Parse(args[i + 1], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal) - DateTime.UtcNow;
                    Parse.ParseClient.Clock = () => DateTime.UtcNow + offset;
                }
            var host = new GameHost(dataDir) { DeviceId = device };
            host.Start();
            string line;
            while (host.Running && (line = Console.ReadLine()) != null) host.Execute(line);
        }
    }
}
