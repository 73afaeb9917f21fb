// Stand-in for QuickBooks' QBFC8 object model (Interop.QBFC8): message sets, requests and returns the project uses.
// Every member name is the qbXML element it reads or writes; an OR... member is a choice, not an element of its own.
namespace Interop.QBFC8
{
    public interface IMsgSetRqAttributes { void SetAttribute(string name, string value); }

    public interface IMsgSetRequest
    {
        IMsgSetRqAttributes Attributes { get; }
        IMsgSetResponse ToResponseSet();
        IQBBase AppendVersionQueryRq();
        IPreferencesQuery AppendPreferencesQueryRq();
        ICurrencyQuery AppendCurrencyQueryRq();
        ICompanyQuery AppendCompanyQueryRq();
        IHostQuery AppendHostQueryRq();
        IDataExtDefAdd AppendDataExtDefAddRq();
        IDataExtMod AppendDataExtModRq();
        IItemQuery AppendItemQueryRq();
        IListDisplayAdd AppendListDisplayAddRq();
        IBillQuery AppendBillQueryRq();
        IBillMod AppendBillModRq();
        IEstimateQuery AppendEstimateQueryRq();
        IEstimateMod AppendEstimateModRq();
        IInvoiceQuery AppendInvoiceQueryRq();
        IInvoiceMod AppendInvoiceModRq();
        IItemReceiptQuery AppendItemReceiptQueryRq();
        IItemReceiptMod AppendItemReceiptModRq();
        IPurchaseOrderQuery AppendPurchaseOrderQueryRq();
        IPurchaseOrderMod AppendPurchaseOrderModRq();
        ISalesOrderQuery AppendSalesOrderQueryRq();
        ISalesOrderMod AppendSalesOrderModRq();
        ISalesReceiptQuery AppendSalesReceiptQueryRq();
        ISalesReceiptMod AppendSalesReceiptModRq();
    }

    public interface ISubscriptionMsgSetRequest
    {
        IMsgSetRqAttributes Attributes { get; }
        IUIExtensionSubscriptionQuery AppendUIExtensionSubscriptionQueryRq();
        IUIExtensionSubscriptionAdd AppendUIExtensionSubscriptionAddRq();
        IUIEventSubscriptionAdd AppendUIEventSubscriptionAddRq();
        IDataEventSubscriptionAdd AppendDataEventSubscriptionAddRq();
        ISubscriptionDel AppendSubscriptionDelRq();
    }

    public interface IMsgSetResponse { IResponseList ResponseList { get; } }
    public interface ISubscriptionMsgSetResponse { IResponseList ResponseList { get; } }
    public interface IResponseList { int Count { get; } IResponse GetAt(int index); }
    public interface IResponse
    {
        int StatusCode { get; }
        string StatusMessage { get; }
        IQBBase Detail { get; }
    }

    // Company, preferences, host, currency and data extensions
    public interface IPreferencesQuery { }
    public interface ICurrencyQuery { }
    public interface IHostQuery { }
    public interface IHostRet : IQBBase { }
    public interface ICompanyQuery { IQBStringList OwnerIDList { get; } }
    public interface ICompanyRet : IQBBase { IQBRetList<IDataExtRet> DataExtRetList { get; } }
    public interface IDataExtRet { IQBStringType DataExtName { get; } IQBStringType DataExtValue { get; } }
    public interface IORPreferencesRetList : IQBRetList<IPreferencesRet> { }
    public interface IPreferencesRet : IQBBase { IInstalledApplicationList InstalledApplication { get; } }
    public interface IInstalledApplicationList : IQBRetList<IInstalledApplication> { }
    public interface IInstalledApplication { IQBStringType QBProductName { get; } IQBFloatType QBVersion { get; } }
    public interface ICurrencyRetList : IQBRetList<ICurrencyRet> { }
    public interface ICurrencyRet : IQBBase { IQBStringType CurrencyISOCode { get; } }

    public interface IDataExtDefAdd
    {
        IQBGUIDType OwnerID { get; }
        IQBStringType DataExtName { get; }
        IQBENType<ENDataExtType> DataExtType { get; }
        IQBENList<ENAssignToObject> AssignToObjectList { get; }
    }
    public interface IDataExtMod
    {
        IQBGUIDType OwnerID { get; }
        IQBStringType DataExtName { get; }
        IORListTxn ORListTxn { get; }
        IQBStringType DataExtValue { get; }
    }
    public interface IORListTxn { IListDataExt ListDataExt { get; } IQBENType<ENOtherDataExtType> OtherDataExtType { get; } }
    public interface IListDataExt { IQBENType<ENListDataExtType> ListDataExtType { get; } IQBBaseRef ListObjRef { get; } }
    public interface IQBBaseRef { IQBIDType ListID { get; } IQBStringType FullName { get; } }
    public interface IListDisplayAdd { IQBENType<ENListDisplayAddType> ListDisplayAddType { get; } }

    // Items
    public interface IItemQuery { IORListQuery ORListQuery { get; } }
    public interface IORListQuery { IQBStringList ListIDList { get; } }
    public interface IORItemRetList : IQBRetList<IORItemRet> { }
    public interface IORItemRet : IQBBase
    {
        IItemDiscountRet ItemDiscountRet { get; }
        IItemInventoryRet ItemInventoryRet { get; }
        IItemInventoryAssemblyRet ItemInventoryAssemblyRet { get; }
        IItemNonInventoryRet ItemNonInventoryRet { get; }
        IItemOtherChargeRet ItemOtherChargeRet { get; }
        IItemServiceRet ItemServiceRet { get; }
    }
    public interface IItemRet : IQBBase { IQBStringType Name { get; } IQBStringType FullName { get; } }
    public interface IItemDiscountRet : IItemRet { IORDiscountRate ORDiscountRate { get; } }
    public interface IORDiscountRate { IQBPriceType DiscountRate { get; } }
    public interface IItemInventoryRet : IItemRet
    {
        IQBStringType SalesDesc { get; }
        IQBPriceType SalesPrice { get; }
        IQBPriceType PurchaseCost { get; }
        IQBQuanType QuantityOnHand { get; }
    }
    public interface IItemInventoryAssemblyRet : IItemInventoryRet { }
    public interface IItemNonInventoryRet : IItemRet { IORSalesPurchase ORSalesPurchase { get; } }
    public interface IItemOtherChargeRet : IItemNonInventoryRet { }
    public interface IItemServiceRet : IItemNonInventoryRet { }
    public interface IORSalesPurchase
    {
        ENORSalesPurchase ortype { get; }
        ISalesAndPurchase SalesAndPurchase { get; }
        ISalesOrPurchase SalesOrPurchase { get; }
    }
    public interface ISalesAndPurchase { IQBStringType SalesDesc { get; } IQBPriceType SalesPrice { get; } IQBPriceType PurchaseCost { get; } }
    public interface ISalesOrPurchase { IQBStringType Desc { get; } IORPrice ORPrice { get; } }
    public interface IORPrice { IQBPriceType Price { get; } }

    // Transactions: query by TxnID with their lines, then modify them line by line (TxnLineID "-1" adds a line);
    // a line list holds item lines and item group lines, each choice of an OR... list item.
    public interface ITxnQuery { IQBBoolType IncludeLineItems { get; } }
    public interface IORTxnQuery { IQBStringList TxnIDList { get; } }
    public interface ITxnRet : IQBBase { IQBIDType TxnID { get; } IQBStringType EditSequence { get; } IQBStringType RefNumber { get; } }
    public interface ITxnMod { IQBIDType TxnID { get; } IQBStringType EditSequence { get; } }
    public interface ILineRet { IQBIDType TxnLineID { get; } IQBBaseRef ItemRef { get; } IQBQuanType Quantity { get; } IQBAmountType Amount { get; } }
    public interface ILineMod
    {
        IQBIDType TxnLineID { get; }
        IQBBaseRef ItemRef { get; }
        IQBStringType Desc { get; }
        IQBQuanType Quantity { get; }
        IQBAmountType Amount { get; }
    }
    public interface IGroupLineRet { IQBIDType TxnLineID { get; } }
    public interface IGroupLineMod { IQBIDType TxnLineID { get; } }

    public interface IBillQuery : ITxnQuery { IORTxnQuery ORBillQuery { get; } }
    public interface IBillRetList : IQBRetList<IBillRet> { }
    public interface IBillRet : ITxnRet { IQBObjectList<IORItemLineRet> ORItemLineRetList { get; } }
    public interface IBillMod : ITxnMod { IQBObjectList<IORItemLineMod> ORItemLineModList { get; } }
    public interface IORItemLineRet { ILineRet ItemLineRet { get; } IGroupLineRet ItemGroupLineRet { get; } }
    public interface IORItemLineMod { ILineMod ItemLineMod { get; } IGroupLineMod ItemGroupLineMod { get; } }

    public interface IItemReceiptQuery : ITxnQuery { IORTxnQuery ORTxnQuery { get; } }
    public interface IItemReceiptRetList : IQBRetList<IItemReceiptRet> { }
    public interface IItemReceiptRet : ITxnRet { IQBObjectList<IORItemLineRet> ORItemLineRetList { get; } }
    public interface IItemReceiptMod : ITxnMod { IQBObjectList<IORItemLineMod> ORItemLineModList { get; } }

    public interface IEstimateQuery : ITxnQuery { IORTxnQuery ORTxnQuery { get; } }
    public interface IEstimateRetList : IQBRetList<IEstimateRet> { }
    public interface IEstimateRet : ITxnRet { IQBObjectList<IOREstimateLineRet> OREstimateLineRetList { get; } }
    public interface IEstimateMod : ITxnMod { IQBObjectList<IOREstimateLineMod> OREstimateLineModList { get; } }
    public interface IOREstimateLineRet { ILineRet EstimateLineRet { get; } IGroupLineRet EstimateLineGroupRet { get; } }
    public interface IOREstimateLineMod { ILineMod EstimateLineMod { get; } IGroupLineMod EstimateLineGroupMod { get; } }

    public interface IInvoiceQuery : ITxnQuery { IORTxnQuery ORInvoiceQuery { get; } }
    public interface IInvoiceRetList : IQBRetList<IInvoiceRet> { }
    public interface IInvoiceRet : ITxnRet { IQBObjectList<IORInvoiceLineRet> ORInvoiceLineRetList { get; } }
    public interface IInvoiceMod : ITxnMod { IQBObjectList<IORInvoiceLineMod> ORInvoiceLineModList { get; } }
    public interface IORInvoiceLineRet { ILineRet InvoiceLineRet { get; } IGroupLineRet InvoiceLineGroupRet { get; } }
    public interface IORInvoiceLineMod { ILineMod InvoiceLineMod { get; } IGroupLineMod InvoiceLineGroupMod { get; } }

    public interface IPurchaseOrderQuery : ITxnQuery { IORTxnQuery ORTxnQuery { get; } }
    public interface IPurchaseOrderRetList : IQBRetList<IPurchaseOrderRet> { }
    public interface IPurchaseOrderRet : ITxnRet { IQBObjectList<IORPurchaseOrderLineRet> ORPurchaseOrderLineRetList { get; } }
    public interface IPurchaseOrderMod : ITxnMod { IQBObjectList<IORPurchaseOrderLineMod> ORPurchaseOrderLineModList { get; } }
    public interface IORPurchaseOrderLineRet { ILineRet PurchaseOrderLineRet { get; } IGroupLineRet PurchaseOrderLineGroupRet { get; } }
    public interface IORPurchaseOrderLineMod { ILineMod PurchaseOrderLineMod { get; } IGroupLineMod PurchaseOrderLineGroupMod { get; } }

    public interface ISalesOrderQuery : ITxnQuery { IORTxnQuery ORTxnNoAccountQuery { get; } }
    public interface ISalesOrderRetList : IQBRetList<ISalesOrderRet> { }
    public interface ISalesOrderRet : ITxnRet { IQBObjectList<IORSalesOrderLineRet> ORSalesOrderLineRetList { get; } }
    public interface ISalesOrderMod : ITxnMod { IQBObjectList<IORSalesOrderLineMod> ORSalesOrderLineModList { get; } }
    public interface IORSalesOrderLineRet { ILineRet SalesOrderLineRet { get; } IGroupLineRet SalesOrderLineGroupRet { get; } }
    public interface IORSalesOrderLineMod { ILineMod SalesOrderLineMod { get; } IGroupLineMod SalesOrderLineGroupMod { get; } }

    public interface ISalesReceiptQuery : ITxnQuery { IORTxnQuery ORTxnQuery { get; } }
    public interface ISalesReceiptRetList : IQBRetList<ISalesReceiptRet> { }
    public interface ISalesReceiptRet : ITxnRet { IQBObjectList<IORSalesReceiptLineRet> ORSalesReceiptLineRetList { get; } }
    public interface ISalesReceiptMod : ITxnMod { IQBObjectList<IORSalesReceiptLineMod> ORSalesReceiptLineModList { get; } }
    public interface IORSalesReceiptLineRet { ILineRet SalesReceiptLineRet { get; } IGroupLineRet SalesReceiptLineGroupRet { get; } }
    public interface IORSalesReceiptLineMod { ILineMod SalesReceiptLineMod { get; } IGroupLineMod SalesReceiptLineGroupMod { get; } }

    // Subscriptions: menu items (UI extension), company file open/close (UI events) and list changes (data events)
    public interface IUIExtensionSubscriptionQuery { IQBGUIDType SubscriberID { get; } }
    public interface ISubscriptionDel { IQBGUIDType SubscriberID { get; } IQBENType<ENSubscriptionType> SubscriptionType { get; } }
    public interface ISubscriptionAdd { IQBGUIDType SubscriberID { get; } ICOMCallbackInfo COMCallbackInfo { get; } }
    public interface ICOMCallbackInfo { IQBStringType AppName { get; } IORProgCLSID ORProgCLSID { get; } }
    public interface IORProgCLSID { IQBStringType ProgID { get; } IQBGUIDType CLSID { get; } }

    public interface IUIExtensionSubscriptionAdd : ISubscriptionAdd { IMenuExtensionSubscription MenuExtensionSubscription { get; } }
    public interface IMenuExtensionSubscription { IQBENType<ENAddToMenu> AddToMenu { get; } IORMenuSubmenu ORMenuSubmenu { get; } }
    public interface IORMenuSubmenu { IMenuItem MenuItem { get; } ISubmenu Submenu { get; } }
    public interface IMenuItem { IQBStringType MenuText { get; } IQBStringType EventTag { get; } IDisplayCondition DisplayCondition { get; } }
    public interface ISubmenu { IDisplayCondition DisplayCondition { get; } IQBObjectList<IMenuItem> MenuItemList { get; } }
    public interface IDisplayCondition
    {
        IQBENList<ENVisibleIf> VisibleIfList { get; }
        IQBENList<ENVisibleIfNot> VisibleIfNotList { get; }
        IQBENList<ENEnabledIf> EnabledIfList { get; }
        IQBENList<ENEnabledIfNot> EnabledIfNotList { get; }
    }

    public interface IUIEventSubscriptionAdd : ISubscriptionAdd
    {
        IQBENType<ENDeliveryPolicy> DeliveryPolicy { get; }
        ICompanyFileEventSubscription CompanyFileEventSubscription { get; }
    }
    public interface ICompanyFileEventSubscription { IQBENList<ENCompanyFileEventOperation> CompanyFileEventOperationList { get; } }

    public interface IDataEventSubscriptionAdd : ISubscriptionAdd
    {
        IQBENType<ENDeliveryPolicy> DeliveryPolicy { get; }
        IQBENType<ENTrackLostEvents> TrackLostEvents { get; }
        IQBBoolType DeliverOwnEvents { get; }
        IQBObjectList<IListEventSubscription> ListEventSubscriptionList { get; }
    }
    public interface IListEventSubscription
    {
        IQBENList<ENListEventType> ListEventTypeList { get; }
        IQBENList<ENListEventOperation> ListEventOperationList { get; }
    }
}
