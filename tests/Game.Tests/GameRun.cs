using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Plays the game as a player does: the start as its own program, fed the player's commands,
    /// against the game-server stand-in running in this test on the port the client uses.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public const int ServerPort = 7882;

        static bool serverStarted;

        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        public GameRun()
        {
            if (!serverStarted)
            {
                GameServer.Program.Start(ServerPort);
                serverStarted = true;
            }
            GameServer.Accounts.Clear();
            // A game run in this process (a tap on its title) sets the client's serializer, which
            // the server's modules share.
            Engine.Framework.Module.Serailizer = new Engine.Framework.Module.DefaultSerializer();
        }

        /// <summary>Runs the start with these commands (one a line) and returns what it printed.</summary>
        public string Play(string commands, IDictionary<string, string> settings = null)
        {
            string start = Path.Combine(AppContext.BaseDirectory, "Start.dll");
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + start + "\"");
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.UseShellExecute = false;
            info.WorkingDirectory = AppContext.BaseDirectory;
            info.Environment["GAME_DATA"] = DataPath;
            info.Environment["GAME_ASSETS"] = FindAssets();
            info.Environment["GAME_FRAME_MS"] = "1";
            if (settings != null)
            {
                foreach (KeyValuePair<string, string> pair in settings)
                    info.Environment[pair.Key] = pair.Value;
            }
            StringBuilder output = new StringBuilder();
            using (Process process = Process.Start(info))
            {
                process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                process.StandardInput.Write(commands.Replace("\r", string.Empty).TrimEnd('\n') + "\nquit\n");
                process.StandardInput.Close();
                if (!process.WaitForExit(180000))
                    process.Kill(true);
                process.WaitForExit();
            }
            lock (output)
                return output.ToString();
        }

        static string FindAssets()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "assets");
                if (Directory.Exists(candidate))
                    return candidate;
            }
            throw new DirectoryNotFoundException("assets");
        }

        public void Dispose()
        {
            if (Directory.Exists(DataPath))
                Directory.Delete(DataPath, true);
        }
    }
}
