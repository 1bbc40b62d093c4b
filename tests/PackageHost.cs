/*
 * Runs two python3 http.server processes on the loopback address for the test collection. One
 * serves the sample package source on the fixed port 8750, and the other serves a second folder on
 * a free port. The constructor starts both and returns only once each accepts TCP connections, and
 * Dispose kills both. xUnit creates a single instance for each collection through
 * PackageHostCollection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Serves a folder on 127.0.0.1 with Python's http.server, as README says for
    /// stubs/package_host (the sample package source, on the port its project_urls name).
    /// </summary>
    public class PackageHost : IDisposable
    {
        public const int SamplePort = 8750;
        /// <summary>
        /// StrUtilUrl is the project_url that the served list gives StrUtil, as PackageHelperTests
        /// checks.
        /// </summary>
        public const string SampleSourceUrl = "http://127.0.0.1:8750/github.com/mxsample/vba_packages";
        public const string StrUtilUrl = "http://127.0.0.1:8750/github.com/mxsample/strutil";

        readonly Process sample_;
        readonly Process arrays_;
        public int ArrayPort_ { get; }

        public PackageHost()
        {
            sample_ = Serve(Path.Combine(TestUtil.RepoRoot, "stubs", "package_host"), SamplePort);
            ArrayPort_ = FreePort();
            arrays_ = Serve(Path.Combine(TestUtil.RepoRoot, "tests", "data", "array_host"), ArrayPort_);
        }

        /// <summary>
        /// Binds port 0 so the OS picks an unused port, then releases it for the server to take.
        /// </summary>
        static int FreePort()
        {
            var l = new TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            var port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static Process Serve(string dir, int port)
        {
            // UseShellExecute must be false for the streams to be redirected.
            var p = Process.Start(new ProcessStartInfo("python3",
                "-m http.server " + port + " --bind 127.0.0.1 --directory \"" + dir + "\"")
            { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            // Both streams are read asynchronously, so the server's request logging never fills an
            // unread pipe.
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            p.BeginOutputReadLine();
            // Tries up to 100 times at 100 ms intervals, about ten seconds, until a connection
            // succeeds.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return p; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new Exception("package host did not start on port " + port);
        }

        public void Dispose()
        {
            // A failed Kill, for example on a process that has already exited, is ignored so the
            // other process is still killed.
            foreach (var p in new[] { sample_, arrays_ })
            {
                try { p.Kill(); } catch (Exception) { }
            }
        }
    }

    /// <summary>
    /// Ties the "package host" name used by [Collection] to this fixture.
    /// </summary>
    [CollectionDefinition("package host")]
    public class PackageHostCollection : ICollectionFixture<PackageHost> { }
}
