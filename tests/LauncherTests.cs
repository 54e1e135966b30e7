using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Brametra.Tests
{
    // Runs Brametra.exe as a user starts it, beside its KEEA.ini, against the update server's stand-in.
    public class LauncherTests
    {
        const string Newest = "230900";
        const string MainStarted = "taldaza.exe started";
        static readonly string Dir = Path.GetDirectoryName(typeof(LauncherTests).Assembly.Location);
        static readonly string Ini = Path.Combine(Dir, "KEEA.ini");
        static readonly string Offered = Path.Combine(Path.GetTempPath(), "update.bin");
        static readonly string Fetched = Path.Combine(Dir, "update.bin");
        static string requests;  // what the server was asked in the last run

        public LauncherTests()
        {
            File.Delete(Fetched);
            byte[] update = new byte[3000];
            new Random().NextBytes(update);
            File.WriteAllBytes(Offered, update);
            if (!File.Exists("/TALDAZA/taldaza.exe"))
            {
                Directory.CreateDirectory("/TALDAZA");
                File.Copy(Path.Combine(Dir, "taldaza.exe"), "/TALDAZA/taldaza.exe");
            }
        }

        static Process Start(string file, string arguments)
        {
            var info = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Dir };
            return Process.Start(info);
        }

        // Starts the program with KEEA.ini holding keea (none when null) and UpdateUrl on port; returns
        // what the program and the main program printed. whileRunning acts while the program runs.
        static string Run(string keea, string offered, int port = 18301, Action whileRunning = null)
        {
            File.Delete(Ini);
            if (keea != null)
                File.WriteAllText(Ini, "[LICENSE]\r\n" + keea);
            string config = Path.Combine(Dir, "Brametra.exe.config");
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "value=\"[^\"]*\"", "value=\"http://127.0.0.1:" + port + "\""));

            Process server = Start("python3", "update_server.py 18301 " + Newest + " " + offered);
            server.StandardOutput.ReadLine();
            Process app = Start("mono", "Brametra.exe");
            whileRunning?.Invoke();
            bool ended = app.WaitForExit(60000);
            server.Kill();
            if (!ended)
                app.Kill();
            Assert.True(ended, "Brametra.exe still runs");
            requests = server.StandardOutput.ReadToEnd();
            return app.StandardOutput.ReadToEnd();
        }

        [Fact]
        public void StartUpSendsTheIniSerialAndVersionWithTheVolumeSerial()
        {
            Run("SeralNumber=SN1234\r\nMINORVERSION=" + Newest + "\r\n", Offered);
            Assert.Matches("GET /ucheck/" + Newest + "/AQIBSN1234[0-9A-F]{8}==", requests);

            Run(null, Offered);
            Assert.Contains("GET /ucheck/230804/AQIBSERIAL_PLACEHOLDERVOLUME_PLACEHOLDER==", requests);
        }

        [Fact]
        public void NoNewerVersionStartsTheMainProgram()
        {
            string output = Run("MINORVERSION=" + Newest + "\r\n", Offered);
            Assert.Contains(MainStarted, output);
            Assert.False(File.Exists(Fetched));
        }

        [Fact]
        public void NewerVersionIsFetchedAndRecordedThenTheMainProgramStarts()
        {
            string output = Run("MINORVERSION=230804\r\n", Offered);
            Assert.Equal(File.ReadAllBytes(Offered), File.ReadAllBytes(Fetched));
            Assert.Contains("MINORVERSION=" + Newest, File.ReadAllText(Ini));
            Assert.Contains(MainStarted, output);
        }

        [Fact]
        public void UpdateMissingOnTheServerIsNotRecordedAndTheMainProgramStarts()
        {
            string output = Run("MINORVERSION=230804\r\n", Path.Combine(Dir, "missing.bin"));
            Assert.Contains("HEAD /missing.bin", requests);
            Assert.Contains("MINORVERSION=230804", File.ReadAllText(Ini));
            Assert.Contains(MainStarted, output);
        }

        [Fact]
        public void UnreachableServerIsReportedAndTheMainProgramStarts()
        {
            bool shown = false;
            string output = Run("MINORVERSION=230804\r\n", Offered, 18302, () =>
            {
                // The error message's OK button, answered with Return.
                shown = Start("xdotool", "search --sync --onlyvisible --name ^OK$").WaitForExit(60000);
                Start("xdotool", "key Return").WaitForExit();
            });
            Assert.True(shown);
            Assert.Contains(MainStarted, output);
        }
    }
}
