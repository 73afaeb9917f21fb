using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Session_Framework;
using Interop.QBFC8;

namespace LandeTo.Library
{
    /// <summary>
    /// Class for generic useble helper functions.
    /// </summary>
    public class Utility
    {
        private const string QBFileMidiExtensionIDName = "LordaVexID";
        private static IHostRet hostInfo = null;

        /// <summary>
        /// Rounds down decimals of quantity to 5 places.
        /// </summary>
        /// <param name="amount">Quantity to round</param>
        /// <returns>Rounded quantity.</returns>
        public static double FormatQuickBooksQuantity(double amount)
        {
            // Math.Round rounds to the nearest value (banker's rounding at midpoints), so 1.234565
            // gives 1.23456 and 1.234575 gives 1.23458; it does not always round down.
            return Math.Round(amount, 5);
        }
        public static double FormatQuickBooksAmount(double amount)
        {
            // Amounts are rounded to 3 places, e.g. 12.3456 becomes 12.346.
            return Math.Round(amount, 3);
        }

        /// <summary>
        /// Returns a safe value from a QB wrapper object for the value of an amount property.
        /// </summary>
        /// <param name="quantity">Quantity</param>
        /// <returns>QuatityValue</returns>
        public static double GetSafeQBAmount(IQBAmountType quantity)
        {
            if (IsEmptyQBProperty(quantity))
                return 0.0;
            return quantity.GetValue();
            
        }

        /// <summary>
        /// Returns a safe value from a QB wrapper object for the value of a quatity property.
        /// </summary>
        /// <param name="quantity">Quantity</param>
        /// <returns>QuatityValue</returns>
        public static double GetSafeQBQuantity(IQBQuanType quantity)
        {
            if (IsEmptyQBProperty(quantity))
                return 0.0;
            return quantity.GetValue();
        }

        /// <summary>
        /// Returns a safe value from a QB wrapper object for the value of a price property.
        /// </summary>
        /// <param name="price">Price</param>
        /// <returns>PriceValue</returns>
        public static string GetSafeQBPrice(IQBPriceType price)
        {
            if (IsEmptyQBProperty(price))
                return string.Empty;
            return price.GetValue().ToString();
        }

        /// <summary>
        /// Returns a safe value from a QB wrapper object for the value of a String property.
        /// </summary>
        /// <param name="str">String</param>
        /// <returns>StringValue</returns>
        public static string GetSafeQBString(IQBStringType str)
        {
            if (IsEmptyQBProperty(str))
                return string.Empty;
            return str.GetValue();
        }

        public static bool IsEmptyQBProperty(IBasicPropertyType obj)
        {
            // A property counts as empty when it is null, was never set or holds an empty value,
            // so the GetSafe helpers return 0 or an empty string in place of failing on GetValue.
            if (obj == null || !obj.IsSet() || obj.IsEmpty())
                return true;
            return false;
        }

        /// <summary>
        /// Returns the company file Midi ID form the QB file.
        /// </summary>
        public static string GetQBMidiID()
        {
            string midiID = string.Empty;

            SessionManager sessionManager = SessionManager.getInstance();
            IMsgSetRequest requestMsgSet = sessionManager.getMsgSetRequest();
            ICompanyQuery companyQuery = requestMsgSet.AppendCompanyQueryRq();
            // Owner ID "0" asks the company query to return public data extensions, the same owner
            // SetQBMidiID uses.
            companyQuery.OwnerIDList.Add("0");
            sessionManager.doRequests(ref requestMsgSet);

            ICompanyRet companyStuff = (ICompanyRet)sessionManager.getResponse(0);
            // A company file without data extensions has no list, and so no ID.
            for (int j = 0; companyStuff.DataExtRetList != null && j < companyStuff.DataExtRetList.Count; j++)
            {
                if (companyStuff.DataExtRetList.GetAt(j).DataExtName.GetValue() == QBFileMidiExtensionIDName)
                {
                    midiID = companyStuff.DataExtRetList.GetAt(j).DataExtValue.GetValue();
                    break;
                }
            }

            sessionManager.endSession();
            sessionManager.closeConnection();

            return midiID;
        }

        /// <summary>
        /// Sets the company file Midi ID in the QB file: defines the extension on the company and
        /// stores the ID as its value. When the extension is already defined (a second call), its
        /// definition is refused and the value is still stored.
        /// </summary>
        public static void SetQBMidiID(string midiID)
        {
            SessionManager sm = SessionManager.getInstance();
            IMsgSetRequest request = sm.getMsgSetRequest();
            request.Attributes.SetAttribute("onError", "continueOnError");
            IDataExtDefAdd midiIDExtensionDef = request.AppendDataExtDefAddRq();
            midiIDExtensionDef.DataExtName.SetValue(QBFileMidiExtensionIDName);
            midiIDExtensionDef.OwnerID.SetValue("0");
            midiIDExtensionDef.DataExtType.SetValue(ENDataExtType.detSTR255TYPE);
            midiIDExtensionDef.AssignToObjectList.Add(ENAssignToObject.atoCompany);
            IDataExtMod midiIDExtensionValue = request.AppendDataExtModRq();
            midiIDExtensionValue.DataExtName.SetValue(QBFileMidiExtensionIDName);
            midiIDExtensionValue.OwnerID.SetValue("0");
            midiIDExtensionValue.ORListTxn.OtherDataExtType.SetValue(ENOtherDataExtType.odetCompany);
            midiIDExtensionValue.DataExtValue.SetValue(midiID);

            sm.doRequests(ref request);
            sm.endSession();
            sm.closeConnection();
        }

        /// <summary>
        /// Get's the QuickBook version info.
        /// </summary>
        /// <returns>The host.</returns>
        public static IHostRet GetQuickBookVersion()
        {
            // The host info is cached in a static field after the first query, so later calls open
            // no session.
            if (hostInfo == null)
            {
                SessionManager sessionManager = SessionManager.getInstance();
                IMsgSetRequest requestMsgSet = sessionManager.getMsgSetRequest();
                IHostQuery hostQuery = requestMsgSet.AppendHostQueryRq();
                sessionManager.doRequests(ref requestMsgSet);

                hostInfo = (IHostRet)sessionManager.getResponse(0);

                sessionManager.endSession();
                sessionManager.closeConnection();
            }
            return hostInfo;
        }

        public static bool IsEmptyString(object obj)
        {
            // Null, DBNull and any value whose ToString() is empty all count as empty.
            if (obj == null || DBNull.Value.Equals(obj) || obj.ToString() == string.Empty)
                return true;
            return false;
        }

        public static string EmptyStringIfNull(object obj)
        {
            if (IsEmptyString(obj))
                return string.Empty;
            else
                return obj.ToString();
        }

        public static byte[] SerializeObject(object obj)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream memStream = new MemoryStream();
            formatter.Serialize(memStream, obj);
            formatter = null;
            // GetBuffer returns the whole internal buffer, which can be longer than the serialized
            // data and end in unused zero bytes.
            return memStream.GetBuffer();
        }
        public static object DeserializeByteArray(byte[] buffer)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream memStream = new MemoryStream(buffer);
            return formatter.Deserialize(memStream);
        }
    }
}
