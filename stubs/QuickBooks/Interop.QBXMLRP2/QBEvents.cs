// Stand-in for QuickBooks' event delivery to add-ins. QuickBooks calls IQBEventCallback.inform on the
// COM class an add-in subscribed with (by CLSID or ProgID); Mono has no COM, so delivery goes through a
// spool folder beside the company file ("<company file>.events"). Every process that opens a connection
// offers its callback classes there while it runs (a "<pid>.listener" file that it holds locked lists them),
// and takes an event when it holds the subscribed class and has a window, then calls inform on a new instance
// of it (on the thread of its open forms, as COM would on an STA server). Deliver waits, as a COM call does,
// while a running process offers the class; when none does, it starts the server registered for the CLSID
// (HKCR\CLSID\{clsid}\LocalServer32) with -Embedding, as COM would, and waits while that server runs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using QBSDKEVENTLib;

namespace Interop.QBXMLRP2
{
    public static class QBEvents
    {
        static Thread listener;
        static FileStream offer;
        static readonly Dictionary<string, Type> found = new Dictionary<string, Type>();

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
                // The offer is written and locked under another name, so Deliver never finds it unlocked.
                string offered = Path.Combine(Directory.CreateDirectory(folder).FullName, Process.GetCurrentProcess().Id + ".listener");
                offer = new FileStream(offered + ".new", FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                byte[] classes = Encoding.UTF8.GetBytes(string.Join("\n", Callbacks().Select(t => Id<GuidAttribute>(t) + "|" + Id<ProgIdAttribute>(t))));
                offer.Write(classes, 0, classes.Length);
                offer.Flush();
                offer.Lock(0, 1);
                File.Delete(offered);
                File.Move(offered + ".new", offered);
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
            return Callbacks().FirstOrDefault(t => Matches(Id<GuidAttribute>(t), Id<ProgIdAttribute>(t), clsid, progId));
        }

        // The classes of the loaded assemblies that implement IQBEventCallback.
        static IEnumerable<Type> Callbacks()
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types.Where(t => t.IsClass && !t.IsAbstract && typeof(IQBEventCallback).IsAssignableFrom(t)))
                    yield return t;
            }
        }

        // The class's [Guid] or [ProgId], or "".
        static string Id<T>(Type t) where T : Attribute
        {
            Attribute id = Attribute.GetCustomAttribute(t, typeof(T));
            return id is GuidAttribute ? ((GuidAttribute)id).Value : id is ProgIdAttribute ? ((ProgIdAttribute)id).Value : "";
        }

        static bool Matches(string guid, string prog, string clsid, string progId)
        {
            return (clsid != "" && guid != "" && new Guid(guid) == new Guid(clsid)) || (progId != "" && prog == progId);
        }

        // Whether a running process offers the class: its listener file is locked. An unlocked one is left from
        // a process that has ended.
        static bool Offered(string folder, string clsid, string progId)
        {
            foreach (string offered in Directory.GetFiles(folder, "*.listener"))
            {
                try
                {
                    using (var f = new FileStream(offered, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        try { f.Lock(0, 1); }
                        catch (IOException)
                        {
                            if (new StreamReader(f).ReadToEnd().Split('\n').Select(c => c.Split('|')).Any(c => c.Length == 2 && Matches(c[0], c[1], clsid, progId)))
                                return true;
                            continue;
                        }
                    }
                    File.Delete(offered);
                }
                catch (IOException) { }
            }
            return false;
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
            while (File.Exists(file) && Offered(folder, clsid, progId)) Thread.Sleep(100);
            if (!File.Exists(file)) return "delivered to a running process";
            string server = mayStart ? Server(clsid, progId) : null;
            if (server != null)
            {
                using (Process started = Process.Start(new ProcessStartInfo(server, "-Embedding") { UseShellExecute = false }))
                    while (File.Exists(file) && !started.HasExited) Thread.Sleep(100);
                if (!File.Exists(file)) return "delivered to " + server + " started with -Embedding";
            }
            try { File.Move(file, file + ".dropped"); File.Delete(file + ".dropped"); }
            catch (IOException) { return "delivered"; }
            return "not delivered: no running process holds the class" + (!mayStart ? " (the subscription delivers only if running)" : server == null ? " and no server is registered for it" : " and the started server did not take it");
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
