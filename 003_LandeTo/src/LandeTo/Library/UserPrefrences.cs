/*
 * Holds the per-user settings (window corner, barcode device list, barcode field name, grouping
 * flag) as one process-wide object. It saves that object to a registry value named Settings and
 * reads it back. The static constructor builds defaults, then tries to replace them with the
 * stored copy. PreserveSettings writes an instance back to the registry. LoadPreservedSettings
 * reassigns CurrentInstance, so any reference taken before a load keeps pointing at the old
 * object.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Win32;

namespace LandeTo.Library
{
    /// <summary>
    /// The object's fields are what get written to and read back from the registry, so the type has
    /// to be serializable.
    /// </summary>
    [Serializable()]
    public class UserPrefrences
    {
        public WindowLocations WindowLocation
        {
            get { return enmWindowLocation; }
            set { enmWindowLocation = value; }
        }

        /// <summary>
        /// Defaults are created first (BottomCenter, field name "barcode", empty device list). A
        /// stored copy replaces them only if one exists and can be read back.
        /// </summary>
        static UserPrefrences()
        {
            CurrentInstance = new UserPrefrences();
            try
            {
                CurrentInstance.LoadPreservedSettings();
            }
            catch (Exception)
            {
                // Stored settings that are corrupt or from another version leave the defaults.
            }
        }

        WindowLocations enmWindowLocation = WindowLocations.BottomCenter;

        UserPrefrences()
        {
            this.BarcodeDevices = new ArrayList();
            this.BarcodeCustomFieldName = "barcode";
        }
        private const string RegistryKeyName = "Settings";

        [NonSerialized()]
        static UserPrefrences currentInstance;

        public static UserPrefrences CurrentInstance
        {
            get { return currentInstance; }
            set
            {
                currentInstance = value;
            }
        }

        /// <summary>
        /// Leaves this object unchanged and swaps CurrentInstance for the stored copy. It returns
        /// quietly when the per-user key or the Settings value is missing, which keeps the
        /// defaults. A value that is not a byte array, or does not read back as this type, throws;
        /// the static constructor absorbs that.
        /// </summary>
        public void LoadPreservedSettings()
        {
            RegistryKey rKey = Application.UserAppDataRegistry;
            if (rKey == null)
                return;
            object settingsObj = rKey.GetValue(RegistryKeyName);
            if (settingsObj == null)
                return;
            CurrentInstance = (UserPrefrences)Utility.DeserializeByteArray((byte[])settingsObj);
        }

        /// <summary>
        /// Writes this instance, which need not be CurrentInstance, over the stored value. Flush
        /// pushes the change to the registry at once.
        /// </summary>
        public void PreserveSettings()
        {
            RegistryKey rKey = Application.UserAppDataRegistry;
            rKey.SetValue(RegistryKeyName, Utility.SerializeObject(this));
            rKey.Flush();
        }
        bool blGroupSimilarItems;
        public ArrayList BarcodeDevices
        {
            get { return arrBarcodeDevices; }
            set { arrBarcodeDevices = value; }
        }

        public string BarcodeCustomFieldName
        {
            get { return strBarcodeCustomFieldName; }
            set { strBarcodeCustomFieldName = value; }
        }

        public bool GroupSimilarItems
        {
            get { return blGroupSimilarItems; }
            set { blGroupSimilarItems = value; }
        }

        string strBarcodeCustomFieldName;
        ArrayList arrBarcodeDevices;
    }
}
