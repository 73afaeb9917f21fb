/*
 * Turns key presses from chosen raw input devices into barcode scans: characters from those
 * devices are buffered until the discriminative character arrives, then BarcodeScanned is raised
 * with the buffered text. Start decides which devices count as scanners, first from the shared
 * property bag, else from a list saved in the user's registry, matching saved device names against
 * the devices enumerated now. When nothing matches, nothing is saved or a new device is asked for,
 * a search dialog lets the user pick one. The picked set is written back to both stores, and Stop
 * unhooks the key handler and empties the buffer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using LandeTo.BarcodeReader.USBBarcode;
using LandeTo.Library;
using ZenteTro;

namespace LandeTo.BarcodeReader
{
    class USBBarcodeScanner : IBarcodeReader
    {
        #region IBarcodeReader Members

        /// <summary>
        /// Keys.Return cast to char is the carriage return, so by default a scan ends at the
        /// scanner's Enter suffix.
        /// </summary>
        char discriminativeChar = (char)Keys.Return;
        /// <summary>
        /// Keyed by device handle as text; Barcode_KeyPressed ignores any device not in here.
        /// </summary>
        Dictionary<String, InputDeviceBase.DeviceInfo> BarcodeDevices = new Dictionary<string, InputDeviceBase.DeviceInfo>();
        public event EventHandler<BarcodeReaderEventArgs> BarcodeScanned;
        BarcodeDeviceSearch frmMsgInput;
        /// <summary>
        /// Starts null; string concatenation treats null as empty, so the first key yields a
        /// one-character string.
        /// </summary>
        string CachedKeys;
        string strLastScannedBarcode;
        InputDeviceBase rawInput;
        bool blIsRunning = false;

        public bool IsRunning
        {
            get
            {
                return blIsRunning;
            }
        }

        public string LastScannedBarcode
        {
            get
            {
                return strLastScannedBarcode;
            }
            set
            {
                strLastScannedBarcode = value;
            }
        }

        public char DiscriminativeChar
        {
            get
            {
                return this.discriminativeChar;
            }
            set
            {
                discriminativeChar = value;
            }
        }


        #endregion


        /// <summary>
        /// Created on first use and reused for later searches until Stop drops the reference.
        /// </summary>
        protected BarcodeDeviceSearch InputForm
        {
            get
            {
                if (frmMsgInput == null)
                {
                    frmMsgInput = new BarcodeDeviceSearch();
                }
                return frmMsgInput;
            }

        }
        /// <summary>
        /// On OK the dialog's own raw input instance replaces rawInput, so the key handler is
        /// hooked on that instance.
        /// </summary>
        private bool SearchForNewDevice()
        {
            if (InputForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                rawInput = InputForm.rawInput;
                // A device picked again, already in BarcodeDevices, stays listed once under its handle.
                BarcodeDevices[InputForm.SelectedDevice.deviceHandle.ToString()] = InputForm.SelectedDevice;
                PreserveDeviceInfo(BarcodeDevices);
                AddRawInputHandlers();
                return true;
            }
            else
            {
                MessageBox.Show("Could not find any USB barcode scanner attached to this computer.\nPlease connect the USB barcode scanner and runt the application again.",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }

        /// <summary>
        /// The shared property bag always receives the BarcodeDevices field, whatever is passed in;
        /// only the registry copy follows deviceList, and it is deleted when deviceList is null.
        /// </summary>
        private void PreserveDeviceInfo(Dictionary<string, InputDeviceBase.DeviceInfo> deviceList)
        {
            if (QuickBooksMenuHandlers.SharedProperties.ContainsKey("barcodeDevices"))
                QuickBooksMenuHandlers.SharedProperties["barcodeDevices"] = BarcodeDevices;
            else
                QuickBooksMenuHandlers.SharedProperties.Add("barcodeDevices", BarcodeDevices);
            if (deviceList == null)
            {
                Application.UserAppDataRegistry.DeleteValue("BarcodeDevices", false);
            }
            else
            {
                Application.UserAppDataRegistry.SetValue("BarcodeDevices", Utility.SerializeObject(deviceList));
            }
            // Written out now: the add-in may end without closing the key (Mono keeps it in memory until then).
            Application.UserAppDataRegistry.Flush();
        }
        /// <summary>
        /// Returns null when nothing is saved; otherwise the value is read back as the byte array
        /// written by PreserveDeviceInfo and deserialized.
        /// </summary>
        private Dictionary<string, InputDeviceBase.DeviceInfo> RetrieveSavedDeviceInfo()
        {
            if (Application.UserAppDataRegistry.GetValue("BarcodeDevices") != null)
            {
                return (Dictionary<string, InputDeviceBase.DeviceInfo>)Utility
                    .DeserializeByteArray((Byte[])Application.UserAppDataRegistry.GetValue("BarcodeDevices"));
            }
            return null;
        }

        private void RemoveRawInputHandlers()
        {
            rawInput.KeyPressed -= new InputDeviceBase.DeviceEventHandler(Barcode_KeyPressed);
            // Emptied so the characters of a half-read scan do not prefix the next one.
            CachedKeys = string.Empty;

        }
        private void AddRawInputHandlers()
        {
            // Removing first, which does nothing when not subscribed, keeps a single subscription
            // however often this runs.
            rawInput.KeyPressed -= new InputDeviceBase.DeviceEventHandler(Barcode_KeyPressed);
            rawInput.KeyPressed += new InputDeviceBase.DeviceEventHandler(Barcode_KeyPressed);
        }

        public bool Start(bool addNewDevice)
        {
            // A second Start while running neither reloads devices nor shows the dialog.
            if (IsRunning)
                return true;
            Dictionary<string, InputDeviceBase.DeviceInfo> lastUsedDevices = null;
            // The in-memory copy from this session takes precedence over the registry.
            if (QuickBooksMenuHandlers.SharedProperties.ContainsKey("barcodeDevices"))
            {
                lastUsedDevices = (Dictionary<string, InputDeviceBase.DeviceInfo>)
                    QuickBooksMenuHandlers.SharedProperties["barcodeDevices"];
            }
            else
                lastUsedDevices = RetrieveSavedDeviceInfo();
            //check to see if the scanner hasn't changed or if user hasn't clicked ok
            if (!addNewDevice && lastUsedDevices != null)
            {//add devices from list to active dev
                bool blDevicesFoundInSavedSettings = false;

                // Rebuilt from scratch so saved devices that are no longer connected drop out.
                BarcodeDevices = new Dictionary<string, InputDeviceBase.DeviceInfo>();
                if (rawInput == null)//if there was no previous instance
                {
                    rawInput = InputDeviceBase
                        .CreateInstance(QBOnScreenForm.CurrentInstance);
                    rawInput.EnumerateDevices();
                }
                //check if user removed or reconnected any devices
                foreach (System.Collections.DictionaryEntry DevFound in rawInput.deviceList)
                {
                    foreach (KeyValuePair<String, InputDeviceBase.DeviceInfo> Device in lastUsedDevices)
                    {
                        if (Device.Value.deviceName == ((InputDeviceBase.DeviceInfo)DevFound.Value).deviceName)
                        {
                            BarcodeDevices[DevFound.Key.ToString()] = (InputDeviceBase.DeviceInfo)DevFound.Value;
                            blDevicesFoundInSavedSettings = true;
                        }
                    }
                }
                if (!blDevicesFoundInSavedSettings)
                {
                    // With none of the saved devices present, the user is asked to pick one;
                    // declining leaves the scanner stopped.
                    if (!SearchForNewDevice())
                    {//if user decline to add any new device then return false
                        return false;
                    }
                }
                else
                {
                    AddRawInputHandlers();
                }

                blIsRunning = true;
                return true;
            }
            else
            {
                //First time start event
                blIsRunning = SearchForNewDevice();
                if (blIsRunning)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool Start()
        {
            return Start(false);
        }

        public bool Stop()
        {
            try
            {
                // Cleared before unhooking, so a failure below still leaves the scanner marked
                // stopped while Stop returns false.
                blIsRunning = false;
                if (frmMsgInput != null)
                {
                    frmMsgInput = null;
                }
                RemoveRawInputHandlers();



            }
            catch
            {
                return false;
            }
            return true;
        }

        public USBBarcodeScanner()
        {

        }

        private void Barcode_KeyPressed(object sender, InputDeviceBase.KeyControlEventArgs e)
        {
            // Keys from ordinary keyboards are dropped here, so normal typing never enters the
            // buffer.
            if (!BarcodeDevices.ContainsKey(e.Keyboard.deviceHandle.ToString()))
                return;
            char keyChar = (char)e.Keyboard.key;
            // With no subscriber, the terminator is appended to the buffer like any other key.
            if (keyChar == discriminativeChar && BarcodeScanned != null)
            {
                BarcodeScanned(this, new BarcodeReaderEventArgs(CachedKeys));
                this.LastScannedBarcode = CachedKeys;
                CachedKeys = string.Empty;
            }
            else
            {
                CachedKeys += keyChar;
            }
        }
    }
}
