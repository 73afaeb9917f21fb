using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    public class LordaVexStartTests
    {
        static string Xdotool(string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output.Trim();
            }
        }

        [Fact]
        public void FirstStartInstallsTheBarcodeReaderThenEndsAtTheLicenceCheck()
        {
            string bin = Path.GetDirectoryName(typeof(LordaVexStartTests).Assembly.Location);
            string home = Path.Combine(Path.GetTempPath(), "lordavex-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "LordaVex.exe") + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            psi.EnvironmentVariables["HOME"] = home;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            StringBuilder output = new StringBuilder();
            using (Process p = Process.Start(psi))
            {
                p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                p.BeginOutputReadLine();
                string box = "";
                for (int i = 0; i < 180 && box == "" && !p.HasExited; i++)
                {
                    Thread.Sleep(500);
                    box = Xdotool("search --name \"^Midi v2.0$\"");
                }
                Assert.NotEqual("", box);
                lock (output)
                    Assert.Contains("Registering the Midi barcode reader with QuickBooks", output.ToString());
                Xdotool("windowfocus --sync " + box.Split('\n')[0] + " key Return");
                Assert.True(p.WaitForExit(30000));
                Assert.Equal(0, p.ExitCode);
            }
            string registry = Path.Combine(home, ".mono", "registry", "CurrentUser", "software", "lordavex", "lordavex", "2.0.0.0", "values.xml");
            Assert.Contains("BReaderInitialized", File.ReadAllText(registry));
        }
    }
}
