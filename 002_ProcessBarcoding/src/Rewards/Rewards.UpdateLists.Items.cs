/*
 * Pulls the whole item list from the accounting application over qbXML and copies it into the Item
 * table of a SQL Server database. ItemQuery builds one ItemQueryRq, ends any earlier session held
 * on CommonUtilities, begins a new session on the open company file and sends the request; if the
 * COM call fails, the message is shown and the method returns. The response is then parsed. Error
 * statuses are logged to ConnectionErroLog, and then each of nine item kinds is walked in turn.
 * For each item, the fields are read into strings and dates and handed to InsertItem or UpdateItem
 * on one shared open connection, depending on whether its ListID is already stored. BarcodeDataExt
 * picks the barcode custom field out of each item's custom fields.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Net.Mail;




namespace Rewards
{
    public partial class Rewards : System.Windows.Forms.Form
    {
        /// <summary>
        /// An item's custom field named barcode, in any case and with any spaces, wherever it
        /// stands among the item's custom fields.
        /// </summary>
        private const string BarcodeDataExt = "DataExtRet[translate(DataExtName, 'BARCODE ', 'barcode') = 'barcode']";

        /// <summary>
        /// Takes no arguments and returns nothing; its results are rows written through InsertItem,
        /// UpdateItem and the error log, plus message boxes. It reads LastDate, DataBasePath and
        /// the CommonUtilities singleton, and it replaces the singleton's session ticket. Most
        /// failures are shown to the user rather than thrown. Exceptions raised before the first
        /// try block, while loading the response, or of a non-COM type during the request leave the
        /// method to its caller.
        /// </summary>
        public void ItemQuery()
        {
            // The conversion runs before any try block. If LastDate cannot be turned into a date,
            // the exception leaves ItemQuery before the accounting application or the database is
            // touched.
            System.DateTime LastDate1 = System.Convert.ToDateTime(LastDate);
            // The request is assembled as an XmlDocument, not as concatenated text, so the string
            // read back at resultStr is well formed and any value put in an element is escaped.
            System.Xml.XmlDocument reqDoc = new System.Xml.XmlDocument();
            // The declaration carries only the version, with no encoding or standalone attribute.
            reqDoc.AppendChild(reqDoc.CreateXmlDeclaration("1.0", null, null));
            // The qbxml processing instruction tells the request processor which qbXML version to
            // parse the message as. Every element added below has to be valid in the version that
            // SuportedVersion returns.
            reqDoc.AppendChild(reqDoc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));
            // QBXML is the single root. The response is read back later from the same shape, under
            // /QBXML/QBXMLMsgsRs.
            System.Xml.XmlElement outer = reqDoc.CreateElement("QBXML");
            reqDoc.AppendChild(outer);

            // QBXMLMsgsRq wraps the requests of one message; here it holds exactly one,
            // ItemQueryRq.
            System.Xml.XmlElement Inner = reqDoc.CreateElement("QBXMLMsgsRq");
            outer.AppendChild(Inner);
            // With stopOnError, processing stops at the first failing request in the message.
            // Since only one request is sent, a failure shows up as an error status on
            // ItemQueryRs, which the logging loop reads.
            Inner.SetAttribute("onError", "stopOnError");

            // Invoice holds the ItemQueryRq element. The filters below are its children, and qbXML
            // checks their order against the schema, so any new filter has to go in the place the
            // schema gives it rather than simply at the end.
            System.Xml.XmlElement Invoice = reqDoc.CreateElement("ItemQueryRq");
            Inner.AppendChild(Invoice);
            // The requestID is echoed back on ItemQueryRs. Nothing below reads it, since only one
            // request is ever in flight.
            Invoice.SetAttribute("requestID", "1");

            System.Xml.XmlElement ActiveStatus = reqDoc.CreateElement("ActiveStatus");
            // All returns inactive items as well as active ones, so the IsActive text read for
            // each item is what tells them apart once stored.
            Invoice.AppendChild(ActiveStatus).InnerText = "All";

            System.Xml.XmlElement FromModifiedDate = reqDoc.CreateElement("FromModifiedDate");
            // Together with ToModifiedDate, this fixed early lower bound spans every modification
            // up to today. Each run therefore asks for the whole item list rather than a window of
            // recent changes.
            Invoice.AppendChild(FromModifiedDate).InnerText = "2001-01-01";

            System.Xml.XmlElement ToModifiedDate = reqDoc.CreateElement("ToModifiedDate");
            // Today's date comes from the local clock in yyyy-MM-dd form, the ISO date layout that
            // qbXML expects for these filters.
            Invoice.AppendChild(ToModifiedDate).InnerText = System.DateTime.Now.ToString("yyyy-MM-dd");

            System.Xml.XmlElement OwnerID = reqDoc.CreateElement("OwnerID");
            // OwnerID 0 asks for each item's public custom fields to be returned as DataExtRet
            // elements. BarcodeDataExt can only find the barcode field when those elements are
            // present in the response.
            Invoice.AppendChild(OwnerID).InnerText = "0";

            // Despite its name, resultStr holds the request text, declaration and processing
            // instruction included. The response goes into result.
            string resultStr = reqDoc.OuterXml;

            // Now do the request
            string result = null;

            // Only COMException is caught here. A failure of another type while talking to the
            // request processor leaves ItemQuery unhandled.
            try
            {
                // The request processor lives on the CommonUtilities singleton, so its connection
                // and the session ticket are shared with every other caller that uses them.
                Interop.QBXMLRP2.RequestProcessor2 rp = CommonUtilities.GetInstance().QBRequestProcessor;
                // Ending the previous session first keeps one session open at a time for this
                // processor. Any failure, for example when no session has been begun yet or the
                // ticket is stale, is swallowed so that a fresh session can still be opened.
                try
                {
                    rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                }
                catch
                {

                }
                // An empty file name with qbFileOpenDoNotCare attaches to whatever company file is
                // open in the accounting application. The new ticket is stored back on CommonUtilities,
                // so the next request ends this session.
                string ticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession("", Interop.QBXMLRP2.QBFileMode.qbFileOpenDoNotCare);
                // ProcessRequest sends the request text on the new session and blocks until the
                // whole response comes back as one string. Because no limit on the number of items
                // is set in the request, every matching item arrives in this single string.
                result = rp.ProcessRequest(ticket, resultStr);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // The COM message is shown with the application name as caption and a warning
                // icon.
                System.Windows.Forms.MessageBox.Show("COM Error Description = " + ex.Message, CommonUtilities.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                // Returning here means no database connection is opened and no row is written. The
                // ticket stored on CommonUtilities stays as it was left by the calls above.
                return;
            }

            // The response is parsed into a fresh document, separate from the request document.
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, loading the response never fetches external DTDs or entities.
            doc.XmlResolver = null;
            // LoadXml sits outside both try blocks. A response that is not well-formed XML throws
            // out of ItemQuery.
            doc.LoadXml(result);

            // Cn is declared outside the try so that it is in scope for the whole block below. It
            // is assigned and opened inside, so a bad connection string or an unreachable server
            // lands in the catch at the end.
            System.Data.SqlClient.SqlConnection Cn;
            try
            {
                // DataBasePath is used as the connection string.
                Cn = new System.Data.SqlClient.SqlConnection(DataBasePath);
                // One open connection serves the error log, every ListID lookup, and every
                // InsertItem and UpdateItem call below. Each data reader therefore has to be
                // closed before the next command runs.
                Cn.Open();

                //Error Log At Top
                foreach (XmlNode Node1 in doc.SelectNodes("/QBXML/QBXMLMsgsRs/ItemQueryRs"))
                {
                    // Every ItemQueryRs carries statusSeverity. If the attribute were absent, the
                    // indexer would return null and .Value would throw into the outer catch,
                    // skipping all items.
                    string statusSeverity = Node1.Attributes["statusSeverity"].Value;
                    // Only "Error" is logged; "Info" and "Warning" pass silently. Logging does not
                    // stop the run: the item loops still execute and simply find no Ret nodes when
                    // the query failed.
                    if (statusSeverity == "Error")
                    {
                        try
                        {
                            // statusMessage is the accounting application's own explanation of the
                            // failure, stored unchanged.
                            string statusMessage = Node1.Attributes["statusMessage"].Value;
                            string clientID = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
                            // Every value goes in as a parameter, so a status message containing
                            // quotes is stored as is and cannot alter the statement.
                            string qryLog1 = "Insert into ConnectionErroLog(ClientID,ErrorMessage,TimeOfError,CompanyID) values (@ClientID,@ErrorMessage,@TimeOfError,@CompanyID)";
                            System.Data.SqlClient.SqlCommand Cmd1 = new System.Data.SqlClient.SqlCommand(qryLog1, Cn);
                            Cmd1.Parameters.AddWithValue("@ClientID", clientID);
                            Cmd1.Parameters.AddWithValue("@ErrorMessage", statusMessage);
                            // TimeOfError is sent as the day, with no time of day. Two errors on
                            // the same day cannot be told apart by time.
                            Cmd1.Parameters.AddWithValue("@TimeOfError", System.DateTime.Now.Date);
                            // When MidiQBFileID is null, DBNull is sent instead. A parameter whose
                            // value is plain null is treated as not supplied, and SQL Server would
                            // reject the insert.
                            Cmd1.Parameters.AddWithValue("@CompanyID", (object)CommonUtilities.GetInstance().MidiQBFileID ?? System.DBNull.Value);
                            // One row is inserted per failing ItemQueryRs; with a single request
                            // that means at most one row per run.
                            Cmd1.ExecuteNonQuery();
                            // Disposing only the command leaves Cn open for the item loops that
                            // follow.
                            Cmd1.Dispose();
                        }
                        catch (Exception exc)
                        {
                            // A failed log write is shown and swallowed. The loop moves on, and
                            // the item loops still run.
                            System.Windows.Forms.MessageBox.Show(exc.Message, CommonUtilities.ApplicationName);
                        }
                    }
                }

                //Other charge start
                foreach (XmlNode Node1 in doc.SelectNodes("/QBXML/QBXMLMsgsRs/ItemQueryRs/ItemOtherChargeRet"))
                {

                    // Every field starts empty for each item. Anything the item lacks, or has with
                    // empty text, reaches InsertItem or UpdateItem as an empty string rather than
                    // null.
                    string ListID = ""; string EditSequence = ""; string ShortName = ""; string FullName = ""; string IsActive = ""; string Description = ""; string SalesPrice = ""; string Amount_Included_VAT = ""; string A_A_Value = ""; string SalesTaxCodeRef_FulLName = "";
                    // A missing TimeCreated or TimeModified stays at the default DateTime, the
                    // year-1 minimum value, and is passed on as that. TempSQL_ID empty means the
                    // item has not been found in the table yet.
                    System.DateTime SQL_TimeCreated = new System.DateTime(); System.DateTime SQL_TimeModified = new System.DateTime(); string TempSQL_ID = "";

                    // An item without a ListID is never looked up. It keeps TempSQL_ID empty, so
                    // it is always inserted, with an empty ListID.
                    if (Node1.SelectSingleNode("ListID") != null)
                    {
                        if (Node1.SelectSingleNode("ListID").InnerText != "")
                        {
                            ListID = Node1.SelectSingleNode("ListID").InnerText;
                            // The condition text from GetCompanyIDCriteria is appended after
                            // "and", so it must be a complete SQL predicate. The ListID itself
                            // goes in as a parameter. With an equality filter, distinct yields at
                            // most one row, whose value is the stored QBListID.
                            System.Data.SqlClient.SqlCommand Cmd1 = new System.Data.SqlClient.SqlCommand("Select distinct(QBListID) from Item where QBListID=@ListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), Cn);
                            Cmd1.Parameters.AddWithValue("@ListID", ListID);
                            // If the ListID is already stored, TempSQL_ID becomes that stored
                            // QBListID; if not, the loop never runs and TempSQL_ID stays empty.
                            // The empty case is what selects InsertItem below.
                            System.Data.SqlClient.SqlDataReader sR1 = Cmd1.ExecuteReader();
                            while (sR1.Read())
                                TempSQL_ID = sR1[0].ToString();
                            // The reader must be closed before InsertItem or UpdateItem issues the
                            // next command on Cn, because the connection allows only one open
                            // reader at a time.
                            Cmd1.Dispose();
                            sR1.Close();
                        }
                    }

                    if (Node1.SelectSingleNode("TimeCreated") != null)
                    {
                        if (Node1.SelectSingleNode("TimeCreated").InnerText != "")
                        {
                            // Convert.ToDateTime parses the qbXML date-time. A value with a UTC
                            // offset is shifted into the machine's local time. Unparseable text
                            // throws into the outer catch and ends the whole run.
                            SQL_TimeCreated = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeCreated").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("TimeModified") != null)
                    {
                        if (Node1.SelectSingleNode("TimeModified").InnerText != "")
                        {
                            // TimeModified is converted the same way as TimeCreated. A missing
                            // value leaves the year-1 default in place.
                            SQL_TimeModified = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeModified").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("EditSequence") != null)
                    {
                        if (Node1.SelectSingleNode("EditSequence").InnerText != "")
                        {
                            EditSequence = Node1.SelectSingleNode("EditSequence").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("Name") != null)
                    {
                        if (Node1.SelectSingleNode("Name").InnerText != "")
                        {
                            // Name is the item's own name. FullName, read next, includes any
                            // parent items joined by colons, so a child "Late" under "Fees" gives
                            // ShortName "Late" and FullName "Fees:Late".
                            ShortName = Node1.SelectSingleNode("Name").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("FullName") != null)
                    {
                        if (Node1.SelectSingleNode("FullName").InnerText != "")
                        {
                            FullName = Node1.SelectSingleNode("FullName").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("IsActive") != null)
                    {
                        if (Node1.SelectSingleNode("IsActive").InnerText != "")
                        {
                            // IsActive is kept as the response text, such as "true" or "false",
                            // and is not converted to a bool here.
                            IsActive = Node1.SelectSingleNode("IsActive").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("SalesOrPurchase/Desc|SalesAndPurchase/SalesDesc") != null)
                    {
                        if (Node1.SelectSingleNode("SalesOrPurchase/Desc|SalesAndPurchase/SalesDesc").InnerText != "")
                        {
                            // The XPath union matches whichever of the two layouts the item uses.
                            // If both were present, SelectSingleNode would return the first one in
                            // document order.
                            Description = Node1.SelectSingleNode("SalesOrPurchase/Desc|SalesAndPurchase/SalesDesc").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("SalesOrPurchase/Price|SalesAndPurchase/SalesPrice") != null)
                    {
                        if (Node1.SelectSingleNode("SalesOrPurchase/Price|SalesAndPurchase/SalesPrice").InnerText != "")
                        {
                            // An item set up with separate sales and purchase details carries
                            // its sales description and price under SalesAndPurchase instead.
                            SalesPrice = Node1.SelectSingleNode("SalesOrPurchase/Price|SalesAndPurchase/SalesPrice").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("AmountIncludesVAT") != null)
                    {
                        if (Node1.SelectSingleNode("AmountIncludesVAT").InnerText != "")
                        {
                            // AmountIncludesVAT appears only in some company files. Where it is
                            // absent, the empty string is passed on.
                            Amount_Included_VAT = Node1.SelectSingleNode("AmountIncludesVAT").InnerText;
                        }
                    }

                    // The barcode is read in three nested steps: the value node must exist, the
                    // name node must exist, and the value text must be non-empty. Only then does
                    // A_A_Value receive the barcode; otherwise it stays empty.
                    if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue") != null)
                    {
                        if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtName") != null)
                        {
                            if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText != "")
                            {
                                // BarcodeDataExt has found the barcode field among all the item's
                                // custom fields, so "Bar Code" and "BARCODE" both match.
                                A_A_Value = Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText;
                            }
                        }
                    }

                    if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName") != null)
                    {
                        if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText != "")
                        {
                            // Only the tax code's FullName is kept, not its ListID, so the table
                            // links the item to its tax code by name.
                            SalesTaxCodeRef_FulLName = Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText;
                        }
                    }

                    // An empty TempSQL_ID means the lookup found no stored row, so the item is
                    // inserted; otherwise it is updated in place. Running ItemQuery twice
                    // therefore updates rows the first run inserted, instead of duplicating them.
                    if (TempSQL_ID == "")
                    {
                        // The last argument labels the item kind; each loop passes its own fixed
                        // label, here "Other charge". UpdateItem receives no label.
                        this.InsertItem(Cn, ListID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName, "Other charge");
                    }
                    else
                    {
                        // TempSQL_ID holds the stored QBListID returned by the lookup, which
                        // matches this item's ListID. UpdateItem is handed that value to identify
                        // the row.
                        this.UpdateItem(Cn, TempSQL_ID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName);
                        TempSQL_ID = "";
                    }
                }
                //Other charge end

                foreach (XmlNode Node1 in doc.SelectNodes("/QBXML/QBXMLMsgsRs/ItemQueryRs/ItemServiceRet"))
                {

                    // Service items are read field for field like other charges, with description
                    // and price from SalesOrPurchase or SalesAndPurchase. Only the "Service" label
                    // passed to InsertItem differs.
                    string ListID = ""; string EditSequence = ""; string ShortName = ""; string FullName = ""; string IsActive = ""; string Description = ""; string SalesPrice = ""; string Amount_Included_VAT = ""; string A_A_Value = ""; string SalesTaxCodeRef_FulLName = "";
                    string TempSQL_ID = ""; System.DateTime SQL_TimeCreated = new System.DateTime(); System.DateTime SQL_TimeModified = new System.DateTime();

                    if (Node1.SelectSingleNode("ListID") != null)
                    {
                        if (Node1.SelectSingleNode("ListID").InnerText != "")
                        {
                            ListID = Node1.SelectSingleNode("ListID").InnerText;

                            // This is the same existence check as for other charges. The ListID is
                            // matched against QBListID under the company criteria, and the result
                            // decides between insert and update.
                            System.Data.SqlClient.SqlCommand Cmd1 = new System.Data.SqlClient.SqlCommand("Select distinct(QBListID) from Item where QBListID=@ListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), Cn);
                            Cmd1.Parameters.AddWithValue("@ListID", ListID);
                            // The single-row reader is drained into TempSQL_ID, then disposed and
                            // closed before any further command on Cn.
                            System.Data.SqlClient.SqlDataReader sR1 = Cmd1.ExecuteReader();
                            while (sR1.Read())
                                TempSQL_ID = sR1[0].ToString();
                            Cmd1.Dispose();
                            sR1.Close();
                        }
                    }

                    if (Node1.SelectSingleNode("TimeCreated") != null)
                    {
                        if (Node1.SelectSingleNode("TimeCreated").InnerText != "")
                        {
                            // Offsets in TimeCreated are converted to local time. Bad text throws
                            // into the outer catch, which also stops all remaining item kinds.
                            SQL_TimeCreated = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeCreated").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("TimeModified") != null)
                    {
                        if (Node1.SelectSingleNode("TimeModified").InnerText != "")
                        {
                            SQL_TimeModified = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeModified").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("EditSequence") != null)
                    {
                        if (Node1.SelectSingleNode("EditSequence").InnerText != "")
                        {
                            EditSequence = Node1.SelectSingleNode("EditSequence").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("Name") != null)
                    {
                        if (Node1.SelectSingleNode("Name").InnerText != "")
                        {
                            // The leaf name goes to ShortName. The colon-joined path from the
                            // parent item goes to FullName below.
                            ShortName = Node1.SelectSingleNode("Name").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("FullName") != null)
                    {
                        if (Node1.SelectSingleNode("FullName").InnerText != "")
                        {
                            FullName = Node1.SelectSingleNode("FullName").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("IsActive") != null)
                    {
                        if (Node1.SelectSingleNode("IsActive").InnerText != "")
                        {
                            IsActive = Node1.SelectSingleNode("IsActive").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("SalesOrPurchase/Desc|SalesAndPurchase/SalesDesc") != null)
                    {
                        if (Node1.SelectSingleNode("SalesOrPurchase/Desc|SalesAndPurchase/SalesDesc").InnerText != "")
                        {
                            // A service set up for both sales and purchases carries SalesDesc
                            // under SalesAndPurchase. The union picks it up in the same single
                            // lookup.
                            Description = Node1.SelectSingleNode("SalesOrPurchase/Desc|SalesAndPurchase/SalesDesc").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("SalesOrPurchase/Price|SalesAndPurchase/SalesPrice") != null)
                    {
                        if (Node1.SelectSingleNode("SalesOrPurchase/Price|SalesAndPurchase/SalesPrice").InnerText != "")
                        {
                            SalesPrice = Node1.SelectSingleNode("SalesOrPurchase/Price|SalesAndPurchase/SalesPrice").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("AmountIncludesVAT") != null)
                    {
                        if (Node1.SelectSingleNode("AmountIncludesVAT").InnerText != "")
                        {
                            Amount_Included_VAT = Node1.SelectSingleNode("AmountIncludesVAT").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue") != null)
                    {
                        if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtName") != null)
                        {
                            if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText != "")
                            {
                                // As with the other kinds, A_A_Value is filled only when the
                                // barcode field is present and its value is not empty.
                                A_A_Value = Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText;

                            }
                        }
                    }

                    if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName") != null)
                    {
                        if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText != "")
                        {
                            SalesTaxCodeRef_FulLName = Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText;
                        }
                    }

                    // An empty TempSQL_ID sends the service to InsertItem under the "Service"
                    // label; a found row sends it to UpdateItem.
                    if (TempSQL_ID == "")
                    {
                        this.InsertItem(Cn, ListID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName, "Service");
                    }
                    else
                    {
                        // The update is keyed by the stored QBListID found above.
                        this.UpdateItem(Cn, TempSQL_ID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName);
                        TempSQL_ID = "";
                    }

                }


                //Inventory Start
                foreach (XmlNode Node1 in doc.SelectNodes("/QBXML/QBXMLMsgsRs/ItemQueryRs/ItemInventoryRet"))
                {

                    // Inventory items keep SalesDesc and SalesPrice directly under the item, not
                    // inside SalesOrPurchase, so they are read from different paths than services
                    // and other charges.
                    string ListID = ""; string EditSequence = ""; string ShortName = ""; string FullName = ""; string IsActive = ""; string Description = ""; string SalesPrice = "";
                    string QuantityOnHand = ""; string Amount_Included_VAT = ""; System.DateTime SQL_TimeCreated = new System.DateTime();
                    System.DateTime SQL_TimeModified = new System.DateTime(); string A_A_Value = ""; string SalesTaxCodeRef_FulLName = ""; string TempSQL_ID = "";

                    if (Node1.SelectSingleNode("ListID") != null)
                    {
                        if (Node1.SelectSingleNode("ListID").InnerText != "")
                        {
                            ListID = Node1.SelectSingleNode("ListID").InnerText;

                            // Existence check by ListID, as for the other kinds. Inventory rows
                            // share the same Item table, so a ListID is looked up across all
                            // stored kinds.
                            System.Data.SqlClient.SqlCommand Cmd1 = new System.Data.SqlClient.SqlCommand("Select distinct(QBListID) from Item where QBListID=@ListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), Cn);
                            Cmd1.Parameters.AddWithValue("@ListID", ListID);
                            System.Data.SqlClient.SqlDataReader sR1 = Cmd1.ExecuteReader();
                            while (sR1.Read())
                                TempSQL_ID = sR1[0].ToString();
                            Cmd1.Dispose();
                            sR1.Close();
                        }
                    }

                    if (Node1.SelectSingleNode("TimeCreated") != null)
                    {
                        if (Node1.SelectSingleNode("TimeCreated").InnerText != "")
                        {
                            // The creation time string is parsed into local time. A parse failure
                            // aborts the rest of the run.
                            SQL_TimeCreated = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeCreated").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("TimeModified") != null)
                    {
                        if (Node1.SelectSingleNode("TimeModified").InnerText != "")
                        {
                            SQL_TimeModified = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeModified").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("EditSequence") != null)
                    {
                        if (Node1.SelectSingleNode("EditSequence").InnerText != "")
                        {
                            EditSequence = Node1.SelectSingleNode("EditSequence").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("Name") != null)
                    {
                        if (Node1.SelectSingleNode("Name").InnerText != "")
                        {
                            ShortName = Node1.SelectSingleNode("Name").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("FullName") != null)
                    {
                        if (Node1.SelectSingleNode("FullName").InnerText != "")
                        {
                            FullName = Node1.SelectSingleNode("FullName").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("IsActive") != null)
                    {
                        if (Node1.SelectSingleNode("IsActive").InnerText != "")
                        {
                            IsActive = Node1.SelectSingleNode("IsActive").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("SalesDesc") != null)
                    {
                        if (Node1.SelectSingleNode("SalesDesc").InnerText != "")
                        {
                            // SalesDesc is read straight from the item. If it is absent, the
                            // description stays empty.
                            Description = Node1.SelectSingleNode("SalesDesc").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("SalesPrice") != null)
                    {
                        if (Node1.SelectSingleNode("SalesPrice").InnerText != "")
                        {
                            // SalesPrice stays as the response text, decimal point and all. Any
                            // numeric conversion is left to InsertItem or UpdateItem.
                            SalesPrice = Node1.SelectSingleNode("SalesPrice").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("QuantityOnHand") != null)
                    {
                        if (Node1.SelectSingleNode("QuantityOnHand").InnerText != "")
                        {
                            QuantityOnHand = Node1.SelectSingleNode("QuantityOnHand").InnerText;

                        }
                    }

                    if (Node1.SelectSingleNode("AmountIncludesVAT") != null)
                    {
                        if (Node1.SelectSingleNode("AmountIncludesVAT").InnerText != "")
                        {
                            Amount_Included_VAT = Node1.SelectSingleNode("AmountIncludesVAT").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue") != null)
                    {
                        if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtName") != null)
                        {
                            if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText != "")
                            {
                                // The barcode lookup is identical to the other kinds, so the
                                // inventory barcode comes from the same custom field name.
                                A_A_Value = Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText;
                            }
                        }
                    }

                    if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName") != null)
                    {
                        if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText != "")
                        {
                            SalesTaxCodeRef_FulLName = Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText;
                        }
                    }

                    if (TempSQL_ID == "")
                    {
                        // New inventory items are inserted with the "Inventory" label.
                        this.InsertItem(Cn, ListID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName, "Inventory");
                    }
                    else
                    {
                        // Existing inventory rows are updated by their stored QBListID.
                        this.UpdateItem(Cn, TempSQL_ID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName);
                        TempSQL_ID = "";
                    }

                }

                //Inventory End

                //Non Inventory Start
                foreach (XmlNode Node1 in doc.SelectNodes("/QBXML/QBXMLMsgsRs/ItemQueryRs/ItemNonInventoryRet"))
                {

                    // Non-inventory items take description and price from SalesOrPurchase or
                    // SalesAndPurchase, as services and other charges do.
                    string ListID = ""; string EditSequence = ""; string ShortName = ""; string FullName = ""; string IsActive = ""; string Description = ""; string SalesPrice = "";
                    // TempSQL_ID starts empty for every item, so a match found for one item never
                    // carries over to the next.
                    string Amount_Included_VAT = ""; System.DateTime SQL_TimeCreated = new System.DateTime(); System.DateTime SQL_TimeModified = new System.DateTime(); string A_A_Value = "";
                    string SalesTaxCodeRef_FulLName = ""; string TempSQL_ID = "";

                    if (Node1.SelectSingleNode("ListID") != null)
                    {
                        if (Node1.SelectSingleNode("ListID").InnerText != "")
                        {
                            ListID = Node1.SelectSingleNode("ListID").InnerText;

                            // Existence check by ListID under the company criteria. Its result
                            // alone chooses insert or update.
                            System.Data.SqlClient.SqlCommand Cmd1 = new System.Data.SqlClient.SqlCommand("Select distinct(QBListID) from Item where QBListID=@ListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), Cn);
                            Cmd1.Parameters.AddWithValue("@ListID", ListID);
                            System.Data.SqlClient.SqlDataReader sR1 = Cmd1.ExecuteReader();
                            while (sR1.Read())
                                TempSQL_ID = sR1[0].ToString();
                            Cmd1.Dispose();
                            sR1.Close();
                        }
                    }

                    if (Node1.SelectSingleNode("TimeCreated") != null)
                    {
                        if (Node1.SelectSingleNode("TimeCreated").InnerText != "")
                        {
                            // The parsed TimeCreated is converted to local time; without it, the
                            // year-1 default is passed.
                            SQL_TimeCreated = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeCreated").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("TimeModified") != null)
                    {
                        if (Node1.SelectSingleNode("TimeModified").InnerText != "")
                        {
                            SQL_TimeModified = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeModified").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("EditSequence") != null)
                    {
                        if (Node1.SelectSingleNode("EditSequence").InnerText != "")
                        {
                            EditSequence = Node1.SelectSingleNode("EditSequence").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("Name") != null)
                    {
                        if (Node1.SelectSingleNode("Name").InnerText != "")
                        {
                            ShortName = Node1.SelectSingleNode("Name").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("FullName") != null)
                    {
                        if (Node1.SelectSingleNode("FullName").InnerText != "")
                        {
                            FullName = Node1.SelectSingleNode("FullName").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("IsActive") != null)
                    {
                        if (Node1.SelectSingleNode("IsActive").InnerText != "")
                        {
                            IsActive = Node1.SelectSingleNode("IsActive").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("SalesOrPurchase/Desc|SalesAndPurchase/SalesDesc") != null)
                    {
                        if (Node1.SelectSingleNode("SalesOrPurchase/Desc|SalesAndPurchase/SalesDesc").InnerText != "")
                        {
                            // Description comes from Desc or SalesDesc, whichever layout the
                            // non-inventory item uses.
                            Description = Node1.SelectSingleNode("SalesOrPurchase/Desc|SalesAndPurchase/SalesDesc").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("SalesOrPurchase/Price|SalesAndPurchase/SalesPrice") != null)
                    {
                        if (Node1.SelectSingleNode("SalesOrPurchase/Price|SalesAndPurchase/SalesPrice").InnerText != "")
                        {
                            // The price comes from Price or SalesPrice, by the same two layouts.
                            SalesPrice = Node1.SelectSingleNode("SalesOrPurchase/Price|SalesAndPurchase/SalesPrice").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("AmountIncludesVAT") != null)
                    {
                        if (Node1.SelectSingleNode("AmountIncludesVAT").InnerText != "")
                        {
                            Amount_Included_VAT = Node1.SelectSingleNode("AmountIncludesVAT").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue") != null)
                    {
                        if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtName") != null)
                        {
                            if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText != "")
                            {
                                // The barcode is read through BarcodeDataExt; it stays empty when
                                // the field is missing or blank.
                                A_A_Value = Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText;
                            }
                        }
                    }

                    if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName") != null)
                    {
                        if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText != "")
                        {
                            SalesTaxCodeRef_FulLName = Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText;
                        }
                    }

                    if (TempSQL_ID == "")
                    {
                        // New non-inventory items are inserted with the "Non inventory" label.
                        this.InsertItem(Cn, ListID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName, "Non inventory");
                    }
                    else
                    {
                        // Existing non-inventory rows are updated by their stored QBListID.
                        this.UpdateItem(Cn, TempSQL_ID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName);
                        TempSQL_ID = "";
                    }

                }

                //Non Inventory End

                //Inventory Assembly Start
                foreach (XmlNode Node1 in doc.SelectNodes("/QBXML/QBXMLMsgsRs/ItemQueryRs/ItemInventoryAssemblyRet"))
                {

                    // Assembly items read SalesDesc and SalesPrice directly under the item, the
                    // same paths as plain inventory items.
                    string ListID = ""; string EditSequence = ""; string ShortName = ""; string FullName = ""; string IsActive = ""; string Description = ""; string SalesPrice = "";
                    string Amount_Included_VAT = ""; System.DateTime SQL_TimeCreated = new System.DateTime();
                    System.DateTime SQL_TimeModified = new System.DateTime(); string A_A_Value = ""; string SalesTaxCodeRef_FulLName = ""; string TempSQL_ID = "";

                    if (Node1.SelectSingleNode("ListID") != null)
                    {
                        if (Node1.SelectSingleNode("ListID").InnerText != "")
                        {
                            ListID = Node1.SelectSingleNode("ListID").InnerText;

                            // Existence check by ListID, shared with every other kind because all
                            // of them write to the Item table.
                            System.Data.SqlClient.SqlCommand Cmd1 = new System.Data.SqlClient.SqlCommand("Select distinct(QBListID) from Item where QBListID=@ListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), Cn);
                            Cmd1.Parameters.AddWithValue("@ListID", ListID);
                            System.Data.SqlClient.SqlDataReader sR1 = Cmd1.ExecuteReader();
                            while (sR1.Read())
                                TempSQL_ID = sR1[0].ToString();
                            Cmd1.Dispose();
                            sR1.Close();
                        }
                    }

                    if (Node1.SelectSingleNode("TimeCreated") != null)
                    {
                        if (Node1.SelectSingleNode("TimeCreated").InnerText != "")
                        {
                            // An offset in the text is folded into local time. Malformed text
                            // throws into the outer catch.
                            SQL_TimeCreated = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeCreated").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("TimeModified") != null)
                    {
                        if (Node1.SelectSingleNode("TimeModified").InnerText != "")
                        {
                            SQL_TimeModified = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeModified").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("EditSequence") != null)
                    {
                        if (Node1.SelectSingleNode("EditSequence").InnerText != "")
                        {
                            EditSequence = Node1.SelectSingleNode("EditSequence").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("Name") != null)
                    {
                        if (Node1.SelectSingleNode("Name").InnerText != "")
                        {
                            ShortName = Node1.SelectSingleNode("Name").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("FullName") != null)
                    {
                        if (Node1.SelectSingleNode("FullName").InnerText != "")
                        {
                            FullName = Node1.SelectSingleNode("FullName").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("IsActive") != null)
                    {
                        if (Node1.SelectSingleNode("IsActive").InnerText != "")
                        {
                            IsActive = Node1.SelectSingleNode("IsActive").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("SalesDesc") != null)
                    {
                        if (Node1.SelectSingleNode("SalesDesc").InnerText != "")
                        {
                            // SalesDesc is read straight from the assembly; the description is
                            // empty when SalesDesc is absent.
                            Description = Node1.SelectSingleNode("SalesDesc").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("SalesPrice") != null)
                    {
                        if (Node1.SelectSingleNode("SalesPrice").InnerText != "")
                        {
                            // SalesPrice is kept as text, or left empty when the element is
                            // missing.
                            SalesPrice = Node1.SelectSingleNode("SalesPrice").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("AmountIncludesVAT") != null)
                    {
                        if (Node1.SelectSingleNode("AmountIncludesVAT").InnerText != "")
                        {
                            Amount_Included_VAT = Node1.SelectSingleNode("AmountIncludesVAT").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue") != null)
                    {
                        if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtName") != null)
                        {
                            if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText != "")
                            {
                                // The barcode comes from the same custom field search as for every
                                // other kind.
                                A_A_Value = Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText;
                            }
                        }
                    }

                    if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName") != null)
                    {
                        if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText != "")
                        {
                            SalesTaxCodeRef_FulLName = Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText;
                        }
                    }
                    if (TempSQL_ID == "")
                    {
                        // New assemblies are inserted with the "Inventory Assembly" label.
                        this.InsertItem(Cn, ListID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName, "Inventory Assembly");
                    }
                    else
                    {
                        // Existing assemblies are updated by their stored QBListID.
                        this.UpdateItem(Cn, TempSQL_ID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName);
                        TempSQL_ID = "";
                    }

                }
                //Inventory Assembly End

                //Subtotal Start
                foreach (XmlNode Node1 in doc.SelectNodes("/QBXML/QBXMLMsgsRs/ItemQueryRs/ItemSubtotalRet"))
                {

                    // Subtotal items take their description from ItemDesc, and their price is
                    // looked for only at SalesOrPurchase/Price. When that path is absent,
                    // SalesPrice stays empty.
                    string ListID = ""; string EditSequence = ""; string ShortName = ""; string FullName = ""; string IsActive = ""; string Description = ""; string SalesPrice = ""; string Amount_Included_VAT = ""; System.DateTime SQL_TimeCreated = new System.DateTime();
                    System.DateTime SQL_TimeModified = new System.DateTime(); string A_A_Value = ""; string SalesTaxCodeRef_FulLName = ""; string TempSQL_ID = "";

                    if (Node1.SelectSingleNode("ListID") != null)
                    {
                        if (Node1.SelectSingleNode("ListID").InnerText != "")
                        {
                            ListID = Node1.SelectSingleNode("ListID").InnerText;

                            // Existence check by ListID under the company criteria, as in the
                            // earlier loops.
                            System.Data.SqlClient.SqlCommand Cmd1 = new System.Data.SqlClient.SqlCommand("Select distinct(QBListID) from Item where QBListID=@ListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), Cn);
                            Cmd1.Parameters.AddWithValue("@ListID", ListID);
                            System.Data.SqlClient.SqlDataReader sR1 = Cmd1.ExecuteReader();
                            while (sR1.Read())
                                TempSQL_ID = sR1[0].ToString();
                            Cmd1.Dispose();
                            sR1.Close();
                        }
                    }

                    if (Node1.SelectSingleNode("TimeCreated") != null)
                    {
                        if (Node1.SelectSingleNode("TimeCreated").InnerText != "")
                        {
                            // TimeCreated is parsed into local time; the year-1 default is kept
                            // when it is missing.
                            SQL_TimeCreated = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeCreated").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("TimeModified") != null)
                    {
                        if (Node1.SelectSingleNode("TimeModified").InnerText != "")
                        {
                            SQL_TimeModified = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeModified").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("EditSequence") != null)
                    {
                        if (Node1.SelectSingleNode("EditSequence").InnerText != "")
                        {
                            EditSequence = Node1.SelectSingleNode("EditSequence").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("Name") != null)
                    {
                        if (Node1.SelectSingleNode("Name").InnerText != "")
                        {
                            ShortName = Node1.SelectSingleNode("Name").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("FullName") != null)
                    {
                        if (Node1.SelectSingleNode("FullName").InnerText != "")
                        {
                            FullName = Node1.SelectSingleNode("FullName").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("IsActive") != null)
                    {
                        if (Node1.SelectSingleNode("IsActive").InnerText != "")
                        {
                            IsActive = Node1.SelectSingleNode("IsActive").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("ItemDesc") != null)
                    {
                        if (Node1.SelectSingleNode("ItemDesc").InnerText != "")
                        {
                            // ItemDesc is where these kinds hold their description. The SalesDesc
                            // and Desc paths used by the earlier loops are not consulted here.
                            Description = Node1.SelectSingleNode("ItemDesc").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("SalesOrPurchase/Price") != null)
                    {
                        if (Node1.SelectSingleNode("SalesOrPurchase/Price").InnerText != "")
                        {
                            // Only the SalesOrPurchase layout is consulted for the price; a
                            // SalesAndPurchase price would not be read here.
                            SalesPrice = Node1.SelectSingleNode("SalesOrPurchase/Price").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("AmountIncludesVAT") != null)
                    {
                        if (Node1.SelectSingleNode("AmountIncludesVAT").InnerText != "")
                        {
                            Amount_Included_VAT = Node1.SelectSingleNode("AmountIncludesVAT").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue") != null)
                    {
                        if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtName") != null)
                        {
                            if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText != "")
                            {
                                // A subtotal item gets a barcode only when it carries the barcode
                                // custom field with a non-empty value.
                                A_A_Value = Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText;
                            }
                        }
                    }

                    if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName") != null)
                    {
                        if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText != "")
                        {
                            SalesTaxCodeRef_FulLName = Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText;
                        }
                    }
                    if (TempSQL_ID == "")
                    {
                        // New subtotal items are inserted with the "Subtotal" label.
                        this.InsertItem(Cn, ListID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName, "Subtotal");
                    }
                    else
                    {
                        // Existing subtotal rows are updated by their stored QBListID.
                        this.UpdateItem(Cn, TempSQL_ID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName);
                        TempSQL_ID = "";
                    }

                }
                //Subtotal End

                //Discount start
                foreach (XmlNode Node1 in doc.SelectNodes("/QBXML/QBXMLMsgsRs/ItemQueryRs/ItemDiscountRet"))
                {

                    // Discount items are read like subtotals: ItemDesc for the description and
                    // SalesOrPurchase/Price for the price.
                    string ListID = ""; string EditSequence = ""; string ShortName = ""; string FullName = ""; string IsActive = ""; string Description = ""; string SalesPrice = ""; string Amount_Included_VAT = ""; System.DateTime SQL_TimeCreated = new System.DateTime();
                    System.DateTime SQL_TimeModified = new System.DateTime(); string A_A_Value = ""; string SalesTaxCodeRef_FulLName = ""; string TempSQL_ID = "";

                    if (Node1.SelectSingleNode("ListID") != null)
                    {
                        if (Node1.SelectSingleNode("ListID").InnerText != "")
                        {
                            ListID = Node1.SelectSingleNode("ListID").InnerText;

                            // Existence check by ListID; a match leads to UpdateItem, no match to
                            // InsertItem.
                            System.Data.SqlClient.SqlCommand Cmd1 = new System.Data.SqlClient.SqlCommand("Select distinct(QBListID) from Item where QBListID=@ListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), Cn);
                            Cmd1.Parameters.AddWithValue("@ListID", ListID);
                            System.Data.SqlClient.SqlDataReader sR1 = Cmd1.ExecuteReader();
                            while (sR1.Read())
                                TempSQL_ID = sR1[0].ToString();
                            Cmd1.Dispose();
                            sR1.Close();
                        }
                    }

                    if (Node1.SelectSingleNode("TimeCreated") != null)
                    {
                        if (Node1.SelectSingleNode("TimeCreated").InnerText != "")
                        {
                            // TimeCreated is parsed into local time. A failure here abandons
                            // discounts and every later kind.
                            SQL_TimeCreated = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeCreated").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("TimeModified") != null)
                    {
                        if (Node1.SelectSingleNode("TimeModified").InnerText != "")
                        {
                            SQL_TimeModified = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeModified").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("EditSequence") != null)
                    {
                        if (Node1.SelectSingleNode("EditSequence").InnerText != "")
                        {
                            EditSequence = Node1.SelectSingleNode("EditSequence").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("Name") != null)
                    {
                        if (Node1.SelectSingleNode("Name").InnerText != "")
                        {
                            ShortName = Node1.SelectSingleNode("Name").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("FullName") != null)
                    {
                        if (Node1.SelectSingleNode("FullName").InnerText != "")
                        {
                            FullName = Node1.SelectSingleNode("FullName").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("IsActive") != null)
                    {
                        if (Node1.SelectSingleNode("IsActive").InnerText != "")
                        {
                            IsActive = Node1.SelectSingleNode("IsActive").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("ItemDesc") != null)
                    {
                        if (Node1.SelectSingleNode("ItemDesc").InnerText != "")
                        {
                            // The discount's description comes from ItemDesc.
                            Description = Node1.SelectSingleNode("ItemDesc").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("SalesOrPurchase/Price") != null)
                    {
                        if (Node1.SelectSingleNode("SalesOrPurchase/Price").InnerText != "")
                        {
                            // Only SalesOrPurchase/Price is read for the price. Any other
                            // price-like element of a discount is not read, so SalesPrice can stay
                            // empty.
                            SalesPrice = Node1.SelectSingleNode("SalesOrPurchase/Price").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("AmountIncludesVAT") != null)
                    {
                        if (Node1.SelectSingleNode("AmountIncludesVAT").InnerText != "")
                        {
                            Amount_Included_VAT = Node1.SelectSingleNode("AmountIncludesVAT").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue") != null)
                    {
                        if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtName") != null)
                        {
                            if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText != "")
                            {
                                A_A_Value = Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText;
                            }
                        }
                    }
                    if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName") != null)
                    {
                        if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText != "")
                        {
                            SalesTaxCodeRef_FulLName = Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText;
                        }
                    }

                    if (TempSQL_ID == "")
                    {
                        // New discounts are inserted with the "Discount" label.
                        this.InsertItem(Cn, ListID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName, "Discount");
                    }
                    else
                    {
                        this.UpdateItem(Cn, TempSQL_ID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName);
                        TempSQL_ID = "";
                    }

                }
                //Discount End




                //Payment Start
                foreach (XmlNode Node1 in doc.SelectNodes("/QBXML/QBXMLMsgsRs/ItemQueryRs/ItemPaymentRet"))
                {

                    // Payment items are read with the same paths as subtotals and discounts.
                    string ListID = ""; string EditSequence = ""; string ShortName = ""; string FullName = ""; string IsActive = ""; string Description = ""; string SalesPrice = ""; string Amount_Included_VAT = ""; System.DateTime SQL_TimeCreated = new System.DateTime();
                    System.DateTime SQL_TimeModified = new System.DateTime(); string A_A_Value = ""; string SalesTaxCodeRef_FulLName = ""; string TempSQL_ID = "";

                    if (Node1.SelectSingleNode("ListID") != null)
                    {
                        if (Node1.SelectSingleNode("ListID").InnerText != "")
                        {
                            ListID = Node1.SelectSingleNode("ListID").InnerText;

                            // Existence check by ListID under the company criteria.
                            System.Data.SqlClient.SqlCommand Cmd1 = new System.Data.SqlClient.SqlCommand("Select distinct(QBListID) from Item where QBListID=@ListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), Cn);
                            Cmd1.Parameters.AddWithValue("@ListID", ListID);
                            System.Data.SqlClient.SqlDataReader sR1 = Cmd1.ExecuteReader();
                            while (sR1.Read())
                                TempSQL_ID = sR1[0].ToString();
                            Cmd1.Dispose();
                            sR1.Close();
                        }
                    }

                    if (Node1.SelectSingleNode("TimeCreated") != null)
                    {
                        if (Node1.SelectSingleNode("TimeCreated").InnerText != "")
                        {
                            // TimeCreated is parsed into local time. Absent or empty text leaves
                            // the year-1 default.
                            SQL_TimeCreated = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeCreated").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("TimeModified") != null)
                    {
                        if (Node1.SelectSingleNode("TimeModified").InnerText != "")
                        {
                            SQL_TimeModified = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeModified").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("EditSequence") != null)
                    {
                        if (Node1.SelectSingleNode("EditSequence").InnerText != "")
                        {
                            EditSequence = Node1.SelectSingleNode("EditSequence").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("Name") != null)
                    {
                        if (Node1.SelectSingleNode("Name").InnerText != "")
                        {
                            ShortName = Node1.SelectSingleNode("Name").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("FullName") != null)
                    {
                        if (Node1.SelectSingleNode("FullName").InnerText != "")
                        {
                            FullName = Node1.SelectSingleNode("FullName").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("IsActive") != null)
                    {
                        if (Node1.SelectSingleNode("IsActive").InnerText != "")
                        {
                            IsActive = Node1.SelectSingleNode("IsActive").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("ItemDesc") != null)
                    {
                        if (Node1.SelectSingleNode("ItemDesc").InnerText != "")
                        {
                            // The payment's description comes from ItemDesc.
                            Description = Node1.SelectSingleNode("ItemDesc").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("SalesOrPurchase/Price") != null)
                    {
                        if (Node1.SelectSingleNode("SalesOrPurchase/Price").InnerText != "")
                        {
                            // The price is read only from SalesOrPurchase/Price; otherwise it
                            // stays empty.
                            SalesPrice = Node1.SelectSingleNode("SalesOrPurchase/Price").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("AmountIncludesVAT") != null)
                    {
                        if (Node1.SelectSingleNode("AmountIncludesVAT").InnerText != "")
                        {
                            Amount_Included_VAT = Node1.SelectSingleNode("AmountIncludesVAT").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue") != null)
                    {
                        if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtName") != null)
                        {
                            if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText != "")
                            {
                                // A payment item's barcode is read through the same BarcodeDataExt
                                // search.
                                A_A_Value = Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText;
                            }
                        }
                    }


                    if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName") != null)
                    {
                        if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText != "")
                        {
                            SalesTaxCodeRef_FulLName = Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText;
                        }
                    }
                    if (TempSQL_ID == "")
                    {
                        // New payment items are inserted with the "Payment" label.
                        this.InsertItem(Cn, ListID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName, "Payment");
                    }
                    else
                    {
                        this.UpdateItem(Cn, TempSQL_ID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName);
                        TempSQL_ID = "";
                    }

                }
                //Payment End						

                //Group start
                foreach (XmlNode Node1 in doc.SelectNodes("/QBXML/QBXMLMsgsRs/ItemQueryRs/ItemGroupRet"))
                {

                    // Group items are the last kind walked and use the same paths as payments:
                    // ItemDesc, and SalesOrPurchase/Price.
                    string ListID = ""; string EditSequence = ""; string ShortName = ""; string FullName = ""; string IsActive = ""; string Description = ""; string SalesPrice = ""; string Amount_Included_VAT = ""; System.DateTime SQL_TimeCreated = new System.DateTime();
                    System.DateTime SQL_TimeModified = new System.DateTime(); string A_A_Value = ""; string SalesTaxCodeRef_FulLName = ""; string TempSQL_ID = "";

                    if (Node1.SelectSingleNode("ListID") != null)
                    {
                        if (Node1.SelectSingleNode("ListID").InnerText != "")
                        {
                            ListID = Node1.SelectSingleNode("ListID").InnerText;

                            // Existence check by ListID, the same as for every earlier kind.
                            System.Data.SqlClient.SqlCommand Cmd1 = new System.Data.SqlClient.SqlCommand("Select distinct(QBListID) from Item where QBListID=@ListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), Cn);
                            Cmd1.Parameters.AddWithValue("@ListID", ListID);
                            System.Data.SqlClient.SqlDataReader sR1 = Cmd1.ExecuteReader();
                            while (sR1.Read())
                                TempSQL_ID = sR1[0].ToString();
                            Cmd1.Dispose();
                            sR1.Close();
                        }
                    }

                    if (Node1.SelectSingleNode("TimeCreated") != null)
                    {
                        if (Node1.SelectSingleNode("TimeCreated").InnerText != "")
                        {
                            // TimeCreated is parsed into local time. An error here ends the run
                            // after all the other kinds have already been written.
                            SQL_TimeCreated = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeCreated").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("TimeModified") != null)
                    {
                        if (Node1.SelectSingleNode("TimeModified").InnerText != "")
                        {
                            SQL_TimeModified = System.Convert.ToDateTime(Node1.SelectSingleNode("TimeModified").InnerText);
                        }
                    }

                    if (Node1.SelectSingleNode("EditSequence") != null)
                    {
                        if (Node1.SelectSingleNode("EditSequence").InnerText != "")
                        {
                            EditSequence = Node1.SelectSingleNode("EditSequence").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("Name") != null)
                    {
                        if (Node1.SelectSingleNode("Name").InnerText != "")
                        {
                            ShortName = Node1.SelectSingleNode("Name").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("FullName") != null)
                    {
                        if (Node1.SelectSingleNode("FullName").InnerText != "")
                        {
                            FullName = Node1.SelectSingleNode("FullName").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("IsActive") != null)
                    {
                        if (Node1.SelectSingleNode("IsActive").InnerText != "")
                        {
                            IsActive = Node1.SelectSingleNode("IsActive").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("ItemDesc") != null)
                    {
                        if (Node1.SelectSingleNode("ItemDesc").InnerText != "")
                        {
                            // The group's description comes from ItemDesc.
                            Description = Node1.SelectSingleNode("ItemDesc").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("SalesOrPurchase/Price") != null)
                    {
                        if (Node1.SelectSingleNode("SalesOrPurchase/Price").InnerText != "")
                        {
                            // Only SalesOrPurchase/Price is read; when it is absent the group gets
                            // an empty price.
                            SalesPrice = Node1.SelectSingleNode("SalesOrPurchase/Price").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode("AmountIncludesVAT") != null)
                    {
                        if (Node1.SelectSingleNode("AmountIncludesVAT").InnerText != "")
                        {
                            Amount_Included_VAT = Node1.SelectSingleNode("AmountIncludesVAT").InnerText;
                        }
                    }

                    if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue") != null)
                    {
                        if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtName") != null)
                        {
                            if (Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText != "")
                            {
                                // A group's barcode comes from its own custom fields, found by the
                                // same case- and space-insensitive name match.
                                A_A_Value = Node1.SelectSingleNode(BarcodeDataExt + "/DataExtValue").InnerText;
                            }
                        }
                    }

                    if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName") != null)
                    {
                        if (Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText != "")
                        {
                            SalesTaxCodeRef_FulLName = Node1.SelectSingleNode("SalesTaxCodeRef/FullName").InnerText;
                        }
                    }
                    if (TempSQL_ID == "")
                    {
                        // New groups are inserted with the "Group" label.
                        this.InsertItem(Cn, ListID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName, "Group");
                    }
                    else
                    {
                        // Existing groups are updated by their stored QBListID.
                        this.UpdateItem(Cn, TempSQL_ID, IsActive, ShortName, FullName, Description, SalesPrice, Amount_Included_VAT, SQL_TimeCreated, SQL_TimeModified, A_A_Value, SalesTaxCodeRef_FulLName);
                        TempSQL_ID = "";
                    }

                }
                //Group End
                Cn.Close();
            }
            catch (System.Exception ex)
            {

                // Any failure after the database connection is opened ends the run here: a bad
                // connection, a failed SQL command, an unparseable date or a missing status
                // attribute. Rows written before the failure remain, because no transaction wraps
                // the loops, and items not yet reached are skipped until the next run.
                System.Windows.Forms.MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
        }
    }
}
