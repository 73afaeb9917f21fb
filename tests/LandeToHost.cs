using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;

namespace Tests
{
    /// <summary>
    /// One test's own world for the programs it runs: a copy of the sample company file, a home, a
    /// HKEY_CLASSES_ROOT (MONO_REGISTRY_PATH) and an X display of its own, where message boxes are
    /// answered with OK (xdotool) and windows are found by their text.
    /// </summary>
    sealed class LandeToHost : IDisposable
    {
        public static readonly string Bin = Path.GetDirectoryName(typeof(LandeToHost).Assembly.Location);
        public static readonly string SubscriberId = "{a40a7386-b61d-43df-a622-2320ce6b19c5}";
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "landeto-" + Guid.NewGuid().ToString("N"));
        public readonly string Display;
        readonly List<Process> started = new List<Process>();
        readonly Process xvfb;

        public LandeToHost()
        {
            Directory.CreateDirectory(Path.Combine(Dir, "home"));
            File.Copy(Path.Combine(Bin, "..", "stubs", "QuickBooks", "Sample.qbxml"), Company);
            int n = new Random().Next(300, 3000);
            while (File.Exists("/tmp/.X" + n + "-lock")) n++;
            Display = ":" + n;
            xvfb = Process.Start(new ProcessStartInfo("Xvfb", Display + " -nolisten tcp -screen 0 1280x1024x24") { UseShellExecute = false, RedirectStandardError = true });
            for (int i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + n); i++) Thread.Sleep(100);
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
            info.EnvironmentVariables["INPUT_DEVICE_DIR"] = Devices;
            Process p = Process.Start(info);
            started.Add(p);
            return p;
        }

        /// <summary>
        /// Runs a program to its end, answering its message boxes; returns the exit code.
        /// </summary>
        public int Run(string program, string args, out int messages)
        {
            Process p = Start(program, args);
            messages = 0;
            for (int i = 0; i < 600 && !p.WaitForExit(200); i++)
                messages += AnswerMessages();
            Assert(p.HasExited, program + " " + args + " did not end");
            return p.ExitCode;
        }

        /// <summary>
        /// Waits up to a minute for the condition, answering message boxes meanwhile.
        /// </summary>
        public bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 300; i++)
            {
                if (condition())
                    return true;
                AnswerMessages();
                Thread.Sleep(200);
            }
            return condition();
        }

        /// <summary>How many message boxes have been answered.</summary>
        public int Answered;

        /// <summary>
        /// Clicks the OK button of every message box open on this display; returns how many.
        /// </summary>
        public int AnswerMessages()
        {
            int clicked = 0;
            foreach (string window in Xdotool("search --onlyvisible --name ^OK$").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Xdotool("mousemove --window " + window + " 10 10 click 1");
                clicked++;
            }
            Answered += clicked;
            if (clicked > 0)
                Thread.Sleep(500);
            return clicked;
        }

        /// <summary>
        /// The text of the open message box, copied with Ctrl+C as on Windows and read back from the
        /// clipboard (xclip); empty when no message box is open.
        /// </summary>
        public string CopyMessage()
        {
            string[] boxes = Xdotool("search --onlyvisible --name ^OK$").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (boxes.Length == 0)
                return "";
            for (int i = 0; i < 30; i++)
            {
                Xdotool("windowfocus " + boxes[0] + " key ctrl+c");
                string text = Output("xclip", "-o -selection clipboard");
                if (text != "")
                    return text;
                Thread.Sleep(100);
            }
            return "";
        }

        public bool HasWindow(string text)
        {
            return Xdotool("search --onlyvisible --name \"^" + text + "$\"").Trim() != "";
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

        public void Dispose()
        {
            foreach (Process p in started)
                if (!p.HasExited)
                    p.Kill();
            xvfb.Kill();
            xvfb.WaitForExit();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
