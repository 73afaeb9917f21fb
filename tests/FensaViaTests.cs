using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class FensaViaTests
    {
        [Fact]
        public void NoArgumentEndsAtOnce()
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(FensaViaTests).Assembly.Location), "FensaVia.exe");
            using (var p = Process.Start(new ProcessStartInfo(exe) { UseShellExecute = false }))
            {
                Assert.True(p.WaitForExit(30000));
                Assert.Equal(0, p.ExitCode);
            }
        }
    }
}
