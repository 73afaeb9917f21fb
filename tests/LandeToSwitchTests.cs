using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// LandeTo.exe's command-line switches and the running add-in, each run as a user would, against
    /// the QuickBooks stand-in.
    /// </summary>
    public class LandeToSwitchTests
    {
        // The on-screen form (QBOnScreenForm), known by its tool strip.
        const string OnScreenForm = "toolStrip1";

        [Fact]
        public void RegserverRegistersTheEventServerAndEndsWith10()
        {
            using (var host = new LandeToHost())
            {
                int messages;
                Assert.Equal(10, host.Run("LandeTo.exe", "-silent -regserver", out messages));
                Assert.True(host.Registered);
                Assert.Equal(0, messages);
            }
        }

        [Fact]
        public void UnregserverRemovesTheRegistration()
        {
            using (var host = new LandeToHost())
            {
                int messages;
                host.Run("LandeTo.exe", "-silent -regserver", out messages);
                host.Run("LandeTo.exe", "-silent -unregserver", out messages);
                Assert.False(host.Registered);
            }
        }

        [Fact]
        public void SubscribeAddsTheFileMenuItemAndTheItemEventsWithItsMessage()
        {
            using (var host = new LandeToHost())
            {
                int messages;
                Assert.Equal(10, host.Run("LandeTo.exe", "-subscribe", out messages));
                Assert.Equal(1, messages);
                var company = host.CompanyXml();
                Assert.Equal("Initialize Barcode Reader", company.SelectSingleNode("/*/UIExtensionSubscriptionRet[MenuExtensionSubscription/AddToMenu='File']//MenuItem/MenuText").InnerText);
                Assert.NotNull(company.SelectSingleNode("/*/DataEventSubscriptionRet/ListEventSubscription[ListEventType='ItemInventory'][ListEventOperation='Add']"));
            }
        }

        [Fact]
        public void UnsubscribeRemovesBothSubscriptionsWithItsMessage()
        {
            using (var host = new LandeToHost())
            {
                int messages;
                host.Run("LandeTo.exe", "-silent -subscribe", out messages);
                host.Run("LandeTo.exe", "-unsubscribe", out messages);
                Assert.Equal(1, messages);
                Assert.False(host.Subscribed("UIExtension"));
                Assert.False(host.Subscribed("DataEvent"));
            }
        }

        [Fact]
        public void ClearregistryRemovesTheSettingsKeyWithItsMessage()
        {
            using (var host = new LandeToHost())
            {
                string settings = Path.Combine(host.Dir, "home", ".mono", "registry", "CurrentUser", "software", "welteviaoffice", "midi");
                Directory.CreateDirectory(Path.Combine(settings, "1.0.0"));
                int messages;
                host.Run("LandeTo.exe", "-clearregistry", out messages);
                Assert.Equal(1, messages);
                Assert.False(Directory.Exists(settings));
            }
        }

        // QuickBooks starts the registered add-in with -Embedding for a menu click, and that one click opens the form.
        [Fact]
        public void AMenuClickStartsTheAddInAndOpensTheForm()
        {
            using (var host = new LandeToHost())
            {
                int messages;
                host.Run("LandeTo.exe", "-silent -regserver", out messages);
                host.Run("LandeTo.exe", "-silent -subscribe", out messages);
                host.Scan(null);
                Assert.Equal(0, host.Run("QBPlay.exe", "menu \"Initialize Barcode Reader\" SalesReceipt 2001", out messages));
                Assert.True(host.WaitFor(() => host.HasWindow(OnScreenForm)));
            }
        }

        // The "-silent" rule: it counts in the first two places only.
        [Theory]
        [InlineData("-unregserver -silent", 0)]
        [InlineData("-unregserver -x -silent", 1)]
        public void SilentCountsInTheFirstTwoPlacesOnly(string args, int expectedMessages)
        {
            using (var host = new LandeToHost())
            {
                int messages;
                host.Run("LandeTo.exe", args, out messages);
                Assert.Equal(expectedMessages, messages);
            }
        }

        // A menu click with no transaction open reaches the menu item, which asks for one; the add-in runs on.
        [Fact]
        public void AMenuClickWithoutATransactionAsksForOne()
        {
            ClickTheMenuOfTheRunningAddIn("", "", host => host.CopyMessage().Contains("Open a Bill, Estimate, Invoice, Item Receipt, Purchase Order, Sales Order or Sales Receipt in QuickBooks first."));
        }

        static void ClickTheMenuOfTheRunningAddIn(string args, string transaction, Func<LandeToHost, bool> seen)
        {
            using (var host = new LandeToHost())
            {
                int messages;
                host.Run("LandeTo.exe", "-silent -subscribe", out messages);
                host.Scan(null);
                Process addIn = host.Start("LandeTo.exe", args);
                Assert.True(PlayMenu(host, transaction));
                Assert.True(LandeToHost.Until(() => seen(host)));
                Assert.False(addIn.HasExited);
            }
        }

        /// <summary>
        /// Clicks "Initialize Barcode Reader" with the given transaction open, once the add-in runs (its
        /// keeper form, titled "Midi", is up).
        /// </summary>
        static bool PlayMenu(LandeToHost host, string transaction)
        {
            if (!host.WaitFor(() => host.HasWindow("Midi")))
                return false;
            // The message box that the click brings is left for the test to read.
            Process play = host.Start("QBPlay.exe", "menu \"Initialize Barcode Reader\" " + transaction);
            return LandeToHost.Until(() => play.HasExited) && play.ExitCode == 0;
        }
    }
}
