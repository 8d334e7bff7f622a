using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using KNmUconcBD;
using Xunit;

namespace KNmUconcBD.Tests
{
    /// <summary>
    /// The stand-in server from stubs/ as its own process on 127.0.0.1 and a free port, with the
    /// lines it prints.
    /// </summary>
    public class ServerProcess : IDisposable
    {
        public readonly string Port;
        private readonly List<string> lines = new List<string>();
        private Process process;

        public ServerProcess()
        {
            // Port 0 lets the system choose a free port; the listener is stopped at once so that
            // the server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Start();
        }

        private void Start()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KNmUconcServer.exe");
            var listening = new ManualResetEventSlim();
            process = new Process();
            process.StartInfo = new ProcessStartInfo("mono", "\"" + exe + "\" 127.0.0.1 " + Port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            process.OutputDataReceived += (sender, e) =>
            {
                if (e.Data == null)
                    return;
                lock (lines)
                    lines.Add(e.Data);
                listening.Set();
            };
            process.Start();
            process.BeginOutputReadLine();
            // Waits at most 60 seconds, then fails the fixture with a TimeoutException.
            if (!listening.Wait(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("the stand-in server did not start");
        }

        /// <summary>Kills the server and starts it again on the same port.</summary>
        public void Restart()
        {
            // Kills the process and waits for it to exit, so the old process no longer holds the
            // port when the new one starts.
            Dispose();
            // Clearing the lines makes Received see only what the new process prints.
            lock (lines)
                lines.Clear();
            Start();
        }

        public bool Received(string line)
        {
            // Output arrives asynchronously, so this polls for up to five seconds and returns
            // false if no whole line matches by then.
            return SpinWait.SpinUntil(() => { lock (lines) return lines.Contains(line); }, TimeSpan.FromSeconds(5));
        }

        public KNmUconc Client()
        {
            var client = new KNmUconc();
            client.Set_Appserver("127.0.0.1", Port);
            return client;
        }

        public KNmUconc LoggedIn()
        {
            var client = Client();
            object dataOut;
            string error;
            // Logs in as ana/secreto and fails the test unless the result is 0; ReconnectTests
            // expects this same login to be replayed.
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
            return client;
        }

        public void Dispose()
        {
            // xUnit disposes the class fixture after all the class's tests have run; Restart also
            // calls this.
            process.Kill();
            process.WaitForExit();
        }
    }
}
