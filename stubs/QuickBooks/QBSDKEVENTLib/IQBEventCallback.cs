// Stand-in for QuickBooks' event type library (QBSDKEVENTLib).
// QuickBooks calls inform with the event's qbXML on the class an add-in subscribed with; here the
// QuickBooks stand-in (Interop.QBXMLRP2) makes that call itself, since Mono has no COM.
namespace QBSDKEVENTLib
{
    public interface IQBEventCallback
    {
        void inform(string eventXML);
    }
}
