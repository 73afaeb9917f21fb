using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// FensaVia.exe's three arguments, run against the built LandeTo.exe and the QuickBooks stand-in.
    /// </summary>
    public class FensaViaJobTests
    {
        [Fact]
        public void InstallRegistersThenSubscribesWithTheSubscribeMessage()
        {
            using (var host = new LandeToHost())
            {
                int messages;
                // Install must exit with 0 after showing exactly one message.
                Assert.Equal(0, host.Run("FensaVia.exe", "install", out messages));
                Assert.Equal(1, messages);
                Assert.True(host.Registered);
                Assert.True(host.Subscribed("UIExtension"));
                Assert.True(host.Subscribed("DataEvent"));
            }
        }

        [Fact]
        public void InstallShowsTheErrorWhenRegistrationDoesNotEndWith10()
        {
            using (var host = new LandeToHost())
            {
                // Text over the registry file makes registration fail, so install must report it
                // and stop before subscribing.
                File.WriteAllText(host.Registry, "HKEY_CLASSES_ROOT cannot be written here");
                Process install = host.Start("FensaVia.exe", "install");
                Assert.True(host.WaitFor(() => host.Printed(install).Contains("registration was unsuccessful")));
                // The failure message waits for Enter before the process exits.
                install.StandardInput.WriteLine();
                Assert.True(LandeToHost.Until(() => install.HasExited));
                Assert.False(host.Subscribed("UIExtension"));
            }
        }

        [Fact]
        public void UninstallUnsubscribesThenUnregisters()
        {
            using (var host = new LandeToHost())
            {
                int messages;
                // Register and subscribe first, so uninstall has both steps to undo.
                host.Run("LandeTo.exe", "-silent -regserver", out messages);
                host.Run("LandeTo.exe", "-silent -subscribe", out messages);
                host.Run("FensaVia.exe", "uninstall", out messages);
                Assert.False(host.Subscribed("UIExtension"));
                Assert.False(host.Subscribed("DataEvent"));
                // Unregistration is polled rather than read once, as Run may return before it is
                // finished.
                Assert.True(host.WaitFor(() => !host.Registered));
            }
        }

        [Fact]
        public void RelaunchRunsTheRestOfItsArgumentsAgain()
        {
            using (var host = new LandeToHost())
            {
                int messages;
                host.Run("LandeTo.exe", "-silent -regserver", out messages);
                host.Run("FensaVia.exe", "relaunch uninstall", out messages);
                Assert.True(host.WaitFor(() => !host.Registered));
            }
        }
    }
}
