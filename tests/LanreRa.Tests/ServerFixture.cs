using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace LanreRa.Tests
{
    /// <summary>The server stand-in, on the port of the app's config, for the whole test run.</summary>
    public sealed class ServerFixture : IDisposable
    {
        public const string Notice = "今日数据已更新";
        readonly Process server;
        readonly List<string> log = new List<string>();

        public ServerFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs/server/hcp.py"))) root = Path.GetDirectoryName(root);
            var start = new ProcessStartInfo("python3", "stubs/server/hcp.py --port 8080 --notice " + Notice)
            {
                WorkingDirectory = root,
                UseShellExecute = false,
                RedirectStandardError = true,
                StandardErrorEncoding = Encoding.UTF8,
            };
            // Makes Python write UTF-8 to match the stderr decoding set above, so the Chinese
            // notice and log lines read back intact.
            start.EnvironmentVariables["PYTHONUTF8"] = "1";
            server = Process.Start(start);
            server.ErrorDataReceived += (sender, e) => { if (e.Data != null) lock (log) log.Add(e.Data); };
            // Lines are read only from this call on, after the handler is attached, so none are
            // missed.
            server.BeginErrorReadLine();
            var waited = Stopwatch.StartNew();
            while (!Log.Exists(line => line.StartsWith("hcp server stand-in")))
            {
                if (server.HasExited || waited.Elapsed > TimeSpan.FromSeconds(20))
                    throw new InvalidOperationException("the server stand-in did not start:\n" + string.Join("\n", Log));
                Thread.Sleep(50);
            }
        }

        /// <summary>What the server has written so far: a line per request, one per launch report.</summary>
        public List<string> Log { get { lock (log) return new List<string>(log); } }

        public void Dispose()
        {
            if (!server.HasExited) server.Kill();
            server.Dispose();
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }
}
