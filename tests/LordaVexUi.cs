using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Rewards;

namespace Tests
{
    /// <summary>
    /// Drives LordaVex's forms inside the test, behind the licence check.
    /// </summary>
    internal static class LordaVexUi
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public const string SqlUser = "lordavex", SqlPassword = "LordaVex-2";

        /// <summary>
        /// A SQL login to the SQL Server stand-in that the README's test command starts.
        /// </summary>
        public static string SqlServer(string database)
        {
            return "Data Source=127.0.0.1," + (Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "1433") + ";User Id=" + SqlUser + ";Password=" + SqlPassword + ";Initial Catalog=" + database;
        }

        /// <summary>
        /// Saving settings copies the running program's config to FensaVia.exe.config beside it and
        /// to UsrConfig.config in the working folder; here the program is the test host, whose
        /// folder is not the project's, so a test that saves settings removes the copies.
        /// </summary>
        public static void RemoveSettingsCopies()
        {
            File.Delete(Path.Combine(Application.StartupPath, "FensaVia.exe.config"));
            File.Delete(CommonUtilities.LastConfigFileName);
        }

        /// <summary>
        /// Runs sql with values as its parameters @v0, @v1, ...; the last statement's first value is returned.
        /// </summary>
        public static object Scalar(string database, string sql, params object[] values)
        {
            using (SqlConnection conn = new SqlConnection(SqlServer(database)))
            {
                conn.Open();
                SqlCommand command = new SqlCommand(sql, conn);
                Bind(command, values);
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// The values as the command's parameters @v0, @v1, ...; null is SQL's NULL.
        /// </summary>
        public static void Bind(SqlCommand command, object[] values)
        {
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@v" + i, values[i] ?? DBNull.Value);
        }

        /// <summary>
        /// The main form as its designer builds it. Its constructor is not run, because it begins with
        /// the licence check, which ends the program; every text field starts empty as the
        /// constructor's field initializers leave it.
        /// </summary>
        public static Rewards.Rewards BuildRewards()
        {
            Rewards.Rewards form = (Rewards.Rewards)FormatterServices.GetUninitializedObject(typeof(Rewards.Rewards));
            typeof(Form).GetConstructor(Type.EmptyTypes).Invoke(form, null);
            foreach (FieldInfo field in typeof(Rewards.Rewards).GetFields(Members | BindingFlags.DeclaredOnly))
                if (field.FieldType == typeof(string))
                    field.SetValue(form, "");
            Call(form, "InitializeComponent");
            return form;
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, Members).GetValue(owner);
        }

        public static object Call(object owner, string method, params object[] args)
        {
            return owner.GetType().GetMethod(method, Members).Invoke(owner, args);
        }

        /// <summary>
        /// A click of the mouse on a control, raised as Windows Forms raises it.
        /// </summary>
        public static void MouseClick(Control control)
        {
            Call(control, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
        }

        /// <summary>
        /// Runs start, which may open a modal dialog, and the steps one after another while the
        /// dialog's message loop runs. Each message box is answered with its default button and its
        /// text is returned in order. Two timers: the one that runs a step is held while the step
        /// waits in a message box, and the other answers it.
        /// </summary>
        public static List<string> Drive(Action start, params Action[] steps)
        {
            List<string> boxes = new List<string>();
            Queue<Action> queue = new Queue<Action>(steps);
            Exception failed = null;
            DateTime deadline = DateTime.Now.AddMinutes(2);
            Timer answer = new Timer(), stepper = new Timer();
            answer.Interval = 100;
            answer.Tick += delegate
            {
                foreach (Form open in ToArray(Application.OpenForms))
                {
                    if (open.GetType().Name == "MessageBoxForm")
                    {
                        boxes.Add(Get<string>(open, "msgbox_text"));
                        open.Close();
                    }
                    else if ((failed != null || DateTime.Now > deadline) && open.Modal)
                        open.Close();
                }
            };
            stepper.Interval = 150;
            stepper.Tick += delegate
            {
                if (queue.Count == 0)
                    return;
                try { queue.Dequeue()(); }
                catch (Exception e) { failed = e; queue.Clear(); }
            };
            answer.Start();
            stepper.Start();
            try
            {
                start();
                while (queue.Count > 0 && DateTime.Now < deadline)
                    Application.DoEvents();
            }
            finally
            {
                answer.Dispose();
                stepper.Dispose();
            }
            if (failed != null)
                throw new InvalidOperationException("A step failed; message boxes: " + string.Join(" | ", boxes), failed);
            if (queue.Count > 0)
                throw new TimeoutException(queue.Count + " steps were not run; message boxes: " + string.Join(" | ", boxes));
            return boxes;
        }

        static Form[] ToArray(FormCollection forms)
        {
            Form[] all = new Form[forms.Count];
            ((System.Collections.ICollection)forms).CopyTo(all, 0);
            return all;
        }
    }
}
