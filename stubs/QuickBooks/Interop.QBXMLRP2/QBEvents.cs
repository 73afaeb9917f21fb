// Stand-in for QuickBooks' event delivery to add-ins. QuickBooks calls IQBEventCallback.inform on the
// COM class an add-in subscribed with (by CLSID or ProgID); Mono has no COM, so delivery goes through a
// spool folder beside the company file ("<company file>.events"). Every process that opens a connection
// listens there and takes an event when it holds the subscribed class and has a window, then calls inform on
// a new instance of it (on the thread of its open forms, as COM would on an STA server). When no running
// process takes the event, Deliver starts the server registered for the CLSID (HKCR\CLSID\{clsid}\LocalServer32)
// with -Embedding, as COM would, and waits for it to take the event.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using QBSDKEVENTLib;

namespace Interop.QBXMLRP2
{
    public static class QBEvents
    {
        static Thread listener;
        static readonly System.Collections.Generic.Dictionary<string, Type> found = new System.Collections.Generic.Dictionary<string, Type>();

        static string SpoolFolder(string companyFile)
        {
            return companyFile + ".events";
        }

        // Starts this process's listener once; it runs for the life of the process.
        public static void Listen()
        {
            lock (typeof(QBEvents))
            {
                if (listener != null) return;
                string folder = SpoolFolder(QBEngine.CompanyFile());
                listener = new Thread(() =>
                {
                    while (true)
                    {
                        try
                        {
                            if (Directory.Exists(folder))
                                foreach (string file in Directory.GetFiles(folder, "*.event")) Take(file);
                        }
                        catch (Exception e) { Console.Error.WriteLine("QuickBooks event delivery: " + e.Message); }
                        Thread.Sleep(200);
                    }
                }) { IsBackground = true, Name = "QuickBooks events" };
                listener.Start();
            }
        }

        // An event file: "CLSID=...", "ProgID=...", then the event's qbXML.
        static void Take(string file)
        {
            string[] head = File.ReadLines(file).Take(2).ToArray();
            if (head.Length < 2) return;
            Type callback = Find(head[0].Substring("CLSID=".Length), head[1].Substring("ProgID=".Length));
            string claimed = file + "." + Process.GetCurrentProcess().Id;
            // COM holds a call to an STA server's object until that thread's message loop runs: the event
            // stays for the next poll until this process has a window, then runs on that window's thread.
            Form ui = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.IsHandleCreated && !f.IsDisposed);
            if (callback == null || ui == null) return;
            try { File.Move(file, claimed); }
            catch (IOException) { return; }
            string xml = string.Join("\n", File.ReadAllLines(claimed).Skip(2));
            File.Delete(claimed);
            Action inform = () =>
            {
                try { ((IQBEventCallback)Activator.CreateInstance(callback)).inform(xml); }
                catch (Exception e) { Console.Error.WriteLine("QuickBooks event delivery: inform failed: " + e); }
            };
            if (ui.InvokeRequired) ui.Invoke(inform); else inform();
        }

        // The class in this process that implements IQBEventCallback with that [Guid] or [ProgId].
        static Type Find(string clsid, string progId)
        {
            string key = clsid + "|" + progId + "|" + AppDomain.CurrentDomain.GetAssemblies().Length;
            if (!found.ContainsKey(key)) found[key] = Search(clsid, progId);
            return found[key];
        }

        static Type Search(string clsid, string progId)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types.Where(t => t.IsClass && !t.IsAbstract && typeof(IQBEventCallback).IsAssignableFrom(t)))
                {
                    var guid = (GuidAttribute)Attribute.GetCustomAttribute(t, typeof(GuidAttribute));
                    var prog = (ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute));
                    if ((clsid != "" && guid != null && new Guid(guid.Value) == new Guid(clsid)) || (progId != "" && prog != null && prog.Value == progId))
                        return t;
                }
            }
            return null;
        }

        // Hands an event to the subscribed class; returns what happened. mayStart: start the registered
        // server when no running process takes the event (COM activation).
        public static string Deliver(string clsid, string progId, string eventXml, bool mayStart)
        {
            string folder = SpoolFolder(QBEngine.CompanyFile());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, DateTime.UtcNow.Ticks + "-" + Guid.NewGuid().ToString("N") + ".event");
            File.WriteAllText(file + ".new", "CLSID=" + clsid + "\nProgID=" + progId + "\n" + eventXml);
            File.Move(file + ".new", file);
            if (Gone(file, 5)) return "delivered to a running process";
            string server = mayStart ? Server(clsid, progId) : null;
            if (server != null)
            {
                Process.Start(new ProcessStartInfo(server, "-Embedding") { UseShellExecute = false });
                if (Gone(file, 60)) return "delivered to " + server + " started with -Embedding";
            }
            try { File.Move(file, file + ".dropped"); File.Delete(file + ".dropped"); }
            catch (IOException) { return "delivered"; }
            return "not delivered: no running process holds the class" + (!mayStart ? " (the subscription delivers only if running)" : server == null ? " and no server is registered for it" : " and the started server did not take it");
        }

        static bool Gone(string file, int seconds)
        {
            for (int i = 0; i <= seconds * 10 && File.Exists(file); i++) Thread.Sleep(100);
            return !File.Exists(file);
        }

        // The LocalServer32 command registered for the CLSID (or the ProgID's CLSID), without its arguments.
        static string Server(string clsid, string progId)
        {
            if (clsid == "")
                using (RegistryKey k = Registry.ClassesRoot.OpenSubKey(progId + "\\CLSID"))
                    clsid = k == null ? "" : k.GetValue("") as string ?? "";
            using (RegistryKey k = clsid == "" ? null : Registry.ClassesRoot.OpenSubKey("CLSID\\" + new Guid(clsid).ToString("B") + "\\LocalServer32"))
            {
                string command = k == null ? null : k.GetValue("") as string;
                if (string.IsNullOrEmpty(command)) return null;
                command = command.Trim();
                if (command.StartsWith("\"")) return command.Substring(1, command.IndexOf('"', 1) - 1);
                int exe = command.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
                return exe > 0 ? command.Substring(0, exe + 4) : command;
            }
        }
    }
}
