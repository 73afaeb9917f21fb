using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Midi database as LordaVex makes it for a company file: 002's schema, the company row (the file
    /// name without extension), item rows with their barcodes, and the settings copied beside the barcode
    /// reader (FensaVia.exe.config), on the SQL Server stand-in at SQLSERVER_PORT. The settings file is
    /// put back as it was (or removed) when this is disposed.
    /// </summary>
    sealed class MidiDatabase : IDisposable
    {
        static readonly string Settings = Path.Combine(LandeToHost.Bin, "FensaVia.exe.config");
        readonly string saved = File.Exists(Settings) ? File.ReadAllText(Settings) : null;

        // QBListID, FullName, SalesPrice, Barcode.
        static readonly string[][] Items =
        {
            new[] { "8000001D-1709301600", "Apple Juice 1L", "3.50", "9316626600182" },
            new[] { "8000001E-1709301600", "Whole Milk 2L", "4.20", "12345" },
            new[] { "8000001F-1709301600", "Cheddar Cheese", "10.00", "2123450" },
            new[] { "80000020-1709301600", "Gift Basket", "45.00", "9300000000017" },
        };

        public void Create(string companyFile)
        {
            string server = "127.0.0.1," + (Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "1433");
            string name = "Midi" + Guid.NewGuid().ToString("N"), login = "Data Source=" + server + ";User Id=landeto;Password=landeto";
            using (var connection = new SqlConnection(login))
            {
                connection.Open();
                new SqlCommand("CREATE DATABASE " + name, connection).ExecuteNonQuery();
                connection.ChangeDatabase(name);
                new SqlCommand(File.ReadAllText(Path.Combine(LandeToHost.Bin, "..", "002_ProcessBarcoding", "sql.txt")), connection).ExecuteNonQuery();
                var company = new SqlCommand("Insert into CompanyFile(FileName) values (@FileName);SELECT CompanyID FROM CompanyFile WHERE (CompanyID = SCOPE_IDENTITY())", connection);
                company.Parameters.AddWithValue("@FileName", Path.GetFileNameWithoutExtension(companyFile));
                object companyID = company.ExecuteScalar();
                foreach (string[] item in Items)
                {
                    var insert = new SqlCommand("Insert into Item(QBListID,IsActive,Name,FullName,SalesDescription,SalesPrice,Type,Barcode,CompanyID) " +
                        "values(@QBListID,1,@Name,@Name,@Name,@SalesPrice,'Inventory',@Barcode,@CompanyID)", connection);
                    insert.Parameters.AddWithValue("@QBListID", item[0]);
                    insert.Parameters.AddWithValue("@Name", item[1]);
                    insert.Parameters.AddWithValue("@SalesPrice", item[2]);
                    insert.Parameters.AddWithValue("@Barcode", item[3]);
                    insert.Parameters.AddWithValue("@CompanyID", companyID);
                    insert.ExecuteNonQuery();
                }
            }
            File.WriteAllText(Settings, (saved ?? "<configuration></configuration>").Replace("</configuration>", "<appSettings><add key=\"DatabaseServer\" value=\"" + server + "\" />" +
                "<add key=\"UserName\" value=\"landeto\" /><add key=\"Pwd\" value=\"landeto\" /><add key=\"DBName\" value=\"" + name + "\" /></appSettings></configuration>"));
        }

        public void Dispose()
        {
            if (saved == null)
                File.Delete(Settings);
            else
                File.WriteAllText(Settings, saved);
        }
    }

    /// <summary>
    /// The add-in's main job as the user meets it: LandeTo.exe runs, QuickBooks' menu item is clicked on an
    /// open transaction, the scanner types, and the line lands in the company file.
    /// </summary>
    public class LandeToScanJobTests
    {
        public const string Picker = "Scan a barcode with the scanner to use.";
        const string AppleJuice = "9316626600182", WholeMilk = "12345";

        [Fact]
        public void TheMenuOnEachTransactionOpensTheFormAndAScanAddsTheItem()
        {
            using (var host = new LandeToHost())
            using (var database = new MidiDatabase())
            {
                Process addIn = StartAddIn(host);
                // The database is made while the add-in runs: each menu event looks up its company.
                database.Create(host.Company);
                bool asked = false;
                foreach (string[] txn in new[] { new[] { "Bill", "FF-881" }, new[] { "Estimate", "4001" }, new[] { "Invoice", "1001" },
                    new[] { "ItemReceipt", "AC-17" }, new[] { "PurchaseOrder", "5001" }, new[] { "SalesOrder", "3001" }, new[] { "SalesReceipt", "2001" } })
                {
                    int lines = Lines(host, txn[0], txn[1]);
                    Menu(host, txn[0], txn[1], () => { if (!asked && host.HasWindow(Picker)) { asked = true; host.Scan("1"); } });
                    host.Scan(AppleJuice);
                    Assert.True(host.WaitFor(() => Lines(host, txn[0], txn[1]) == lines + 1 && LastItem(host, txn[0], txn[1]) == "Apple Juice 1L"), txn[0]);
                }
                Assert.True(asked);

                // A new run knows the scanner.
                addIn.Kill();
                StartAddIn(host);
                Menu(host, "Invoice", "1001", () => Assert.False(host.HasWindow(Picker)));
                int before = Lines(host, "Invoice", "1001");
                host.Scan(AppleJuice);
                Assert.True(host.WaitFor(() => Lines(host, "Invoice", "1001") == before + 1));
            }
        }

        [Fact]
        public void PauseRunThePlayOverlayAndLosingTheFocusStopAndRestartScanning()
        {
            using (var host = new LandeToHost())
            using (var database = new MidiDatabase())
            using (Process windowManager = Display(host, "evilwm", "-fn fixed"))
            {
                database.Create(host.Company);
                Process addIn = StartAddIn(host);
                bool asked = false;
                Menu(host, "Invoice", "1001", () => { if (!asked && host.HasWindow(Picker)) { asked = true; host.Scan("1"); } });
                string toolStrip = host.Xdotool("search --onlyvisible --name ^toolStrip1$").Trim();
                int lines = Lines(host, "Invoice", "1001");
                // Once the add-in has let go of the scanner, milk is scanned; once run again has it read the
                // scanner, apple juice: only the apple juice is added.
                Action<Action> stoppedThenRun = run =>
                {
                    Assert.True(host.WaitFor(() => !host.Reads(addIn)));
                    host.Scan(WholeMilk);
                    run();
                    Assert.True(host.WaitFor(() => host.Reads(addIn)));
                    host.Scan(AppleJuice);
                    Assert.True(host.WaitFor(() => Lines(host, "Invoice", "1001") > lines && LastItem(host, "Invoice", "1001") == "Apple Juice 1L"));
                    Assert.Equal(++lines, Lines(host, "Invoice", "1001"));
                };

                host.Click(toolStrip, 12, 12);   // Pause
                stoppedThenRun(() => host.Click(toolStrip, 12, 12));   // Run
                string[] before = host.Windows(".*");
                using (Process clock = Display(host, "xclock", "-geometry 100x100+0+0"))
                {
                    // xclock, in the top left corner, takes the focus; the add-in's overlay and its play button show
                    // below, where the form is.
                    Assert.True(host.WaitFor(() => host.HasWindow("xclock")));
                    host.Xdotool("search --name ^xclock$ windowactivate --sync");
                    Assert.True(host.WaitFor(() => host.Windows(".*").Except(before).Any(w => host.Xdotool("getwindowgeometry " + w).Contains("Position: " + Left(host, toolStrip)))));
                    stoppedThenRun(() => host.Click(toolStrip, 125, 75));   // the play button on the overlay
                }
            }
        }

        // Stored preferences that cannot be read back, as from another version, leave the defaults in use.
        [Fact]
        public void UnreadableStoredPreferencesLeaveTheDefaults()
        {
            using (var host = new LandeToHost())
            using (var database = new MidiDatabase())
            {
                database.Create(host.Company);
                string settings = Path.Combine(host.Dir, "home", ".mono", "registry", "CurrentUser", "software", "welteviaoffice", "midi", "1.0.0");
                Directory.CreateDirectory(settings);
                File.WriteAllText(Path.Combine(settings, "values.xml"), "<values><value name=\"Settings\" type=\"bytearray\">AAEC</value></values>");
                StartAddIn(host);
                int lines = Lines(host, "Invoice", "1001");
                bool asked = false;
                Menu(host, "Invoice", "1001", () => { if (!asked && host.HasWindow(Picker)) { asked = true; host.Scan("1"); } });
                host.Scan(AppleJuice);
                Assert.True(host.WaitFor(() => Lines(host, "Invoice", "1001") == lines + 1));
            }
        }

        static Process StartAddIn(LandeToHost host)
        {
            int ignored;
            host.Scan(null);
            host.Run("LandeTo.exe", "-silent -subscribe", out ignored);
            Process addIn = host.Start("LandeTo.exe", "");
            Assert.True(host.WaitFor(() => host.HasWindow("Midi")));
            return addIn;
        }

        /// <summary>
        /// Clicks "Initialize Barcode Reader" on the transaction and waits for the on-screen form to show it,
        /// doing meanwhile what the user does.
        /// </summary>
        static void Menu(LandeToHost host, string type, string refNumber, Action meanwhile)
        {
            int ignored;
            Assert.Equal(0, host.Run("QBPlay.exe", "menu \"Initialize Barcode Reader\" " + type + " " + refNumber, out ignored));
            Assert.True(host.WaitFor(() => { meanwhile(); return host.HasWindow("Inserting to " + type + " Number: " + refNumber + " "); }), type);
        }

        static string Left(LandeToHost host, string window)
        {
            return host.Xdotool("getwindowgeometry " + window).Split(new[] { "Position: " }, StringSplitOptions.None)[1].Split(',')[0] + ",";
        }

        static Process Display(LandeToHost host, string program, string args)
        {
            var info = new ProcessStartInfo(program, args) { UseShellExecute = false, RedirectStandardError = true };
            info.EnvironmentVariables["DISPLAY"] = host.Display;
            return Process.Start(info);
        }

        static int Lines(LandeToHost host, string type, string refNumber)
        {
            return (int)(double)host.CompanyXml().CreateNavigator().Evaluate("count(/*/" + type + "Ret[RefNumber='" + refNumber + "']/*[ItemRef])");
        }

        static string LastItem(LandeToHost host, string type, string refNumber)
        {
            return host.CompanyXml().SelectSingleNode("(/*/" + type + "Ret[RefNumber='" + refNumber + "']/*[ItemRef])[last()]/ItemRef/FullName").InnerText;
        }

    }
}
