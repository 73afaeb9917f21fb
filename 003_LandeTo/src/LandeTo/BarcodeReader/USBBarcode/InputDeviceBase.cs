using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace LandeTo.BarcodeReader.USBBarcode
{
    /// <summary>
    /// Reads the keyboard devices of this computer one by one (a USB barcode scanner is one), and
    /// tells for each key which device typed it. deviceList maps each device's handle to its
    /// DeviceInfo. Keys are read on a thread of the reader's own, so they keep coming after the
    /// window that created the reader is gone; KeyPressed is raised on that thread.
    /// </summary>
    public abstract class InputDeviceBase
    {
        [Serializable]
        public class DeviceInfo
        {
            public string deviceName;
            public IntPtr deviceHandle;
            /// <summary>The Windows virtual-key code of the key pressed.</summary>
            public int key;
        }

        public class KeyControlEventArgs : EventArgs
        {
            private DeviceInfo keyboard;

            public KeyControlEventArgs(DeviceInfo keyboard)
            {
                this.keyboard = keyboard;
            }

            public DeviceInfo Keyboard
            {
                get { return keyboard; }
            }
        }

        public delegate void DeviceEventHandler(object sender, KeyControlEventArgs e);

        private DeviceEventHandler keyPressed;

        /// <summary>
        /// The devices are read while someone listens: when the last handler goes (a scanner that
        /// stops), the readers end and close their devices, and the next handler opens them again.
        /// </summary>
        public event DeviceEventHandler KeyPressed
        {
            add
            {
                lock (this)
                {
                    bool listened = keyPressed != null;
                    keyPressed += value;
                    if (!listened)
                        Listen(true);
                }
            }
            remove
            {
                lock (this)
                {
                    bool listened = keyPressed != null;
                    keyPressed -= value;
                    if (listened && keyPressed == null)
                        Listen(false);
                }
            }
        }

        public Hashtable deviceList = new Hashtable();

        /// <summary>
        /// The reader of this operating system's keyboard devices: raw input on Windows, the Linux
        /// input-event devices elsewhere. owner is the form that asked; the reader outlives it.
        /// </summary>
        public static InputDeviceBase CreateInstance(IWin32Window owner)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return new RawInputDevices();
            return new LinuxInputDevices();
        }

        /// <summary>
        /// Fills deviceList with the keyboard devices attached now and returns how many there are.
        /// </summary>
        public abstract int EnumerateDevices();

        /// <summary>
        /// Reads the devices again, or stops reading them, as listeners come and go.
        /// </summary>
        protected virtual void Listen(bool listening)
        {
        }

        /// <summary>
        /// Raises KeyPressed for a key-down of a listed device, one key at a time.
        /// </summary>
        protected void OnKeyPressed(IntPtr deviceHandle, int key)
        {
            DeviceInfo device = (DeviceInfo)deviceList[deviceHandle.ToString()];
            if (device == null)
                return;
            lock (this)
            {
                if (keyPressed != null)
                    keyPressed(this, new KeyControlEventArgs(new DeviceInfo { deviceName = device.deviceName, deviceHandle = deviceHandle, key = key }));
            }
        }

        /// <summary>
        /// Windows raw input, received by a hidden window on a thread of its own.
        /// </summary>
        private class RawInputDevices : InputDeviceBase
        {
            const int WM_INPUT = 0x00FF, RIM_TYPEKEYBOARD = 1, RI_KEY_BREAK = 1, RIDEV_INPUTSINK = 0x100;
            const uint RID_INPUT = 0x10000003, RIDI_DEVICENAME = 0x20000007;

            [StructLayout(LayoutKind.Sequential)]
            struct RAWINPUTDEVICELIST { public IntPtr hDevice; public uint dwType; }

            [StructLayout(LayoutKind.Sequential)]
            struct RAWINPUTDEVICE { public ushort usUsagePage, usUsage; public uint dwFlags; public IntPtr hwndTarget; }

            [DllImport("user32.dll")]
            static extern uint GetRawInputDeviceList([Out] RAWINPUTDEVICELIST[] list, ref uint count, uint size);
            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            static extern uint GetRawInputDeviceInfo(IntPtr device, uint command, StringBuilder data, ref uint size);
            [DllImport("user32.dll")]
            static extern bool RegisterRawInputDevices(RAWINPUTDEVICE[] devices, uint count, uint size);
            [DllImport("user32.dll")]
            static extern uint GetRawInputData(IntPtr rawInput, uint command, IntPtr data, ref uint size, uint headerSize);

            private class Sink : NativeWindow
            {
                private readonly RawInputDevices reader;

                public Sink(RawInputDevices reader)
                {
                    this.reader = reader;
                    CreateHandle(new CreateParams());
                    // Keyboards (usage page 1, usage 6), also while another window has the focus.
                    RAWINPUTDEVICE[] keyboards = { new RAWINPUTDEVICE { usUsagePage = 1, usUsage = 6, dwFlags = RIDEV_INPUTSINK, hwndTarget = Handle } };
                    RegisterRawInputDevices(keyboards, 1, (uint)Marshal.SizeOf(typeof(RAWINPUTDEVICE)));
                }

                protected override void WndProc(ref Message m)
                {
                    if (m.Msg == WM_INPUT)
                        reader.Read(m.LParam);
                    base.WndProc(ref m);
                }
            }

            public RawInputDevices()
            {
                ManualResetEvent ready = new ManualResetEvent(false);
                Thread thread = new Thread(delegate () { new Sink(this); ready.Set(); Application.Run(); });
                thread.IsBackground = true;
                thread.Start();
                ready.WaitOne();
            }

            public override int EnumerateDevices()
            {
                uint count = 0, size = (uint)Marshal.SizeOf(typeof(RAWINPUTDEVICELIST));
                GetRawInputDeviceList(null, ref count, size);
                RAWINPUTDEVICELIST[] devices = new RAWINPUTDEVICELIST[count];
                GetRawInputDeviceList(devices, ref count, size);
                Hashtable found = new Hashtable();
                foreach (RAWINPUTDEVICELIST device in devices)
                {
                    if (device.dwType != RIM_TYPEKEYBOARD)
                        continue;
                    uint length = 0;
                    GetRawInputDeviceInfo(device.hDevice, RIDI_DEVICENAME, null, ref length);
                    StringBuilder name = new StringBuilder((int)length);
                    GetRawInputDeviceInfo(device.hDevice, RIDI_DEVICENAME, name, ref length);
                    found[device.hDevice.ToString()] = new DeviceInfo { deviceName = name.ToString(), deviceHandle = device.hDevice };
                }
                deviceList = found;
                return found.Count;
            }

            /// <summary>
            /// RAWINPUT: a RAWINPUTHEADER (type, size, device, wParam), then RAWKEYBOARD (MakeCode,
            /// Flags, Reserved, VKey, ...).
            /// </summary>
            private void Read(IntPtr rawInput)
            {
                uint headerSize = (uint)(8 + 2 * IntPtr.Size), size = 0;
                GetRawInputData(rawInput, RID_INPUT, IntPtr.Zero, ref size, headerSize);
                IntPtr data = Marshal.AllocHGlobal((int)size);
                try
                {
                    if (GetRawInputData(rawInput, RID_INPUT, data, ref size, headerSize) == size
                        && Marshal.ReadInt32(data) == RIM_TYPEKEYBOARD
                        && (Marshal.ReadInt16(data, (int)headerSize + 2) & RI_KEY_BREAK) == 0)
                        OnKeyPressed(Marshal.ReadIntPtr(data, 8), (ushort)Marshal.ReadInt16(data, (int)headerSize + 6));
                }
                finally
                {
                    Marshal.FreeHGlobal(data);
                }
            }
        }

        /// <summary>
        /// Linux input-event devices ("event*") in the folder named by INPUT_DEVICE_DIR (default
        /// /dev/input), each read on a thread of its own. A device is named by a "name" file beside
        /// it ("event3.name"), or else by /sys/class/input/eventN/device/name.
        /// </summary>
        private class LinuxInputDevices : InputDeviceBase
        {
            const int EV_KEY = 1, KEY_ENTER = 28, KEY_KPENTER = 96, VK_RETURN = 0x0D;
            /// <summary>The character at each Linux key code is its Windows virtual key ('_': none).</summary>
            const string VirtualKeys = "__1234567890____QWERTYUIOP____ASDFGHJKL_____ZXCVBNM";

            /// <summary>The handle of each device path, kept while it is closed so a reopened device keeps it.</summary>
            private readonly Hashtable openDevices = new Hashtable();
            /// <summary>The stream of each device being read now.</summary>
            private readonly Hashtable readers = new Hashtable();

            public override int EnumerateDevices()
            {
                string folder = Environment.GetEnvironmentVariable("INPUT_DEVICE_DIR") ?? "/dev/input";
                if (!Directory.Exists(folder))
                    return deviceList.Count;
                string[] paths = Directory.GetFiles(folder, "event*");
                Array.Sort(paths);
                foreach (string path in paths)
                {
                    if (path.EndsWith(".name") || readers.ContainsKey(path))
                        continue;
                    FileStream stream;
                    try
                    {
                        stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    }
                    catch (IOException)
                    {
                        continue;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        continue;
                    }
                    // Only keys typed from now on count.
                    if (stream.CanSeek)
                        stream.Seek(0, SeekOrigin.End);
                    IntPtr handle = openDevices.ContainsKey(path) ? (IntPtr)openDevices[path] : new IntPtr(openDevices.Count + 1);
                    openDevices[path] = handle;
                    lock (readers)
                        readers[path] = stream;
                    deviceList[handle.ToString()] = new DeviceInfo { deviceName = DeviceName(path), deviceHandle = handle };
                    Thread thread = new Thread(delegate () { Read(stream, handle); });
                    thread.IsBackground = true;
                    thread.Start();
                }
                return deviceList.Count;
            }

            protected override void Listen(bool listening)
            {
                if (listening)
                    EnumerateDevices();
                else
                    lock (readers)
                        readers.Clear();
            }

            private bool Reading(FileStream stream)
            {
                lock (readers)
                    return readers.ContainsValue(stream);
            }

            private static string DeviceName(string path)
            {
                string sysName = "/sys/class/input/" + Path.GetFileName(path) + "/device/name";
                foreach (string file in new string[] { path + ".name", sysName })
                    if (File.Exists(file))
                        return File.ReadAllText(file).Trim();
                return Path.GetFileName(path);
            }

            /// <summary>
            /// struct input_event: struct timeval (two longs: 8 bytes each on 64-bit, 4 on 32-bit),
            /// then type (u16), code (u16), value (s32; 1 = key down).
            /// </summary>
            private void Read(FileStream stream, IntPtr handle)
            {
                int size = 2 * IntPtr.Size + 8;
                byte[] inputEvent = new byte[size];
                try
                {
                    while (true)
                    {
                        for (int read = 0; read < size; )
                        {
                            // A reader that nobody listens to any more ends, and its device is closed.
                            if (!Reading(stream))
                                return;
                            int count = stream.Read(inputEvent, read, size - read);
                            if (count == 0)
                                Thread.Sleep(20);
                            read += count;
                        }
                        int code = BitConverter.ToUInt16(inputEvent, size - 6);
                        if (BitConverter.ToUInt16(inputEvent, size - 8) != EV_KEY || BitConverter.ToInt32(inputEvent, size - 4) != 1)
                            continue;
                        if (code == KEY_ENTER || code == KEY_KPENTER)
                            OnKeyPressed(handle, VK_RETURN);
                        else if (code < VirtualKeys.Length && VirtualKeys[code] != '_')
                            OnKeyPressed(handle, VirtualKeys[code]);
                    }
                }
                catch (IOException)
                {
                    // The device was unplugged.
                }
                finally
                {
                    stream.Close();
                }
            }
        }
    }
}
