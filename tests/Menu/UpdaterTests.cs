/*
 * Starts a separate update server process on a free local port that serves a folder with one
 * response file, points Config at it and runs CheckUpdates, which should offer only a newer
 * version. The finally block resets Config, ends the process and removes the folder, whatever the
 * assertions did.
 */
using AlraRel.iKSORIS;
using AlraRel.iKSORIS.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Tests.Menu
{
    /// <summary>
    /// The update check at start (iKsorisUpdater.CheckUpdates, called by InitializationForm) against the update-server
    /// stand-in (stubs/UpdateServer) serving a folder, at the address the setting adresy_serwera gives.
    /// </summary>
    [Collection("Database")]
    public class UpdaterTests
    {
        // the calling assembly is 1.0.0: the server's major is compared with its Minor (0), the server's minor with its Build (0)
        [Theory]
        [InlineData(0, 0, null)]
        [InlineData(0, 1, "0.1")]
        [InlineData(1, 0, "1.0")]
        public void CheckUpdates_ProponujeTylkoNowszaWersje(int major, int minor, string oferowana)
        {
            // Each case gets its own folder, named with a fresh GUID, so the cases never share a
            // response file.
            string folder = Path.Combine(Path.GetTempPath(), "aktualizacje_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "aktualizacja.xml"),
                $"<odpowiedz status=\"0\"><wersja><major value=\"{major}\"/><minor value=\"{minor}\"/><filename value=\"setup.exe\"/></wersja></odpowiedz>");
            // Listening on port 0 lets the system pick a free port, and the listener is stopped so
            // the server process can bind that same number.
            var nasluch = new TcpListener(IPAddress.Loopback, 0);
            nasluch.Start();
            int port = ((IPEndPoint)nasluch.LocalEndpoint).Port;
            nasluch.Stop();
            var serwer = Process.Start(new ProcessStartInfo("mono", $"\"{TestDatabase.RepoFile("stubs/UpdateServer/bin/Release/net48/UpdateServer.exe")}\" {port} \"{folder}\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                // Reading the first line waits for the server's start line, so the check begins
                // only after the process has started.
                Assert.StartsWith("UpdateServer:", serwer.StandardOutput.ReadLine());
                using (var db = new TestDatabase())
                {
                    db.Connect();
                    Config.Aktualizacje_URLs = new List<string> { "127.0.0.1:" + port };

                    DownloadInfo info = new iKsorisUpdater().CheckUpdates();

                    // info is null when nothing newer is offered. Against 1.0.0 the case (0,0)
                    // compares 0 with Minor 0 and 0 with Build 0, all equal, so it expects null,
                    // while (0,1) and (1,0) each exceed one of them and are offered.
                    Assert.Equal(oferowana, info?.wersja);
                    if (info != null)
                    {
                        // The download link uses the same host and port with a fixed query prefix;
                        // whatever follows lic= is not checked.
                        Assert.StartsWith($"http://127.0.0.1:{port}/aktualizacja.php?getfile=1&id_modulu=10&lic=", info.url);
                        Assert.Equal("setup.exe", Path.GetFileName(info.filename));
                    }
                }
            }
            finally
            {
                Config.Aktualizacje_URLs = new List<string>();
                serwer.Kill();
                Directory.Delete(folder, true);
            }
        }
    }
}
