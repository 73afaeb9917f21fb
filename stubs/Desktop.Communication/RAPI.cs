// Stand-in for the handheld device link (Desktop.Communication: RAPI over ActiveSync).
// The device's file system is the folder named by the HANDHELD_DEVICE_DIR setting (default: "Device" beside the program);
// the device is present while that folder exists. Device paths such as "\Rewards.xml" name files in that folder.
using System;
using System.IO;
using System.Threading;

namespace Desktop.Communication
{
    public delegate void ActiveHandler();
    public delegate void DisconnectHandler();
    public delegate void ListenHandler();
    public delegate void AnswerHandler();
    public delegate void RAPIConnectedHandler();

    // Raises Active when the device folder appears and Disconnect when it goes, as ActiveSync does when a device is docked or taken away.
    public class ActiveSync
    {
        public event ActiveHandler Active;
        public event DisconnectHandler Disconnect;
        public event ListenHandler Listen;
        public event AnswerHandler Answer;

        bool present;
        readonly Timer watch;

        internal ActiveSync()
        {
            watch = new Timer(delegate { Poll(); }, null, 0, 1000);
        }

        void Poll()
        {
            bool now = Directory.Exists(RAPI.DeviceFolder);
            if (now == present) return;
            present = now;
            try
            {
                if (!now) { if (Disconnect != null) Disconnect(); }
                else if (Active != null) Active();
                // As ActiveSync tells a program that starts listening of a device already docked, an
                // Active that found no listener, or failed, is raised again on the next poll.
                else present = false;
            }
            catch (Exception) { present = false; }
        }

        internal void OnAnswer() { if (Answer != null) Answer(); }
        internal void OnListen() { if (Listen != null) Listen(); }
    }

    public class RAPI
    {
        public event RAPIConnectedHandler RAPIConnected;
        public event RAPIConnectedHandler RAPIDisconnected;

        readonly ActiveSync activeSync = new ActiveSync();
        bool connected;

        internal static string DeviceFolder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("HANDHELD_DEVICE_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Device") : dir;
            }
        }

        public ActiveSync ActiveSync { get { return activeSync; } }
        public bool DevicePresent { get { return Directory.Exists(DeviceFolder); } }
        public bool Connected { get { return connected && DevicePresent; } }

        public void Connect(bool waitForInit)
        {
            activeSync.OnAnswer();
            if (!DevicePresent) throw new IOException("No device is connected.");
            connected = true;
            if (RAPIConnected != null) RAPIConnected();
        }

        public void Disconnect()
        {
            if (!connected) return;
            connected = false;
            if (RAPIDisconnected != null) RAPIDisconnected();
            activeSync.OnListen();
        }

        public void CopyFileToDevice(string localFile, string deviceFile, bool overwrite)
        {
            File.Copy(localFile, OnDevice(deviceFile), overwrite);
        }

        public void CopyFileFromDevice(string localFile, string deviceFile, bool overwrite)
        {
            File.Copy(OnDevice(deviceFile), localFile, overwrite);
        }

        public void DeleteDeviceFile(string deviceFile)
        {
            File.Delete(OnDevice(deviceFile));
        }

        string OnDevice(string deviceFile)
        {
            if (!Connected) throw new IOException("No device is connected.");
            return Path.Combine(DeviceFolder, deviceFile.Replace('\\', '/').TrimStart('/'));
        }
    }
}
