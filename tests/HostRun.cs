using System;
using System.Diagnostics;
using System.IO;

namespace MiniFootball.Tests
{
    // Runs the host as a player would: a fresh process on a data folder, commands typed on its standard input.
    static class HostRun
    {
        public static string NewDataDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "mf-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // The server's clock at noon (UTC), clear of the career's daily lock.
        public static string Run(string dataDir, params string[] commands) => RunWith("--clock 12:00", dataDir, commands);

        // With more of the host's options, e.g. "--device ID --clock 12:00".
        public static string RunWith(string options, string dataDir, params string[] commands)
        {
            var host = Path.Combine(AppContext.BaseDirectory, "MiniFootball.Host.dll");
            var info = new ProcessStartInfo("dotnet", $"\"{host}\" --data \"{dataDir}\" {options}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            using var process = Process.Start(info);
            var output = process.StandardOutput.ReadToEndAsync();
            foreach (var command in commands) process.StandardInput.WriteLine(command);
            process.StandardInput.Close();
            if (!process.WaitForExit(120000)) process.Kill();
            return output.Result;
        }
    }
}
