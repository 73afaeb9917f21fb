using System;
using System.Windows.Forms;

namespace LandeTo.BarcodeReader.USBBarcode
{
    /// <summary>
    /// Asks the user to scan a barcode and picks the keyboard device that typed it, ending with
    /// Return, as the scanner to use. rawInput stays in use after the dialog closes.
    /// </summary>
    public class BarcodeDeviceSearch : Form
    {
        public InputDeviceBase rawInput;
        private string keys = string.Empty;
        private InputDeviceBase.DeviceInfo selectedDevice;

        public BarcodeDeviceSearch()
        {
            Text = "Midi Barcode Scanner";
            Controls.Add(new Label { Text = "Scan a barcode with the scanner to use.", Dock = DockStyle.Fill });
            Size = new System.Drawing.Size(320, 120);
            StartPosition = FormStartPosition.CenterScreen;
        }

        public InputDeviceBase.DeviceInfo SelectedDevice
        {
            get { return selectedDevice; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            rawInput = InputDeviceBase.CreateInstance(this);
            rawInput.EnumerateDevices();
            rawInput.KeyPressed += rawInput_KeyPressed;
        }

        private void rawInput_KeyPressed(object sender, InputDeviceBase.KeyControlEventArgs e)
        {
            if ((char)e.Keyboard.key != (char)Keys.Return)
            {
                keys += (char)e.Keyboard.key;
                return;
            }
            if (keys.Length == 0)
                return;
            rawInput.KeyPressed -= rawInput_KeyPressed;
            selectedDevice = e.Keyboard;
            BeginInvoke(new MethodInvoker(delegate { DialogResult = DialogResult.OK; }));
        }
    }
}
