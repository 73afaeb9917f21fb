using System;
using System.Linq;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using LordaVex;
using Rewards;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Admin → Database, tried behind the licence check against the SQL Server stand-in that the
    /// README's test command starts (SQLSERVER_PORT, SQLSERVER_INSTANCE, NTLM_USER_FILE).
    /// </summary>
    public class LordaVexDatabaseSettingsTests : IDisposable
    {
        // The dialog reads its schema script from sql.txt beside the running program, which here is
        // the test host: the script that the build puts beside LordaVex.exe is copied there.
        readonly string schema = Path.Combine(Application.StartupPath, "sql.txt");
        /// <summary>
        /// Only a copy this class made is deleted, so a sql.txt already beside the test host is
        /// left in place.
        /// </summary>
        readonly bool copied;

        /// <summary>
        /// xUnit builds this class anew for each test and disposes it afterwards, so the copy and
        /// the clean-up happen for every test.
        /// </summary>
        public LordaVexDatabaseSettingsTests()
        {
            if (!File.Exists(schema))
            {
                File.Copy(Path.Combine(Path.GetDirectoryName(typeof(DatabaseSettings).Assembly.Location), "sql.txt"), schema);
                copied = true;
            }
        }

        public void Dispose()
        {
            LordaVexUi.RemoveSettingsCopies();
            if (copied)
                File.Delete(schema);
        }

        const string User = LordaVexUi.SqlUser, Password = LordaVexUi.SqlPassword;
        /// <summary>
        /// The dialog lists the instance under this machine-qualified name; SQLEXPRESS is used when
        /// the variable is unset.
        /// </summary>
        static readonly string Instance = Environment.MachineName + "\\" + (Environment.GetEnvironmentVariable("SQLSERVER_INSTANCE") ?? "SQLEXPRESS");

        /// <summary>
        /// Typing a name that is not in the list leaves nothing selected.
        /// </summary>
        static void Type(ComboBox box, string text)
        {
            box.SelectedIndex = -1;
            box.Text = text;
        }

        /// <summary>
        /// Opens the dialog from the menu, picks the listed instance and the login, runs the steps
        /// in between, then saves a new database; returns the message boxes shown.
        /// </summary>
        static string[] SaveThroughTheMenu(string database, bool sqlLogin, params Action<DatabaseSettings>[] between)
        {
            Rewards.Rewards main = LordaVexUi.BuildRewards();
            DatabaseSettings dialog = DatabaseSettings.GetInstance();
            ComboBox servers = LordaVexUi.Get<ComboBox>(dialog, "comboBoxServers");
            ComboBox databases = LordaVexUi.Get<ComboBox>(dialog, "comboBoxSelectDatabase");
            // One slot for the server and login, one per between step, and one for the save: a
            // single between step gives three.
            Action[] steps = new Action[between.Length + 2];
            steps[0] = delegate
            {
                LordaVexUi.MouseClick(servers);
                Assert.Contains(Instance, servers.Items.Cast<object>());
                servers.SelectedItem = Instance;
                LordaVexUi.Get<RadioButton>(dialog, sqlLogin ? "radioButtonSqlServer" : "radioButtonWindows").PerformClick();
                LordaVexUi.Get<TextBox>(dialog, "textBoxUsername").Text = sqlLogin ? User : "";
                LordaVexUi.Get<TextBox>(dialog, "textBoxPassword").Text = sqlLogin ? Password : "";
            };
            for (int i = 0; i < between.Length; i++)
            {
                // Copied to a local so each delegate keeps its own step; capturing i would run
                // every delegate with i equal to between.Length.
                Action<DatabaseSettings> step = between[i];
                steps[i + 1] = delegate { step(dialog); };
            }
            steps[steps.Length - 1] = delegate
            {
                Type(databases, database);
                LordaVexUi.Get<Button>(dialog, "buttonSave").PerformClick();
                // A save that fails leaves the dialog open, as Cancel would close it.
                if (dialog.Visible)
                    dialog.Close();
            };
            return LordaVexUi.Drive(LordaVexUi.Get<ToolStripMenuItem>(main, "DatabaseToolStripMenuItem").PerformClick, steps).ToArray();
        }

        [Fact]
        public void SqlLoginListsTestsAndSavesANewDatabaseWithTheSchema()
        {
            // A fresh suffix keeps each run's databases apart from any left by earlier runs.
            string listed = "LordaVexListed" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string created = "LordaVexSql" + Guid.NewGuid().ToString("N").Substring(0, 8);
            LordaVexUi.Scalar("master", "CREATE DATABASE [" + listed + "]");
            string[] boxes = SaveThroughTheMenu(created, true,
                dialog =>
                {
                    ComboBox databases = LordaVexUi.Get<ComboBox>(dialog, "comboBoxSelectDatabase");
                    LordaVexUi.MouseClick(databases);
                    Assert.Contains(listed, databases.Items.Cast<object>());
                    // Testing against master succeeds with the right password and then fails once
                    // it is "wrong", which gives the first two boxes in that order.
                    Type(databases, "master");
                    LordaVexUi.Get<Button>(dialog, "buttonTestConnection").PerformClick();
                    LordaVexUi.Get<TextBox>(dialog, "textBoxPassword").Text = "wrong";
                    Type(databases, "master");
                    LordaVexUi.Get<Button>(dialog, "buttonTestConnection").PerformClick();
                    // The right password is put back so that the save which follows can connect.
                    LordaVexUi.Get<TextBox>(dialog, "textBoxPassword").Text = Password;
                });
            Assert.Equal(new[] { "Database Connection are connected successfully.", "Unable to connect database.\n Please check server name or Database Name or Login Details.", "Database Settings saved successfully." }, boxes);
            Assert.Equal(Instance, CommonUtilities.GetAppSettingValue("DatabaseServer"));
            Assert.Equal(User, CommonUtilities.GetAppSettingValue("UserName"));
            Assert.Equal(Password, CommonUtilities.GetAppSettingValue("Pwd"));
            Assert.Equal("Sql Server", CommonUtilities.GetAppSettingValue("AuthMode"));
            Assert.Equal(created, CommonUtilities.GetAppSettingValue("DBName"));
            // A count of 0, rather than an error, shows that the schema created the customer
            // table.
            Assert.Equal(0, Convert.ToInt32(LordaVexUi.Scalar(created, "SELECT COUNT(*) FROM customer")));
        }

        [Fact]
        public void WindowsSignInSavesANewDatabaseWithTheSchema()
        {
            string created = "LordaVexWin" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string[] boxes = SaveThroughTheMenu(created, false);
            Assert.Equal(new[] { "Database Settings saved successfully." }, boxes);
            Assert.Equal("", CommonUtilities.GetAppSettingValue("UserName"));
            Assert.Equal("Windows", CommonUtilities.GetAppSettingValue("AuthMode"));
            Assert.Equal(created, CommonUtilities.GetAppSettingValue("DBName"));
            Assert.Equal(0, Convert.ToInt32(LordaVexUi.Scalar(created, "SELECT COUNT(*) FROM Item")));
        }

        [Fact]
        public void SqlLoginSetsUpTheNewDatabaseWhereTheWindowsUserCannotSignIn()
        {
            string created = "LordaVexSqlOnly" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string users = Environment.GetEnvironmentVariable("NTLM_USER_FILE");
            // This Windows user has no sign-in to the server; no pooled connection signs in for it.
            Environment.SetEnvironmentVariable("NTLM_USER_FILE", null);
            SqlConnection.ClearAllPools();
            try
            {
                Assert.Equal(new[] { "Database Settings saved successfully." }, SaveThroughTheMenu(created, true));
            }
            finally
            {
                // Restored in finally, so later tests see the variable again even when the save
                // fails.
                Environment.SetEnvironmentVariable("NTLM_USER_FILE", users);
            }
            Assert.Equal(0, Convert.ToInt32(LordaVexUi.Scalar(created, "SELECT COUNT(*) FROM customer")));
        }

        [Fact]
        public void SavingWithoutTheSchemaScriptIsNotShownAsSaved()
        {
            string created = "LordaVexNoScript" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // With the script moved away the save must fail; finally puts it back for the tests
            // that follow.
            File.Move(schema, schema + ".away");
            try
            {
                string[] boxes = SaveThroughTheMenu(created, true);
                Assert.DoesNotContain("Database Settings saved successfully.", boxes);
                Assert.Equal("Database Settings could not saved successfully.Please try again", boxes.Last());
            }
            finally
            {
                File.Move(schema + ".away", schema);
            }
        }
    }
}
