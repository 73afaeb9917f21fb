/*
 * Keeps item records in a SQL Server Item table in step with QuickBooks items, which it reads and
 * writes through the QBFC8 SDK. Each database method opens its own connection from the configured
 * connection string, runs one statement and closes that connection in a finally block. The item
 * queries and the barcode update limit rows to the current company using the CompanyFileMidiID
 * value on the global event handler singleton, so that value must be set before they are called.
 * Each QuickBooks method builds a single request on the shared session manager, sends it, and ends
 * the session and closes the connection even when the request throws. Two static converters map
 * between the item type text stored in the Type column and QuickBooks list event types;
 * LoadItemFromQB uses the event type to decide which returned record and which fields to read.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using LandeTo.Library;

namespace LandeTo.MidiDAL
{
    /// <summary>
    /// Data access for items, split between the local Item and CompanyFile tables and the
    /// QuickBooks item list.
    /// </summary>
    class ItemDAL
    {
        /// <summary>
        /// MIDI DB Connection Object
        /// </summary>
        private SqlConnection CreateConnection()
        {
            // A new connection is returned on every call, and the calling method is responsible
            // for opening and closing it.
            return new SqlConnection(Appconfig.DatabaseConnectionString);
        }

        /// <summary>
        /// Builds the company filter spliced into WHERE clauses, for example " CompanyID = 7 " when
        /// CompanyFileMidiID is 7; the ID is written into the SQL text itself instead of being
        /// passed as a parameter.
        /// </summary>
        private string GetCompanyIDCriteria()
        {
            return string.Format(" {0} = {1} ", "CompanyID",
                ZenteTro.GlobalQBEventHandler.SingletonInstance.CompanyFileMidiID);
        }

        /// <summary>
        /// Looks up the CompanyID whose FileName matches the company file's bare name, for example
        /// "C:\Data\Shop.qbw" is looked up as "Shop"; returns an empty string when no row matches.
        /// </summary>
        public string LoadCompanyFileMIDIID(string companyFileName)
        {
            string theCompanyFileMIDIID = string.Empty;
            SqlCommand _Command = new SqlCommand("SELECT CompanyID FROM CompanyFile WHERE FileName = @FileName", CreateConnection());
            // Path.GetFileNameWithoutExtension returns null for null input, so the coalesce turns
            // that case into a lookup for an empty file name.
            _Command.Parameters.AddWithValue("@FileName", Path.GetFileNameWithoutExtension(companyFileName) ?? string.Empty);
            try
            {
                _Command.Connection.Open();
                // ExecuteScalar gives the first column of the first row, or null when the query
                // returns no rows.
                object _CompanyFileID = _Command.ExecuteScalar();
                if (_CompanyFileID != null)
                    theCompanyFileMIDIID = _CompanyFileID.ToString();
            }
            finally
            {
                // If Open itself threw, the connection is still closed, so the state check avoids
                // a second close.
                if (_Command.Connection.State == ConnectionState.Open)
                    _Command.Connection.Close();
            }
            return theCompanyFileMIDIID;
        }


        /// <summary>
        /// Updates the Midi Item's Barcode
        /// </summary>
        /// <param name="listID"></param>
        /// <param name="barcode"></param>
        public bool UpdateItemBarcode(string listID, string barcode)
        {
            // Updates rows matched by the table's own ItemList key, not by the QuickBooks ListID,
            // and only inside the current company.
            SqlCommand _Command = new SqlCommand(string.Format("update Item set Barcode = @Barcode where ItemList= @ItemList and {0}",GetCompanyIDCriteria()), CreateConnection());
            _Command.Parameters.AddWithValue("@Barcode", barcode ?? string.Empty);
            _Command.Parameters.AddWithValue("@ItemList", listID ?? string.Empty);
            bool result = false;
            try
            {
                _Command.Connection.Open();
                // ExecuteNonQuery returns the number of affected rows, so the result is true even
                // when no row matched (0 >= 0); database errors surface as exceptions.
                result = _Command.ExecuteNonQuery() >= 0;
            }
            finally
            {
                if (_Command.Connection.State == ConnectionState.Open)
                    _Command.Connection.Close();
            }
            return result;
        }

        /// <summary>
        /// QuickBooks reports non-inventory, service and other-charge prices in one of two shapes,
        /// and this copies whichever shape is present onto the item; any other ortype value leaves
        /// the item unchanged.
        /// </summary>
        private void FillOrTypeItemPrice(Interop.QBFC8.IORSalesPurchase priceType, ref MidiItemEntity item)
        {
            switch (priceType.ortype)
            {
                case Interop.QBFC8.ENORSalesPurchase.orspSalesAndPurchase:
                   // The SalesAndPurchase shape carries a separate sales price and purchase cost.
                   item.SalesPrice = Utility.GetSafeQBPrice(priceType.SalesAndPurchase.SalesPrice);
                   item.SalesDescription = Utility.GetSafeQBString(priceType.SalesAndPurchase.SalesDesc);
                   item.PurchasePrice = Utility.GetSafeQBPrice(priceType.SalesAndPurchase.PurchaseCost);
                   break;
                case Interop.QBFC8.ENORSalesPurchase.orspSalesOrPurchase:
                   // The SalesOrPurchase shape has a single price, so it fills both the sales and
                   // the purchase price.
                   item.SalesPrice = Utility.GetSafeQBPrice(priceType.SalesOrPurchase.ORPrice.Price);
                   item.PurchasePrice = Utility.GetSafeQBPrice(priceType.SalesOrPurchase.ORPrice.Price);
                   item.SalesDescription = Utility.GetSafeQBString(priceType.SalesOrPurchase.Desc);
                   break;
            }
        }
        /// <summary>
        /// Loads Item Details from QB
        /// </summary>
        /// <param name="itemList"></param>
        /// <param name="listType"></param>
        public MidiItemEntity LoadItemFromQB(string itemList,Interop.QBFC8.ENListEventType listType)
        {
            // The session manager is a shared instance, and the finally block below ends its
            // session on every path, including when the query throws.
            Session_Framework.SessionManager _SessionManager = Session_Framework.SessionManager.getInstance();
            MidiItemEntity item;
            item = new MidiItemEntity();
            // The ListID is set before the query, so every item returned by this method keeps the
            // ID it was asked for.
            item.QBItemList = itemList;
            try
            {
                Interop.QBFC8.IMsgSetRequest _Msgset;
                _Msgset = _SessionManager.getMsgSetRequest();
                var _QueryRs = _Msgset.AppendItemQueryRq();
                // The query asks for exactly one item, identified by its ListID.
                _QueryRs.ORListQuery.ListIDList.Add(itemList);
                _SessionManager.doRequests(ref _Msgset);
                // Only the first response is read, and below only the first item in that response,
                // through GetAt(0).
                Interop.QBFC8.IORItemRetList _ITemRetList = (Interop.QBFC8.IORItemRetList)_SessionManager.getResponse(0);
                // The caller's event type chooses which typed record on the result is read, so it
                // has to match the item's real type in QuickBooks.
                switch (listType)
                {
                    case Interop.QBFC8.ENListEventType.letItemDiscount:
                        {
                            item.Fullname = Utility.GetSafeQBString(_ITemRetList.GetAt(0).ItemDiscountRet.FullName);
                            // A discount item has a rate but no separate prices, so the rate is
                            // stored as both the sales and the purchase price, and no sales
                            // description is set.
                            item.SalesPrice = Utility.GetSafeQBPrice(_ITemRetList.GetAt(0).ItemDiscountRet.ORDiscountRate.DiscountRate);
                            item.PurchasePrice = Utility.GetSafeQBPrice(_ITemRetList.GetAt(0).ItemDiscountRet.ORDiscountRate.DiscountRate);
                            item.Name = Utility.GetSafeQBString(_ITemRetList.GetAt(0).ItemDiscountRet.Name);
                            break;
                        }
                    case Interop.QBFC8.ENListEventType.letItemInventory:
                        {
                            item.Fullname = Utility.GetSafeQBString(_ITemRetList.GetAt(0).ItemInventoryRet.FullName);
                            item.SalesDescription = Utility.GetSafeQBString(_ITemRetList.GetAt(0).ItemInventoryRet.SalesDesc);
                            item.Name = Utility.GetSafeQBString(_ITemRetList.GetAt(0).ItemInventoryRet.Name);
                            item.SalesPrice = Utility.GetSafeQBPrice(_ITemRetList.GetAt(0).ItemInventoryRet.SalesPrice);
                            item.PurchasePrice = Utility.GetSafeQBPrice(_ITemRetList.GetAt(0).ItemInventoryRet.PurchaseCost);
                            // Inventory items are the only ones that get an on-hand quantity.
                            item.AvailableQuantity = Utility.GetSafeQBQuantity(_ITemRetList.GetAt(0).ItemInventoryRet.QuantityOnHand);
                            break;
                        }
                    case Interop.QBFC8.ENListEventType.letItemInventoryAssembly:
                        {
                            item.Fullname = Utility.GetSafeQBString(_ITemRetList.GetAt(0).ItemInventoryAssemblyRet.FullName);
                            item.SalesDescription = Utility.GetSafeQBString(_ITemRetList.GetAt(0).ItemInventoryAssemblyRet.SalesDesc);
                            item.Name = Utility.GetSafeQBString(_ITemRetList.GetAt(0).ItemInventoryAssemblyRet.Name);
                            item.SalesPrice = Utility.GetSafeQBPrice(_ITemRetList.GetAt(0).ItemInventoryAssemblyRet.SalesPrice);
                            item.PurchasePrice = Utility.GetSafeQBPrice(_ITemRetList.GetAt(0).ItemInventoryAssemblyRet.PurchaseCost);
                            break;
                        }
                    case Interop.QBFC8.ENListEventType.letItemNonInventory:
                        {
                            item.Fullname = Utility.GetSafeQBString(_ITemRetList.GetAt(0).ItemNonInventoryRet.FullName);
                            item.Name = Utility.GetSafeQBString(_ITemRetList.GetAt(0).ItemNonInventoryRet.Name);
                            FillOrTypeItemPrice(_ITemRetList.GetAt(0).ItemNonInventoryRet.ORSalesPurchase,ref item);
                            break;
                        }
                    case Interop.QBFC8.ENListEventType.letItemOtherCharge:
                        {
                            item.Fullname = Utility.GetSafeQBString(_ITemRetList.GetAt(0).ItemOtherChargeRet.FullName);
                            item.Name = Utility.GetSafeQBString(_ITemRetList.GetAt(0).ItemOtherChargeRet.Name);
                            FillOrTypeItemPrice(_ITemRetList.GetAt(0).ItemOtherChargeRet.ORSalesPurchase, ref item);
                            break;
                        }
                    case Interop.QBFC8.ENListEventType.letItemService:
                        {
                            item.Fullname = Utility.GetSafeQBString(_ITemRetList.GetAt(0).ItemServiceRet.FullName);
                            item.Name = Utility.GetSafeQBString(_ITemRetList.GetAt(0).ItemServiceRet.Name);
                            FillOrTypeItemPrice(_ITemRetList.GetAt(0).ItemServiceRet.ORSalesPurchase, ref item);
                            break;
                        }
                    default:
                        // Subtotal, payment, group and any other types are not loaded; the caller
                        // receives null for them.
                        item = null;
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Ending the session comes before closing the connection.
                _SessionManager.endSession();
                _SessionManager.closeConnection();

            }
            return item;
        }

        /// <summary>
        /// Matching is exact and case-sensitive; any other text, including null or "service", falls
        /// back to Inventory.
        /// </summary>
        public static Interop.QBFC8.ENListEventType GetMidiStringEquivalentListEvent(string type)
        {
            switch(type)
            {
                case "Inventory":return Interop.QBFC8.ENListEventType.letItemInventory;
                case "Inventory Assembly":return Interop.QBFC8.ENListEventType.letItemInventoryAssembly;
                case "Other charge": return Interop.QBFC8.ENListEventType.letItemOtherCharge;
                case "Service":return Interop.QBFC8.ENListEventType.letItemService;
                case "Non inventory":return Interop.QBFC8.ENListEventType.letItemNonInventory;
                case "Subtotal":return Interop.QBFC8.ENListEventType.letItemSubtotal;
                case "Discount":return Interop.QBFC8.ENListEventType.letItemDiscount;
                case "Payment":return Interop.QBFC8.ENListEventType.letItemPayment;
                case "Group":return Interop.QBFC8.ENListEventType.letItemGroup;
                default:
                    return Interop.QBFC8.ENListEventType.letItemInventory;
            }                    
        }

        /// <summary>
        /// Reverses GetMidiStringEquivalentListEvent, so "Service" maps to letItemService and back
        /// to "Service"; event types that are not item types give an empty string.
        /// </summary>
        public static string GetListEventMidiEquivalentString(Interop.QBFC8.ENListEventType type)
        {
            switch (type)
            {
                case Interop.QBFC8.ENListEventType.letItemInventory: return "Inventory";
                case Interop.QBFC8.ENListEventType.letItemInventoryAssembly: return "Inventory Assembly";
                case Interop.QBFC8.ENListEventType.letItemOtherCharge: return "Other charge";
                case Interop.QBFC8.ENListEventType.letItemService: return "Service";
                case Interop.QBFC8.ENListEventType.letItemNonInventory: return "Non inventory";
                case Interop.QBFC8.ENListEventType.letItemSubtotal: return "Subtotal";
                case Interop.QBFC8.ENListEventType.letItemDiscount: return "Discount";
                case Interop.QBFC8.ENListEventType.letItemPayment: return "Payment";
                case Interop.QBFC8.ENListEventType.letItemGroup: return "Group";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Inserts the given Item into Midi DB
        /// </summary>
        /// <param name="item"></param>
        /// <param name="Type"></param>
        public void InsertItemIntoMidi(MidiItemEntity item,string Type)
        {
            // Inserts one row for the current company with IsActive fixed at '1' and
            // SalesDescription, AmountsIncTax and SalesTaxCode stored as empty strings;
            // PurchasePrice and AvailableQuantity are not written.
            SqlCommand _Command=null;
            try
            {
                // When the item has no barcode, the column receives SQL NULL, and that is the
                // condition GetAllNoBarcodeItems uses to find items still missing one.
                _Command = new SqlCommand("Insert into Item(QBListID,IsActive,Name,FullName,SalesDescription,SalesPrice,AmountsIncTax,DateCreated,DateModified,Type,Barcode,SalesTaxCode,CompanyID)values("
                                                                          + "@QBListID"
                                                                          + ",'" + "1"
                                                                          + "',@Name"
                                                                          + ",@FullName"
                                                                          + ",'" + ""
                                                                          + "',@SalesPrice"
                                                                          + ",'" + ""
                                                                          + "',@DateCreated"
                                                                          + ",@DateModified"
                                                                          + ",@Type," + (string.IsNullOrEmpty(item.Barcode) ? "NULL" : "@Barcode")
                                                                          + ",'" + "', "
                                                                          + ZenteTro.GlobalQBEventHandler.SingletonInstance.CompanyFileMidiID
                                                                          + ")"
                    , CreateConnection());
                // QBItemList, Name, Fullname and SalesPrice must not be null, because Trim is
                // called on each; single quotes are removed from the text fields, so O'Brien is
                // stored as OBrien.
                _Command.Parameters.AddWithValue("@QBListID", item.QBItemList.Trim().Replace("'", ""));
                _Command.Parameters.AddWithValue("@Name", item.Name.Trim().Replace("'", ""));
                _Command.Parameters.AddWithValue("@FullName", item.Fullname.Trim().Replace("'", ""));
                _Command.Parameters.AddWithValue("@SalesPrice", item.SalesPrice.Trim());
                // The dates are stored as month-day-year text with two-digit month and day, taken
                // from the local clock.
                _Command.Parameters.AddWithValue("@DateCreated", System.DateTime.Now.ToString("MM-dd-yyyy"));
                _Command.Parameters.AddWithValue("@DateModified", System.DateTime.Now.ToString("MM-dd-yyyy"));
                _Command.Parameters.AddWithValue("@Type", Type ?? string.Empty);
                // This parameter is added only when the command text refers to @Barcode, and it
                // must use the same condition as the text above.
                if (!string.IsNullOrEmpty(item.Barcode))
                    _Command.Parameters.AddWithValue("@Barcode", item.Barcode);
                _Command.Connection.Open();
                _Command.ExecuteNonQuery();

            }
            catch
            {
                throw;
            }
            finally
            {
                // The connection is closed without checking its state first.
                _Command.Connection.Close();
            }
        }

       /// <summary>
       /// Writes the barcode into the QuickBooks custom field named in the user preferences,
       /// attached to the item with this ListID.
       /// </summary>
       public bool UpdateQBItemsBarcode(string itemList, string strBarcode)
       {
           bool result = false;
           Session_Framework.SessionManager _sessionManager = Session_Framework.SessionManager.getInstance();
           try
           {
               Interop.QBFC8.IMsgSetRequest _Msgset;
               _Msgset = _sessionManager.getMsgSetRequest();
               // A data extension modify request sets the value of an existing custom field on a
               // list object.
               var _DataExtModRq = _Msgset.AppendDataExtModRq();
               _DataExtModRq.DataExtName.SetValue(UserPrefrences.CurrentInstance.BarcodeCustomFieldName);
               _DataExtModRq.DataExtValue.SetValue(strBarcode);
               _DataExtModRq.OwnerID.SetValue("0");
               // The list type tells QuickBooks that the ListID below refers to an item.
               _DataExtModRq.ORListTxn.ListDataExt.ListDataExtType.SetValue(Interop.QBFC8.ENListDataExtType.ldetItem);
               _DataExtModRq.ORListTxn.ListDataExt.ListObjRef.ListID.SetValue(itemList);
               _sessionManager.doRequests(ref _Msgset);
               // The result becomes true as soon as doRequests returns without throwing; no
               // response from the request is read here.
               result = true;
           }
           catch (Exception)
           {
                throw;
           }
           finally
           {
               // The session is ended and the connection closed on every path, in the same order
               // as in LoadItemFromQB.
               _sessionManager.endSession();
               _sessionManager.closeConnection();
           }
           return result;
       }

        /// <summary>
        /// Get All QB Items Without Barcode
        /// </summary>
        public DataTable GetAllNoBarcodeItems()
        {
            // Returns the current company's items whose Barcode is SQL NULL; rows holding an empty
            // string are not included.
            SqlDataAdapter _Adapter = new SqlDataAdapter(string.Format("Select ItemList,QBListID,FullName,Name,SalesDescription,SalesPrice,Type From Item where barcode is null and {0}",GetCompanyIDCriteria()), CreateConnection());
            try
            {
                DataTable _Table = new DataTable();
                // Fill opens a closed connection itself and closes it again when it finishes, so
                // the check in finally normally has nothing to close.
                _Adapter.Fill(_Table);
                return _Table;
            }
            finally
            {
                if (_Adapter.SelectCommand.Connection.State == ConnectionState.Open)
                    _Adapter.SelectCommand.Connection.Close();
            }
        }
        /// <summary>
        /// Get All QB Items
        /// </summary>
        public DataTable GetAllItems()
        {
            // Same columns as GetAllNoBarcodeItems, for every item of the current company whatever
            // its barcode.
            SqlDataAdapter _Adapter = new SqlDataAdapter("Select ItemList,QBListID,FullName,Name,SalesDescription,SalesPrice,Type From Item where " + GetCompanyIDCriteria(), CreateConnection());
            try
            {
                DataTable _Table = new DataTable();
                _Adapter.Fill(_Table);
                return _Table;
            }
            finally
            {
                if (_Adapter.SelectCommand.Connection.State == ConnectionState.Open)
                    _Adapter.SelectCommand.Connection.Close();
            }
        }

        /// <summary>
        /// Gets the item from the MIDI DB
        /// </summary>
        /// <param name="barcode"></param>
        public MidiItemEntity GetItemByBarcode(string barcode)
        {
            // Returns null when no row of the current company has this barcode.
            MidiItemEntity item = null;
            SqlConnection _Connection = CreateConnection();
            try
            {
                SqlCommand _Cmd = new SqlCommand(string.Format("Select ItemList,QBListID,FullName,Name,SalesDescription,SalesPrice,Type From Item Where Barcode = @Barcode and {0}", GetCompanyIDCriteria()), _Connection);
                _Cmd.Parameters.AddWithValue("@Barcode", barcode ?? string.Empty);
                _Connection.Open();
                SqlDataReader _Reader = _Cmd.ExecuteReader();
                while (_Reader.Read())
                {
                    item = new MidiItemEntity();
                    // Fields are matched by column name, so the order of the SELECT list does not
                    // matter, and database nulls become empty strings.
                    for (int i = 0; i < _Reader.FieldCount; i++)
                    {
                        switch (_Reader.GetName(i))
                        {
                            case "QBListID":
                                // The QBListID column fills the QuickBooks ID, and the table's own
                                // ItemList key goes to MidiItemList below.
                                item.QBItemList = Utility.EmptyStringIfNull(_Reader.GetValue(i));
                                break;
                            case "ItemList":
                                item.MidiItemList = Utility.EmptyStringIfNull(_Reader.GetValue(i));
                                break;
                            case "Name":
                                item.Name = Utility.EmptyStringIfNull(_Reader.GetValue(i));
                                break;
                            case "FullName":
                                item.Fullname = Utility.EmptyStringIfNull(_Reader.GetValue(i));
                                break;
                            case "SalesDescription":
                                item.SalesDescription = Utility.EmptyStringIfNull(_Reader.GetValue(i));
                                break;
                            case "SalesPrice":
                                item.SalesPrice = Utility.EmptyStringIfNull(_Reader.GetValue(i));
                                break;
                            case "Type":
                                item.Type = Utility.EmptyStringIfNull(_Reader.GetValue(i));
                                break;
                        }
                    }
                    // Only the first row is used; if several items share the barcode, which one is
                    // returned is not defined because the query has no ORDER BY.
                    break;
                }
                _Cmd.Dispose();
                _Reader.Close();
            }
            finally
            {
                if(_Connection.State==ConnectionState.Open)
                    _Connection.Close();
                // Setting the local to null has no effect on the returned item.
                _Connection = null;
            }
            return item;
        }
    }
}
