using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class LordaVexStartTests
    {
        [Fact]
        public void FirstStartInstallsTheBarcodeReaderThenEndsAtTheLicenceCheck()
        {
            using (LandeToHost host = new LandeToHost())
            {
                Process lordavex = host.Start("LordaVex.exe", "");
                int messages = 0;
                for (int i = 0; i < 600 && !lordavex.WaitForExit(200); i++)
                    messages += host.AnswerMessages();
                Assert.True(lordavex.HasExited);
                // The install's subscribe message, then "Trial period expired", after which the
                // licence library ends the program with exit code 0.
                Assert.Equal(2, messages);
                Assert.Equal(0, lordavex.ExitCode);
                Assert.True(host.Registered);
                Assert.True(host.Subscribed("UIExtension"));
                string settings = Path.Combine(host.Dir, "home", ".mono", "registry", "CurrentUser", "software", "lordavex", "lordavex", "2.0.0.0", "values.xml");
                Assert.Contains("BReaderInitialized", File.ReadAllText(settings));
            }
        }
    }
}
