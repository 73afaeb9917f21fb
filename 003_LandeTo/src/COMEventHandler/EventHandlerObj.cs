using System.Runtime.InteropServices;

namespace COMEventHandler
{
    /// <summary>
    /// The class QuickBooks calls with each event it was subscribed to (by this CLSID, see
    /// Defaults.CLASS_ID). It is called on a thread of its own; the forms it reaches marshal to
    /// their UI thread themselves.
    /// </summary>
    [ComVisible(true)]
    [Guid("9751E4A2-E96A-4BDD-B786-FA5D7E3D6A72")]
    [ProgId("LandeTo.EventHandlerObj")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EventHandlerObj : QBSDKEVENTLib.IQBEventCallback
    {
        public void inform(string eventXML)
        {
            InformManager.inform(eventXML);
        }
    }
}
