using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace Tests
{
    /// <summary>
    /// One test's own world for the programs it runs: a copy of the sample company file, a home, a
    /// HKEY_CLASSES_ROOT (MONO_REGISTRY_PATH) and an X display of its own, where message boxes are
    /// answered with OK (xdotool) and windows are found by their text. Everything that runs on its
    /// display, also what the programs start themselves, ends with it.
    /// </summary>
    sealed class LandeToHost : IDisposable
    {
        public static readonly string Bin = Path.GetDirectoryName(typeof(LandeToHost).Assembly.Location);
        public static readonly string SubscriberId = "{a40a7386-b61d-43df-a622-2320ce6b19c5}";
        /// <summary>How long a test waits for what a program shows, on however busy a machine.</summary>
        public static readonly TimeSpan Deadline = TimeSpan.FromMinutes(2);
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "landeto-" + Guid.NewGuid().ToString("N"));
        public readonly string Display;
        readonly Dictionary<Process, StringBuilder> started = new Dictionary<Process, StringBuilder>();
        readonly Process xvfb;

        public LandeToHost()
        {
            try
            {
                Directory.CreateDirectory(Path.Combine(Dir, "home"));
                File.Copy(Path.Combine(Bin, "..", "stubs", "QuickBooks", "Sample.qbxml"), Company);
                // Xvfb takes a free display and writes its number once it takes clients; it does not reset (and
                // refuse clients meanwhile) each time its last client, such as an xdotool, goes.
                xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -noreset -nolisten tcp -screen 0 1280x1024x24") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                StringBuilder errors = new StringBuilder();
                xvfb.ErrorDataReceived += (sender, e) => { lock (errors) errors.AppendLine(e.Data); };
                xvfb.BeginErrorReadLine();
                Task<string> display = xvfb.StandardOutput.ReadLineAsync();
                Assert(display.Wait(Deadline) && display.Result != null, "Xvfb gave no display: " + errors);
                Display = ":" + display.Result.Trim();
                Assert(Xdotool("getdisplaygeometry") != "", "No client can open the display " + Display + ": " + errors);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public string Company { get { return Path.Combine(Dir, "company.qbxml"); } }
        public string Registry { get { return Path.Combine(Dir, "registry"); } }
        public string Devices { get { return Path.Combine(Dir, "input"); } }

        /// <summary>
        /// Whether HKCR\CLSID\{EventHandlerObj}\LocalServer32 is set (Mono keeps a key as a folder).
        /// </summary>
        public bool Registered
        {
            get { return File.Exists(Path.Combine(Registry, "ClassesRoot", "clsid", typeof(COMEventHandler.EventHandlerObj).GUID.ToString("B"), "localserver32", "values.xml")); }
        }

        /// <summary>
        /// Starts a program on this host; what it writes is kept (Printed).
        /// </summary>
        public Process Start(string program, string args)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, program) + "\" " + args)
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            };
            info.EnvironmentVariables["HOME"] = Path.Combine(Dir, "home");
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Registry;
            info.EnvironmentVariables["QB_COMPANY_FILE"] = Company;
            info.EnvironmentVariables["DISPLAY"] = Display;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["MONO_WINFORMS_XIM_STYLE"] = "disabled";
            info.EnvironmentVariables["INPUT_DEVICE_DIR"] = Devices;
            Process p = Process.Start(info);
            StringBuilder printed = new StringBuilder();
            DataReceivedEventHandler keep = (sender, e) => { lock (printed) printed.AppendLine(e.Data); };
            p.OutputDataReceived += keep;
            p.ErrorDataReceived += keep;
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            lock (started)
                started[p] = printed;
            return p;
        }

        /// <summary>What a started program has written so far, output and errors.</summary>
        public string Printed(Process p)
        {
            StringBuilder printed;
            lock (started)
                printed = started[p];
            lock (printed)
                return printed.ToString();
        }

        /// <summary>
        /// Runs a program to its end, answering its message boxes; returns the exit code.
        /// </summary>
        public int Run(string program, string args, out int messages)
        {
            Process p = Start(program, args);
            messages = 0;
            for (DateTime end = DateTime.Now + Deadline; !p.WaitForExit(200) && DateTime.Now < end; )
                messages += AnswerMessages();
            Assert(p.HasExited, program + " " + args + " did not end: " + Printed(p));
            return p.ExitCode;
        }

        /// <summary>
        /// Polls the condition until it holds or the deadline has passed.
        /// </summary>
        public static bool Until(Func<bool> condition)
        {
            for (DateTime end = DateTime.Now + Deadline; DateTime.Now < end; Thread.Sleep(100))
                if (condition())
                    return true;
            return condition();
        }

        /// <summary>
        /// Waits for the condition, answering message boxes meanwhile.
        /// </summary>
        public bool WaitFor(Func<bool> condition)
        {
            return Until(() => condition() || AnswerMessages() < 0);
        }

        /// <summary>How many message boxes have been answered.</summary>
        public int Answered;

        /// <summary>
        /// Clicks the OK button of every message box open on this display and waits until they have
        /// closed; returns how many.
        /// </summary>
        public int AnswerMessages()
        {
            string[] boxes = Windows("^OK$");
            foreach (string window in boxes)
                Click(window, 10, 10);
            if (boxes.Length > 0)
                Closed(() => !Windows("^OK$").Intersect(boxes).Any());
            Answered += boxes.Length;
            return boxes.Length;
        }

        /// <summary>
        /// The text of the open message box, copied with Ctrl+C as on Windows and read back from the
        /// clipboard (xclip); empty when no message box is open.
        /// </summary>
        public string CopyMessage()
        {
            string[] boxes = Windows("^OK$");
            string text = "";
            if (boxes.Length > 0)
                Until(() =>
                {
                    Xdotool("windowfocus " + boxes[0] + " key ctrl+c");
                    return (text = Output("xclip", "-o -selection clipboard")) != "";
                });
            return text;
        }

        /// <summary>
        /// Waits until clicked windows have closed, the pointer going a pixel to and fro meanwhile as a hand
        /// on the mouse does. Mono puts an X event for a window of another thread (the add-in shows its
        /// dialogs from its scan thread) in that thread's queue without waking it; the thread takes the
        /// event when the next input wakes it.
        /// </summary>
        public bool Closed(Func<bool> closed)
        {
            int step = 1;
            return Until(() =>
            {
                if (closed())
                    return true;
                Xdotool("mousemove_relative -- " + (step = -step) + " 0");
                return false;
            });
        }

        public bool HasWindow(string text)
        {
            return Windows("^" + text + "$").Length > 0;
        }

        int lastX, lastY;

        /// <summary>
        /// Clicks the window at x, y once no other window, such as a tooltip that comes late, is shown over
        /// that spot. Mono takes a second press on the spot of the one before, within the double-click
        /// time, as a double click even on another window; a click there goes one pixel over.
        /// </summary>
        public void Click(string window, int x, int y)
        {
            if (x == lastX && y == lastY)
                x++;
            lastX = x;
            lastY = y;
            Xdotool("mousemove --window " + window + " " + x + " " + y);
            string toplevel = Toplevel(window);
            Assert(Until(() => Toplevel(Xdotool("getmouselocation").Split(new[] { "window:" }, StringSplitOptions.None)[1].Trim()) == toplevel), "A window is shown over " + window);
            Xdotool("click 1");
        }

        [DllImport("libX11")]
        static extern IntPtr XOpenDisplay(string name);
        [DllImport("libX11")]
        static extern int XCloseDisplay(IntPtr display);
        [DllImport("libX11")]
        static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
        [DllImport("libX11")]
        static extern int XFree(IntPtr data);
        [DllImport("libX11")]
        static extern IntPtr XSetErrorHandler(IntPtr handler);
        delegate int XErrorHandler(IntPtr display, IntPtr error);
        static readonly XErrorHandler IgnoreErrors = (display, error) => 0;
        static readonly object XLock = new object();

        /// <summary>
        /// The top-level window that holds the window; a window that has gone meanwhile is its own.
        /// Xlib's default error handler would end the process, so the errors of these queries are ignored.
        /// </summary>
        string Toplevel(string window)
        {
            IntPtr w = new IntPtr(long.Parse(window)), root, parent, children;
            int count;
            lock (XLock)
            {
                IntPtr display = XOpenDisplay(Display);
                IntPtr handler = XSetErrorHandler(Marshal.GetFunctionPointerForDelegate(IgnoreErrors));
                try
                {
                    while (w != IntPtr.Zero && XQueryTree(display, w, out root, out parent, out children, out count) != 0)
                    {
                        if (children != IntPtr.Zero)
                            XFree(children);
                        if (parent == root || parent == IntPtr.Zero)
                            break;
                        w = parent;
                    }
                    return w.ToString();
                }
                finally
                {
                    XCloseDisplay(display);
                    XSetErrorHandler(handler);
                }
            }
        }

        /// <summary>The shown windows whose text matches the pattern.</summary>
        internal string[] Windows(string pattern)
        {
            return Xdotool("search --onlyvisible --name \"" + pattern + "\"").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Plugs in this host's barcode scanner (the ScannerDevice stand-in) and, with a barcode, has it type
        /// the barcode and Return.
        /// </summary>
        public void Scan(string barcode)
        {
            string script = Path.Combine(Bin, "..", "stubs", "ScannerDevice", "scanner-device");
            var info = new ProcessStartInfo("sh", "\"" + script + "\" event5 \"USB Barcode Scanner\"" + (barcode == null ? "" : " \"" + barcode + "\"")) { UseShellExecute = false };
            info.EnvironmentVariables["INPUT_DEVICE_DIR"] = Devices;
            using (Process p = Process.Start(info))
                p.WaitForExit();
        }

        [DllImport("libc")]
        static extern int readlink(string path, byte[] target, int size);

        /// <summary>
        /// Whether the program has the scanner open, as it has while it reads the scanner.
        /// </summary>
        public bool Reads(Process program)
        {
            string device = Path.Combine(Devices, "event5");
            byte[] target = new byte[4096];
            try
            {
                return Directory.GetFiles("/proc/" + program.Id + "/fd").Any(fd =>
                {
                    int length = readlink(fd, target, target.Length);
                    return length > 0 && Encoding.UTF8.GetString(target, 0, length) == device;
                });
            }
            catch (IOException)
            {
                return false;
            }
        }

        public XmlDocument CompanyXml()
        {
            var company = new XmlDocument();
            company.Load(Company);
            return company;
        }

        public bool Subscribed(string kind)
        {
            return CompanyXml().SelectSingleNode("/*/" + kind + "SubscriptionRet[SubscriberID='" + SubscriberId + "']") != null;
        }

        internal string Xdotool(string args)
        {
            return Output("xdotool", args);
        }

        /// <summary>
        /// Runs an X program on this host's display to its end; returns what it printed.
        /// </summary>
        string Output(string program, string args)
        {
            var info = new ProcessStartInfo(program, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            info.EnvironmentVariables["DISPLAY"] = Display;
            using (Process p = Process.Start(info))
            {
                Task<string> errors = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        static void Assert(bool condition, string message)
        {
            if (!condition)
                throw new Xunit.Sdk.XunitException(message);
        }

        /// <summary>
        /// Ends every process that runs on this host's display: those started here, what they started in
        /// turn (QuickBooks' -Embedding start of the add-in) and the X programs of the tests.
        /// </summary>
        void EndPrograms()
        {
            string mark = "\0DISPLAY=" + Display + "\0";
            Until(() =>
            {
                bool none = true;
                foreach (string proc in Directory.GetDirectories("/proc"))
                {
                    int pid;
                    try
                    {
                        // An ended process (Z) keeps no environment.
                        if (!int.TryParse(Path.GetFileName(proc), out pid) || pid == Process.GetCurrentProcess().Id || File.ReadAllText(proc + "/stat").Split(')').Last().Trim().StartsWith("Z")
                            || !("\0" + File.ReadAllText(proc + "/environ")).Contains(mark))
                            continue;
                        none = false;
                        Process.GetProcessById(pid).Kill();
                    }
                    catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is InvalidOperationException || e is System.ComponentModel.Win32Exception)
                    {
                        // It ended meanwhile.
                    }
                }
                return none;
            });
        }

        public void Dispose()
        {
            if (Display != null)
                EndPrograms();
            if (xvfb != null)
            {
                if (!xvfb.HasExited)
                    xvfb.Kill();
                xvfb.WaitForExit();
            }
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
