using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Desktop.Communication;
using Rewards;

namespace Tests
{
    /// <summary>
    /// The main form behind the licence check, with its own database on the SQL Server stand-in, a
    /// copy of the sample company connected through the form's own connect (QuickBooksConnector.Connect) and a
    /// handheld: the folder HANDHELD_DEVICE_DIR, hooked to the form as its constructor does.
    /// </summary>
    sealed class LordaVexWorld : IDisposable
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "lordavex-" + Guid.NewGuid().ToString("N"));
        public readonly string Database = "LordaVexWorld" + Guid.NewGuid().ToString("N").Substring(0, 8);
        public Rewards.Rewards Form { get; private set; }
        static readonly string[] Settings = { "QB_COMPANY_FILE", "HANDHELD_DEVICE_DIR" };
        readonly List<string> before = new List<string>();

        public LordaVexWorld()
        {
            try
            {
                Build();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        void Build()
        {
            Directory.CreateDirectory(Device);
            File.Copy(Path.Combine(LandeToHost.Bin, "..", "stubs", "QuickBooks", "Sample.qbxml"), Company);
            foreach (string setting in Settings)
                before.Add(Environment.GetEnvironmentVariable(setting));
            Environment.SetEnvironmentVariable("QB_COMPANY_FILE", Company);
            Environment.SetEnvironmentVariable("HANDHELD_DEVICE_DIR", Device);
            LordaVexUi.Scalar("master", "CREATE DATABASE [" + Database + "]");
            LordaVexUi.Scalar(Database, File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(CommonUtilities).Assembly.Location), "sql.txt")));
            // The program's settings name a server, as its start asks; then a new settings
            // singleton whose cached connection string is this database.
            if (CommonUtilities.GetAppSettingValue("DatabaseServer") == "")
                CommonUtilities.UpdateAppSettings("DatabaseServer", "127.0.0.1");
            typeof(CommonUtilities).GetField("m_CommoUtilities", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            typeof(CommonUtilities).GetField("m_ConnectionString", Members).SetValue(CommonUtilities.GetInstance(), LordaVexUi.SqlServer(Database));
            string connected = new QuickBooksConnector(null).Connect();
            Form = LordaVexUi.BuildRewards();
            // What the form shows once its connect is ready.
            Control<TextBox>("textBoxQBFileName").Text = connected;
            Set("DataBasePath", CommonUtilities.GetInstance().ConnectionString);
            RAPI rapi = new RAPI();
            Set("rapi", rapi);
            rapi.ActiveSync.Active += (ActiveHandler)Handler(typeof(ActiveHandler), "ActiveSync_Active");
            rapi.ActiveSync.Disconnect += (DisconnectHandler)Handler(typeof(DisconnectHandler), "ActiveSync_Disconnect");
            rapi.ActiveSync.Listen += (ListenHandler)Handler(typeof(ListenHandler), "ActiveSync_Listen");
            rapi.ActiveSync.Answer += (AnswerHandler)Handler(typeof(AnswerHandler), "ActiveSync_Answer");
            rapi.RAPIConnected += (RAPIConnectedHandler)Handler(typeof(RAPIConnectedHandler), "rapi_RAPIConnected");
            rapi.RAPIDisconnected += (RAPIConnectedHandler)Handler(typeof(RAPIConnectedHandler), "rapi_RAPIDisconnected");
            Set("textUpdate", Handler(typeof(EventHandler), "TextMarshaler"));
            Form.Show();
        }

        public string Company { get { return Path.Combine(Dir, "company.qbxml"); } }
        public string Device { get { return Path.Combine(Dir, "Device"); } }
        public RAPI Rapi { get { return LordaVexUi.Get<RAPI>(Form, "rapi"); } }

        void Set(string field, object value)
        {
            typeof(Rewards.Rewards).GetField(field, Members).SetValue(Form, value);
        }

        Delegate Handler(Type type, string method)
        {
            return Delegate.CreateDelegate(type, Form, typeof(Rewards.Rewards).GetMethod(method, Members));
        }

        /// <summary>
        /// The program's database connections from now on share a pool of that many, with a short
        /// wait for a free one, so that a connection left open keeps its place.
        /// </summary>
        public void Pool(int size)
        {
            string pooled = LordaVexUi.SqlServer(Database) + ";Max Pool Size=" + size + ";Connect Timeout=3";
            typeof(CommonUtilities).GetField("m_ConnectionString", Members).SetValue(CommonUtilities.GetInstance(), pooled);
            Set("DataBasePath", pooled);
        }

        public T Control<T>(string name) where T : Control
        {
            return LordaVexUi.Get<T>(Form, name);
        }

        /// <summary>
        /// Runs statements on this world's database, with values as @v0, @v1, ...; the last one's first value is returned.
        /// </summary>
        public object Sql(string sql, params object[] values)
        {
            return LordaVexUi.Scalar(Database, sql, values);
        }

        /// <summary>
        /// Adds rows to a table: the values, in the order of the columns, a row after another.
        /// </summary>
        public void Insert(string table, string columns, params object[] values)
        {
            int count = columns.Split(',').Length;
            for (int row = 0; row < values.Length; row += count)
                Sql("INSERT INTO " + table + " (" + columns + ") VALUES (" + string.Join(", ", Enumerable.Range(0, count).Select(i => "@v" + i)) + ")",
                    values.Skip(row).Take(count).ToArray());
        }

        /// <summary>
        /// The Handheld button, then waits until the device's status label reads "Connected".
        /// </summary>
        public void OpenHandheldPanel()
        {
            Control<Button>("btnSyncDevice").PerformClick();
            Until(() => Control<Label>("lblStatus").Text == "Connected" && Rapi.Connected);
        }

        /// <summary>
        /// Pumps the form's messages until the condition holds or the deadline has passed.
        /// </summary>
        public bool Until(Func<bool> condition)
        {
            DateTime end = DateTime.Now + LandeToHost.Deadline;
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>
        /// Runs start; meanwhile each message box is answered with its default button (its text is
        /// returned in order) and each other dialog that opens is handed to onDialog, which ends it.
        /// </summary>
        public static List<string> Run(Action start, Action<Form> onDialog)
        {
            List<string> boxes = new List<string>();
            HashSet<Form> seen = new HashSet<Form>();
            Exception failed = null;
            bool busy = false;
            Timer answer = new Timer();
            answer.Interval = 100;
            answer.Tick += delegate
            {
                if (busy) return;
                busy = true;
                foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (open.GetType().Name == "MessageBoxForm")
                    {
                        boxes.Add(LordaVexUi.Get<string>(open, "msgbox_text"));
                        open.Close();
                    }
                    else if (open.Modal && seen.Add(open))
                    {
                        try { onDialog(open); }
                        catch (Exception e) { failed = failed ?? e; open.Close(); }
                    }
                }
                busy = false;
            };
            answer.Start();
            try { start(); }
            finally { answer.Dispose(); }
            if (failed != null)
                throw new InvalidOperationException("A dialog failed; message boxes: " + string.Join(" | ", boxes), failed);
            return boxes;
        }

        public DataSet OnDevice(string file)
        {
            DataSet data = new DataSet();
            data.ReadXml(Path.Combine(Device, file));
            return data;
        }

        /// <summary>
        /// Puts a file on the device, one element a row holding the given columns.
        /// </summary>
        public void Place(string file, params string[] rows)
        {
            File.WriteAllText(Path.Combine(Device, file), "<NewDataSet>" + string.Concat(rows.Select(r => "<Row>" + r + "</Row>")) + "</NewDataSet>");
        }

        public System.Xml.XmlDocument CompanyXml()
        {
            System.Xml.XmlDocument company = new System.Xml.XmlDocument();
            company.Load(Company);
            return company;
        }

        /// <summary>
        /// The copies of the last requests that the exports keep beside the running program.
        /// </summary>
        static readonly string[] Requests = { "QBItemReceiptRequest.xml", "QBItemInvoiceRequest.xml", "QBInventoryAdjustmentRequest.xml", "ReceivePaymentQBRequest.xml", "ReceivePaymentQBResponse.xml" };

        public System.Xml.XmlDocument Sent(string request)
        {
            System.Xml.XmlDocument sent = new System.Xml.XmlDocument();
            sent.Load(Path.Combine(Application.StartupPath, request));
            return sent;
        }

        public void Dispose()
        {
            if (Form != null)
                Form.Dispose();
            LordaVexUi.RemoveSettingsCopies();
            foreach (string request in Requests)
                File.Delete(Path.Combine(Application.StartupPath, request));
            for (int i = 0; i < before.Count; i++)
                Environment.SetEnvironmentVariable(Settings[i], before[i]);
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
