using System;
using System.Collections;
using System.Windows.Forms;

namespace LandeTo.BarcodeReader.USBBarcode
{
    /// <summary>
    /// Reads the keyboard devices of this computer one by one (a USB barcode scanner is one), and
    /// tells for each key which device typed it. deviceList maps each device's handle to its
    /// DeviceInfo.
    /// </summary>
    public abstract class InputDeviceBase
    {
        [Serializable]
        public class DeviceInfo
        {
            public string deviceName;
            public IntPtr deviceHandle;
            public int key;
        }

        public class KeyControlEventArgs : EventArgs
        {
            public KeyControlEventArgs(DeviceInfo keyboard)
            {
                Keyboard = keyboard;
            }

            public DeviceInfo Keyboard { get; private set; }
        }

        public delegate void DeviceEventHandler(object sender, KeyControlEventArgs e);

        public event DeviceEventHandler KeyPressed;

        public Hashtable deviceList = new Hashtable();

        /// <summary>
        /// The reader of this operating system's keyboard devices; owner is the form the keys go to.
        /// </summary>
        public static InputDeviceBase CreateInstance(IWin32Window owner)
        {
            throw new PlatformNotSupportedException("No keyboard device reader for this system");
        }

        /// <summary>
        /// Fills deviceList with the keyboard devices attached now and returns how many there are.
        /// </summary>
        public abstract int EnumerateDevices();

        protected void OnKeyPressed(DeviceInfo keyboard)
        {
            if (KeyPressed != null)
                KeyPressed(this, new KeyControlEventArgs(keyboard));
        }
    }
}
