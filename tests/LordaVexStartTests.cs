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
                int messages;
                // The install's subscribe message, then "Trial period expired", after which the
                // licence library ends the program with exit code 0.
                Assert.Equal(0, host.Run("LordaVex.exe", "", out messages));
                Assert.Equal(2, messages);
                Assert.True(host.Registered);
                Assert.True(host.Subscribed("UIExtension"));
                string settings = Path.Combine(host.Dir, "home", ".mono", "registry", "CurrentUser", "software", "lordavex", "lordavex", "2.0.0.0", "values.xml");
                Assert.Contains("BReaderInitialized", File.ReadAllText(settings));
            }
        }
    }
}
