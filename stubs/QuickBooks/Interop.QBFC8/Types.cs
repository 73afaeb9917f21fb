// Stand-in for QuickBooks' QBFC8 object model (Interop.QBFC8): the value, list and enum types the project uses.
// Each enum value stands for the qbXML text after its lower-case prefix (letItemInventory is "ItemInventory").
namespace Interop.QBFC8
{
    public interface IQBBase { }
    public interface IBasicPropertyType { bool IsSet(); bool IsEmpty(); }
    public interface IQBStringType : IBasicPropertyType { string GetValue(); void SetValue(string val); }
    public interface IQBIDType : IBasicPropertyType { string GetValue(); void SetValue(string val); }
    /// <summary>
    /// This has only a setter here. QBFC's GUID type can also be read with GetValue.
    /// </summary>
    public interface IQBGUIDType : IBasicPropertyType { void SetValue(string val); }
    public interface IQBAmountType : IBasicPropertyType { double GetValue(); void SetValue(double val); }
    public interface IQBQuanType : IBasicPropertyType { double GetValue(); void SetValue(double val); }
    public interface IQBPriceType : IBasicPropertyType { double GetValue(); }
    public interface IQBFloatType : IBasicPropertyType { double GetValue(); }
    public interface IQBBoolType : IBasicPropertyType { void SetValue(bool val); }
    public interface IQBENType<T> : IBasicPropertyType { void SetValue(T val); }

    public interface IQBStringList { void Add(string val); }
    public interface IQBENList<T> { void Add(T val); }
    public interface IQBObjectList<T> { int Count { get; } T GetAt(int index); T Append(); }
    public interface IQBRetList<T> : IQBBase { int Count { get; } T GetAt(int index); }

    public enum ENConnectionType { ctLocalQBD = 1 }
    public enum ENOpenMode { omDontCare = 2 }
    public enum ENEdition { edUS }
    public enum ENAddToMenu { amFile }
    public enum ENDeliveryPolicy { dpDeliverOnlyIfRunning = 1 }
    public enum ENTrackLostEvents { tleNone }
    public enum ENSubscriptionType { stData, stUI, stUIExtension }
    public enum ENCompanyFileEventOperation { cfeoClose, cfeoOpen }
    public enum ENListEventOperation { leoAdd }
    /// <summary>
    /// This enum is empty here, so no display condition value can be named. QBFC's enum has values.
    /// </summary>
    public enum ENVisibleIf { }
    public enum ENVisibleIfNot { }
    public enum ENEnabledIf { }
    public enum ENEnabledIfNot { }
    public enum ENTxnEventType { }
    public enum ENTxnEventOperation { }
    public enum ENORSalesPurchase { orspSalesAndPurchase, orspSalesOrPurchase }
    public enum ENAssignToObject { atoCompany }
    public enum ENDataExtType { detSTR255TYPE }
    public enum ENOtherDataExtType { odetCompany }
    public enum ENListDataExtType { ldetItem }
    public enum ENListDisplayAddType { ldatItemDiscount }

    // The project names each item list event type twice; the second names are the same values.
    public enum ENListEventType
    {
        letItemDiscount, letItemGroup, letItemInventory, letItemInventoryAssembly, letItemNonInventory,
        letItemOtherCharge, letItemPayment, letItemService, letItemSubtotal, letPaymentMethod, letPayrollItemWage,
        letDiscountItem = letItemDiscount, letGroupItem = letItemGroup, letInventoryItem = letItemInventory,
        letInventoryAssemblyItem = letItemInventoryAssembly, letNonInventoryItem = letItemNonInventory,
        letOtherChargeItem = letItemOtherCharge, letPaymentItem = letItemPayment, letServiceItem = letItemService,
        letSubtotalItem = letItemSubtotal
    }
}
