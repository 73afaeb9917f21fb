/*
 * Pulls customer records changed since a stored date out of QuickBooks through the QBXML request
 * processor and mirrors them into local SQL tables for the current company. CustomerQuery builds a
 * CustomerQueryRq document and ends any session whose ticket is stored in CommonUtilities. It then
 * begins a new session, sends the request and walks each returned CustomerRet node. A customer
 * whose QuickBooks ListID is not yet in the customer table gets a new Address row and then a new
 * customer row; a known one has both rows overwritten. Customers whose type maps to the Rewards
 * customer type get membership dates: new ones always, known ones only when their joining date is
 * empty.
 */
#region Using directives
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Xml;
using Interop.QBXMLRP2;
#endregion

namespace Rewards
{
    public partial class Rewards : System.Windows.Forms.Form
    {	
        /// <summary>
        /// Runs the whole sync on the calling thread, so the message boxes appear from here.
        /// Neither the date parse at the top nor LoadXml on the response sits inside a try block,
        /// so a bad stored date or a malformed response throws to the caller instead of setting
        /// CatchError.
        /// </summary>
        public void CustomerQuery()
        {
            // The lower bound of the modified-date window comes as text from ReadingDate.
            string dtimeFromCustomer;
            dtimeFromCustomer = ReadingDate();
            // Convert.ToDateTime parses with the current culture, so the stored text must be in a
            // format that culture accepts; otherwise a FormatException escapes the method.
            DateTime dt = Convert.ToDateTime(dtimeFromCustomer);
            XmlDocument inputCustomerXMLDoc = new XmlDocument();
            // The XML declaration and the qbxml processing instruction form the request prolog and
            // must precede the QBXML root, which is why they are appended before it.
            inputCustomerXMLDoc.AppendChild(inputCustomerXMLDoc.CreateXmlDeclaration("1.0", null, null));
            // The version in the processing instruction comes from
            // CommonUtilities.SuportedVersion, so every request element built below has to be
            // valid for that version.
            inputCustomerXMLDoc.AppendChild(inputCustomerXMLDoc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));
            XmlElement qbXML = inputCustomerXMLDoc.CreateElement("QBXML");
            inputCustomerXMLDoc.AppendChild(qbXML);
            XmlElement qbXMLMsgsRq = inputCustomerXMLDoc.CreateElement("QBXMLMsgsRq");
            qbXML.AppendChild(qbXMLMsgsRq);
            // With stopOnError the processor stops at the first failing request in this message
            // set; there is only one request here, requestID 1.
            qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
            XmlElement CustomerQueryRq = inputCustomerXMLDoc.CreateElement("CustomerQueryRq");
            qbXMLMsgsRq.AppendChild(CustomerQueryRq);
            CustomerQueryRq.SetAttribute("requestID", "1");
            XmlElement FromModifiedDate = inputCustomerXMLDoc.CreateElement("FromModifiedDate");
            XmlElement ActiveStatus = inputCustomerXMLDoc.CreateElement("ActiveStatus");
            // Children are serialized in the order they are appended, not created, so ActiveStatus
            // comes first, then FromModifiedDate, then ToModifiedDate. AppendChild returns the
            // node it was given, so the reassignment keeps the same element. ActiveStatus All asks
            // for inactive as well as active customers, which is why IsActive is read from each
            // record later.
            ActiveStatus = CustomerQueryRq.AppendChild(ActiveStatus) as XmlElement;
            ActiveStatus.InnerText = "All";
            FromModifiedDate = CustomerQueryRq.AppendChild(FromModifiedDate) as XmlElement;
            // Only the calendar day of the stored date is sent; the yyyy-MM-dd format drops its
            // time part.
            FromModifiedDate.InnerText = dt.ToString("yyyy-MM-dd");
            XmlElement ToModifiedDate = inputCustomerXMLDoc.CreateElement("ToModifiedDate");
            ToModifiedDate = CustomerQueryRq.AppendChild(ToModifiedDate) as XmlElement;
            // The upper bound is today's date by this machine's clock, again without a time part.
            ToModifiedDate.InnerText = DateTime.Now.ToString("yyyy-MM-dd");
            // OuterXml serializes the whole document, prolog included, into the string handed to
            // ProcessRequest.
            string strcustomerInput = inputCustomerXMLDoc.OuterXml;
            string strResponse=null;
            RequestProcessor2 rp=null;
            string strticket;
            try
            {
                // This method never opens a connection to QuickBooks itself; it uses the request
                // processor held by CommonUtilities.
                rp = CommonUtilities.GetInstance().QBRequestProcessor;

                try
                {
                    // Any exception from EndSession is swallowed, so a stale or empty stored
                    // ticket does not stop the new session from starting.
                    rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket); //close out a subscription session if we've already got one open
                }
                catch (System.Exception) { }
                // The new ticket is written back into CommonUtilities before it is used, so other
                // code that reads QBSessionTicket sees this session. The empty path selects the
                // company file currently open in QuickBooks, and qbFileOpenDoNotCare accepts
                // whatever open mode that file already has.
                strticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession(string.Empty, QBFileMode.qbFileOpenDoNotCare); //start a session with the QuickBooks company data file 
                // ProcessRequest returns the response document as a string. The session stays open
                // afterwards, so the next call to this method ends it in the EndSession step
                // above.
                strResponse = rp.ProcessRequest(strticket, strcustomerInput);

            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // Only COM errors from the request processor are caught here. CatchError is set to
                // "1", a warning is shown and the method returns before any database work.
                CatchError = "1";
                MessageBox.Show("COM Error Description = " + ex.Message, CommonUtilities.ApplicationName,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            XmlDocument inputOuputDoc = new XmlDocument();
            // The response is parsed outside any try block, so malformed XML surfaces as an
            // exception to the caller.
            inputOuputDoc.LoadXml(strResponse);
            try
            {
                SqlConnection sqlCon = new SqlConnection(DataBasePath);
                // One connection carries every command for the whole batch. Without multiple
                // active result sets, a SqlConnection allows only one open data reader, which is
                // why each reader below is closed before the next command runs on sqlCon.
                sqlCon.Open();
                // A CustomerQueryRs whose statusSeverity is Error only has its statusMessage
                // logged. Processing still goes on to whatever CustomerRet nodes the response
                // holds, and other severities are not acted on.
                foreach (XmlNode oNode in inputOuputDoc.SelectNodes("/QBXML/QBXMLMsgsRs/CustomerQueryRs"))
                {
                    string StatusSeverity = oNode.Attributes["statusSeverity"].Value;
                    if (StatusSeverity == "Error")
                    {
                        CommonUtilities.GetInstance().InsertErrorLog(oNode.Attributes["statusMessage"].Value);

                    }
                }
                // Each CustomerRet is handled on its own: its fields are read into locals, and
                // then the ListID lookup decides between insert and update. An exception on any
                // record jumps to the outer catch and skips the remaining records.
                foreach (XmlNode oCustomerNode in inputOuputDoc.SelectNodes("/QBXML/QBXMLMsgsRs/CustomerQueryRs/CustomerRet"))
                {

                    // Every text field starts as an empty string, so an element that is absent or
                    // has empty text is stored as an empty string rather than NULL.
                    string ListID = "";
                    string sEditSequence = "";
                    string sName = "";
                    // Dates that are not found stay at default(DateTime), midnight of year 1, and
                    // are passed on as that value.
                    DateTime dtCreatedateTime = new DateTime();
                    DateTime dtModifiedDateTime = new DateTime();
                    string sFullName = "";
                    string sIsActive = "";
                    string sBalance = "";
                    string sSublevel = "";
                    string sCompanyName = "";
                    string sSalutation = "";
                    string sFirstName = "";
                    string sLastName = "";
                    string sPhone = "";
                    string sFax = "";
                    string sEmail = "";
                    string sAltphone = "";
                    string sContact = "";
                    string sAltcontact = "";
                    string sTotalbalnce = "";
                    string sAccountNumber = "";
                    string sBillAddr1 = "";
                    string sBillAddr2 = "";
                    string sBillAddr3 = "";
                    string sBillAddr4 = "";
                    string sBillAddr5 = "";
                    string sBillCity = "";
                    string sBillcountry = "";
                    string sPostalCode = "";
                    string sCounty = "";
                    string sCutomerTypeRef = "";
                    string sParentRefListID = "";
                    string sParentRefFullName = "";
                    string sSalesRepRef = "";
                    string sNotes = "";
                    // sQbListId1 holds the ListID as found in the local customer table. It stays
                    // empty when the record is new or has no ListID, and that emptiness alone
                    // sends the record to the insert branch.
                    string sQbListId1 = "";


                    // Each field read checks first for the element and then for non-empty text, so
                    // a missing element and an empty one both leave the default in place.
                    if (oCustomerNode.SelectSingleNode("ListID") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("ListID").InnerText != "")
                        {
                            ListID = oCustomerNode.SelectSingleNode("ListID").InnerText;

                            #region Check QBListId exists in Database or not
                            // The lookup is scoped by GetCompanyIDCriteria, so the same ListID
                            // stored under another company does not count as a match. If several
                            // rows came back, the loop would keep the last one read; distinct
                            // makes them identical anyway.
                            SqlCommand cmdQbListID = new SqlCommand("Select distinct(QBListID) from customer where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), sqlCon);
                            cmdQbListID.Parameters.AddWithValue("@QBListID", ListID);
                            SqlDataReader SDRQbListID = cmdQbListID.ExecuteReader();
                            while (SDRQbListID.Read())
                            {
                                sQbListId1 = SDRQbListID[0].ToString();
                            }
                            cmdQbListID.Dispose();
                            // The reader has to be closed before the next command on sqlCon
                            // executes.
                            SDRQbListID.Close();
                            #endregion
                        }
                    }

                    if (oCustomerNode.SelectSingleNode("TimeCreated") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("TimeCreated").InnerText != "")
                        {
                            // Convert.ToDateTime turns a value that carries a time-zone offset
                            // into local time, and .Date later drops the time. For example, 23:30
                            // at offset -08:00 read on a machine at UTC+0 becomes 07:30 on the
                            // next day, so the stored day differs from the day in the text.
                            dtCreatedateTime = Convert.ToDateTime(oCustomerNode.SelectSingleNode("TimeCreated").InnerText);
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("TimeModified") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("TimeModified").InnerText != "")
                        {
                            dtModifiedDateTime = Convert.ToDateTime(oCustomerNode.SelectSingleNode("TimeModified").InnerText);
                        }
                    }

                    // EditSequence is copied onto both the customer row and its Address row.
                    if (oCustomerNode.SelectSingleNode("EditSequence") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("EditSequence").InnerText != "")
                        {
                            sEditSequence = oCustomerNode.SelectSingleNode("EditSequence").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("Name") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("Name").InnerText != "")
                        {
                            sName = oCustomerNode.SelectSingleNode("Name").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("FullName") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("FullName").InnerText != "")
                        {
                            sFullName = oCustomerNode.SelectSingleNode("FullName").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("AltPhone") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("AltPhone").InnerText != "")
                        {
                            sAltphone = oCustomerNode.SelectSingleNode("AltPhone").InnerText;
                        }
                    }
                    // IsActive is kept as the response text and stored as that string.
                    if (oCustomerNode.SelectSingleNode("IsActive") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("IsActive").InnerText != "")
                        {
                            sIsActive = oCustomerNode.SelectSingleNode("IsActive").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("Sublevel") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("Sublevel").InnerText != "")
                        {
                            sSublevel = oCustomerNode.SelectSingleNode("Sublevel").InnerText;
                        }
                    }

                    if (oCustomerNode.SelectSingleNode("CompanyName") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("CompanyName").InnerText != "")
                        {
                            sCompanyName = oCustomerNode.SelectSingleNode("CompanyName").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("Salutation") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("Salutation").InnerText != "")
                        {
                            sSalutation = oCustomerNode.SelectSingleNode("Salutation").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("FirstName") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("FirstName").InnerText != "")
                        {
                            sFirstName = oCustomerNode.SelectSingleNode("FirstName").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("LastName") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("LastName").InnerText != "")
                        {
                            sLastName = oCustomerNode.SelectSingleNode("LastName").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("Phone") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("Phone").InnerText != "")
                        {
                            sPhone = oCustomerNode.SelectSingleNode("Phone").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("Fax") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("Fax").InnerText != "")
                        {
                            sFax = oCustomerNode.SelectSingleNode("Fax").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("Email") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("Email").InnerText != "")
                        {
                            sEmail = oCustomerNode.SelectSingleNode("Email").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("Contact") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("Contact").InnerText != "")
                        {
                            sContact = oCustomerNode.SelectSingleNode("Contact").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("AltContact") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("AltContact").InnerText != "")
                        {
                            sAltcontact = oCustomerNode.SelectSingleNode("AltContact").InnerText;
                        }
                    }
                    // Balance is kept as the response text and passed on with only trimming and
                    // apostrophe removal.
                    if (oCustomerNode.SelectSingleNode("Balance") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("Balance").InnerText != "")
                        {
                            sBalance = oCustomerNode.SelectSingleNode("Balance").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("TotalBalance") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("TotalBalance").InnerText != "")
                        {
                            sTotalbalnce = oCustomerNode.SelectSingleNode("TotalBalance").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("AccountNumber") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("AccountNumber").InnerText != "")
                        {
                            sAccountNumber = oCustomerNode.SelectSingleNode("AccountNumber").InnerText;
                        }
                    }
                    // Only the billing address is read; its lines, city, country, postal code and
                    // county feed this customer's Address row.
                    if (oCustomerNode.SelectSingleNode("BillAddress/Addr1") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("BillAddress/Addr1").InnerText != "")
                        {
                            sBillAddr1 = oCustomerNode.SelectSingleNode("BillAddress/Addr1").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("BillAddress/Addr2") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("BillAddress/Addr2").InnerText != "")
                        {
                            sBillAddr2 = oCustomerNode.SelectSingleNode("BillAddress/Addr2").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("BillAddress/Addr3") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("BillAddress/Addr3").InnerText != "")
                        {
                            sBillAddr3 = oCustomerNode.SelectSingleNode("BillAddress/Addr3").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("BillAddress/Addr4") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("BillAddress/Addr4").InnerText != "")
                        {
                            sBillAddr4 = oCustomerNode.SelectSingleNode("BillAddress/Addr4").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("BillAddress/Addr5") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("BillAddress/Addr5").InnerText != "")
                        {
                            sBillAddr5 = oCustomerNode.SelectSingleNode("BillAddress/Addr5").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("BillAddress/City") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("BillAddress/City").InnerText != "")
                        {
                            sBillCity = oCustomerNode.SelectSingleNode("BillAddress/City").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("BillAddress/Country") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("BillAddress/Country").InnerText != "")
                        {
                            sBillcountry = oCustomerNode.SelectSingleNode("BillAddress/Country").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("BillAddress/PostalCode") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("BillAddress/PostalCode").InnerText != "")
                        {
                            sPostalCode = oCustomerNode.SelectSingleNode("BillAddress/PostalCode").InnerText;
                        }
                    }
                    // County is written to the Address table's State column in both the insert and
                    // the update.
                    if (oCustomerNode.SelectSingleNode("BillAddress/County") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("BillAddress/County").InnerText != "")
                        {
                            sCounty = oCustomerNode.SelectSingleNode("BillAddress/County").InnerText;
                        }
                    }
                    // Only the FullName of the customer type is kept. It is stored on the customer
                    // and also used to look up the customertype row that decides the Rewards
                    // handling.
                    if (oCustomerNode.SelectSingleNode("CustomerTypeRef/FullName") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("CustomerTypeRef/FullName").InnerText != "")
                        {
                            sCutomerTypeRef = oCustomerNode.SelectSingleNode("CustomerTypeRef/FullName").InnerText;
                        }
                    }
                    // The parent's ListID and FullName are stored separately, as ParentRefQBListID
                    // and ParentRefName.
                    if (oCustomerNode.SelectSingleNode("ParentRef/ListID") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("ParentRef/ListID").InnerText != "")
                        {
                            sParentRefListID = oCustomerNode.SelectSingleNode("ParentRef/ListID").InnerText;
                        }
                    }
                    if (oCustomerNode.SelectSingleNode("ParentRef/FullName") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("ParentRef/FullName").InnerText != "")
                        {
                            sParentRefFullName = oCustomerNode.SelectSingleNode("ParentRef/FullName").InnerText;
                        }
                    }
                    // For the sales rep only the ListID is kept. Only the insert branch writes it,
                    // so the update branch leaves SalesRepRef as it was first stored.
                    if (oCustomerNode.SelectSingleNode("SalesRepRef/ListID") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("SalesRepRef/ListID").InnerText != "")
                        {
                            sSalesRepRef = oCustomerNode.SelectSingleNode("SalesRepRef/ListID").InnerText;
                        }
                    }
                    // Notes is cleaned below without Trim, so its leading and trailing spaces
                    // survive.
                    if (oCustomerNode.SelectSingleNode("Notes") != null)
                    {
                        if (oCustomerNode.SelectSingleNode("Notes").InnerText != "")
                        {
                            sNotes = oCustomerNode.SelectSingleNode("Notes").InnerText;
                        }
                    }





                    // Insert branch: the Address row is written first because the customer row
                    // stores its AddressID.
                    if (sQbListId1 == "")
                    {
                        //here we insert a new address
                        SqlCommand cmdInsertAddress = new SqlCommand("Insert into Address(Addr1,Addr2,Addr3,Addr4,Addr5,City,State,PostalCode,Country,EditSequence,DateModified,CompanyID)" +
                        "values(@Addr1,@Addr2,@Addr3,@Addr4,@Addr5,@City,@State,@PostalCode,@Country,@EditSequence,@DateModified," + CommonUtilities.GetInstance().MidiQBFileID + ")", sqlCon);
                        // CompanyID is MidiQBFileID concatenated into the SQL text, while all
                        // other values go in as parameters. Text is trimmed, then apostrophes,
                        // carriage returns and line feeds are removed. For example, "  12 King's
                        // Rd\r\n" trims to "12 King's Rd" and ends up as "12 Kings Rd", while
                        // "Unit 4\r\nBlock B" becomes "Unit 4Block B" with no space.
                        cmdInsertAddress.Parameters.AddWithValue("@Addr1", sBillAddr1.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdInsertAddress.Parameters.AddWithValue("@Addr2", sBillAddr2.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdInsertAddress.Parameters.AddWithValue("@Addr3", sBillAddr3.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdInsertAddress.Parameters.AddWithValue("@Addr4", sBillAddr4.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdInsertAddress.Parameters.AddWithValue("@Addr5", sBillAddr5.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdInsertAddress.Parameters.AddWithValue("@City", sBillCity.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdInsertAddress.Parameters.AddWithValue("@State", sCounty.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        // PostalCode and EditSequence only lose apostrophes, not line breaks.
                        cmdInsertAddress.Parameters.AddWithValue("@PostalCode", sPostalCode.Trim().Replace("'", ""));
                        cmdInsertAddress.Parameters.AddWithValue("@Country", sBillcountry.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdInsertAddress.Parameters.AddWithValue("@EditSequence", sEditSequence.Trim().Replace("'", ""));
                        // All date parameters in this method are passed as date values of the day
                        // alone, whatever the machine's culture or the server's date format.
                        cmdInsertAddress.Parameters.AddWithValue("@DateModified", dtModifiedDateTime.Date);

                        // The new address key is not returned by this statement, so it is read
                        // back by the next query.
                        cmdInsertAddress.ExecuteNonQuery();
                        cmdInsertAddress.Dispose();
                        //need to get the id of the address that we've just inserted into the address table
                        cmdInsertAddress = new SqlCommand("Select max(AddressID) from Address where " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), sqlCon);
                        int AddressID = 0;
                        // The new AddressID is taken as the largest AddressID among this company's
                        // addresses. This relies on the row just inserted holding the highest
                        // AddressID for the company.
                        SqlDataReader SdrInsertAddress = cmdInsertAddress.ExecuteReader();
                        while (SdrInsertAddress.Read())
                        {
                            // MAX yields a single row. Its value goes through ToString and
                            // Convert.ToInt32, so an empty result string would throw a
                            // FormatException here.
                            AddressID = Convert.ToInt32(SdrInsertAddress[0].ToString());
                        }
                        cmdInsertAddress.Dispose();
                        SdrInsertAddress.Close();

                        #region  insert qbcustomer
                        // The customer row gets the QuickBooks ListID, which later runs use to
                        // find it, the AddressID just read, and the same MidiQBFileID company
                        // value as the address.
                        SqlCommand cmdInsertCustomer = new SqlCommand("Insert into customer(QBListID,IsActive,Name,FullName,CompanyName,ParentRefName,ParentRefQBListID,Salutation,FirstName,LastName,AddressID,Phone,AltPhone,Fax,Email,SalesRepRef,AccountNumber,Notes,DateCreated,DateModified,Balance,CutomerType,EditSequence,CompanyID) values(" +
                            "@QBListID,@IsActive,@Name,@FullName,@CompanyName,@ParentRefName,@ParentRefQBListID,@Salutation,@FirstName,@LastName,@AddressID,@Phone,@AltPhone,@Fax,@Email,@SalesRepRef,@AccountNumber,@Notes,@DateCreated,@DateModified,@Balance,@CutomerType,@EditSequence," + CommonUtilities.GetInstance().MidiQBFileID + ") ", sqlCon);
                        cmdInsertCustomer.Parameters.AddWithValue("@QBListID", ListID.Trim().Replace("'", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@IsActive", sIsActive.Trim().Replace("'", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@Name", sName.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@FullName", sFullName.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@CompanyName", sCompanyName.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@ParentRefName", sParentRefFullName.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@ParentRefQBListID", sParentRefListID.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@Salutation", sSalutation.Trim().Replace("'", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@FirstName", sFirstName.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@LastName", sLastName.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        // AddressID is passed as its decimal text rather than as an int parameter,
                        // for example 57 as "57".
                        cmdInsertCustomer.Parameters.AddWithValue("@AddressID", AddressID.ToString().Replace("'", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@Phone", sPhone.Trim().Replace("'", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@AltPhone", sAltphone.Trim().Replace("'", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@Fax", sFax.Trim().Replace("'", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@Email", sEmail.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        // SalesRepRef and Notes skip Trim, and SalesRepRef also keeps any
                        // apostrophes.
                        cmdInsertCustomer.Parameters.AddWithValue("@SalesRepRef", sSalesRepRef.Replace("\r", "").Replace("\n", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@AccountNumber", sAccountNumber.Trim().Replace("'", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@Notes", sNotes.Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@DateCreated", dtCreatedateTime.Date);
                        cmdInsertCustomer.Parameters.AddWithValue("@DateModified", dtModifiedDateTime.Date);
                        cmdInsertCustomer.Parameters.AddWithValue("@Balance", sBalance.Trim().Replace("'", ""));
                        cmdInsertCustomer.Parameters.AddWithValue("@CutomerType", sCutomerTypeRef.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        // EditSequence is only trimmed for the customer row, while the Address row
                        // also strips apostrophes from it.
                        cmdInsertCustomer.Parameters.AddWithValue("@EditSequence", sEditSequence.Trim());
                        cmdInsertCustomer.ExecuteNonQuery();
                        cmdInsertCustomer.Dispose();


                        #endregion

                        #region if the member type of the customer is Rewards than the member ship blance must be updated
                        // The customer type's Name, looked up by the FullName from the response,
                        // decides the membership handling. The address command variable is reused
                        // for this query.
                        cmdInsertAddress = new SqlCommand("Select distinct[Name] from customertype where FullName=@FullName and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), sqlCon);
                        cmdInsertAddress.Parameters.AddWithValue("@FullName", sCutomerTypeRef.Trim().ToString());
                        // custType stays empty when no customertype row matches, so unknown or
                        // missing types get no membership dates.
                        string custType = "";
                        SdrInsertAddress = cmdInsertAddress.ExecuteReader();
                        while (SdrInsertAddress.Read())
                        {
                            custType = SdrInsertAddress[0].ToString();
                        }
                        SdrInsertAddress.Close();
                        cmdInsertAddress.Dispose();
                        // The comparison is exact and case-sensitive: only a Name of exactly
                        // Rewards qualifies.
                        if (custType == "Rewards")
                        {
                            DateTime rcJoiningDate = System.DateTime.Now;
                            // Joining and renewal dates are today, and expiry is two years later.
                            // AddYears keeps the month and day, except that the 29th of February
                            // moves to the 28th when the target year has no leap day.
                            DateTime rcExpiryDate = rcJoiningDate.AddYears(2);
                            DateTime rcRenewalDate = System.DateTime.Now;
                            // The update matches on ListID and company, so it reaches the row
                            // inserted just above.
                            cmdInsertAddress = new SqlCommand("Update customer set RCJoiningDate=@RCJoiningDate,RCExpiryDate=@RCExpiryDate,RCrenewalDate=@RCrenewalDate  where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), sqlCon);
                            cmdInsertAddress.Parameters.AddWithValue("@RCJoiningDate", rcJoiningDate.Date);
                            cmdInsertAddress.Parameters.AddWithValue("@RCExpiryDate", rcExpiryDate.Date);
                            cmdInsertAddress.Parameters.AddWithValue("@RCrenewalDate", rcRenewalDate.Date);
                            cmdInsertAddress.Parameters.AddWithValue("@QBListID", ListID.Trim().Replace("'", ""));
                            cmdInsertAddress.ExecuteNonQuery();
                            cmdInsertAddress.Dispose();
                        }

                        #endregion
                    }
                    else
                    {
                        #region 
                        //here we update the customer
                        SqlCommand cmdupdateCustomer = new SqlCommand("Update customer set IsActive =@IsActive,Name=@Name" +
                        ",FullName=@FullName,CompanyName= @CompanyName,ParentRefName=@ParentRefName,ParentRefQBListID=@ParentRefQBListID,Salutation=@Salutation,FirstName=@FirstName,LastName=" +
                        "@LastName,Phone=@Phone,AltPhone=@AltPhone,Fax=@Fax,Email=@Email,AccountNumber=@AccountNumber,Notes=" +
                        "@Notes,DateCreated=@DateCreated,DateModified=@DateModified,Balance=@Balance,CutomerType=@CutomerType,EditSequence=" +
                        "@EditSequence where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), sqlCon);
                        // Update branch: the existing row is overwritten field by field from the
                        // response. AddressID and SalesRepRef are not in the SET list and keep
                        // their stored values.
                        cmdupdateCustomer.Parameters.AddWithValue("@IsActive", sIsActive.Trim().Replace("'", ""));
                        cmdupdateCustomer.Parameters.AddWithValue("@Name", sName.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdupdateCustomer.Parameters.AddWithValue("@FullName", sFullName.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdupdateCustomer.Parameters.AddWithValue("@CompanyName", sCompanyName.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdupdateCustomer.Parameters.AddWithValue("@ParentRefName", sParentRefFullName.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        // Here ParentRefQBListID only loses apostrophes, while the insert also
                        // strips line breaks from it.
                        cmdupdateCustomer.Parameters.AddWithValue("@ParentRefQBListID", sParentRefListID.Trim().Replace("'", ""));
                        cmdupdateCustomer.Parameters.AddWithValue("@Salutation", sSalutation.Trim().Replace("'", ""));
                        cmdupdateCustomer.Parameters.AddWithValue("@FirstName", sFirstName.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdupdateCustomer.Parameters.AddWithValue("@LastName", sLastName.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdupdateCustomer.Parameters.AddWithValue("@Phone", sPhone.Trim().Replace("'", ""));
                        cmdupdateCustomer.Parameters.AddWithValue("@AltPhone", sAltphone.Trim().Replace("'", ""));
                        cmdupdateCustomer.Parameters.AddWithValue("@Fax", sFax.Trim().Replace("'", ""));
                        // In the update, Email keeps the line breaks that the insert removes.
                        cmdupdateCustomer.Parameters.AddWithValue("@Email", sEmail.Trim().Replace("'", ""));
                        cmdupdateCustomer.Parameters.AddWithValue("@AccountNumber", sAccountNumber.Trim().Replace("'", ""));
                        cmdupdateCustomer.Parameters.AddWithValue("@Notes", sNotes.Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdupdateCustomer.Parameters.AddWithValue("@DateCreated", dtCreatedateTime.Date);
                        cmdupdateCustomer.Parameters.AddWithValue("@DateModified", dtModifiedDateTime.Date);
                        cmdupdateCustomer.Parameters.AddWithValue("@Balance", sBalance.Trim().Replace("'", ""));
                        cmdupdateCustomer.Parameters.AddWithValue("@CutomerType", sCutomerTypeRef.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdupdateCustomer.Parameters.AddWithValue("@EditSequence", sEditSequence.Trim());
                        // The WHERE value is sQbListId1, the ListID read back from the table,
                        // which equals the ListID in the response.
                        cmdupdateCustomer.Parameters.AddWithValue("@QBListID", sQbListId1);
                        cmdupdateCustomer.ExecuteNonQuery();
                        cmdupdateCustomer.Dispose();

                        #region if the member type of the customer is Rewards than the member ship blance must be updated
                        // Same customertype lookup as in the insert branch, run after the customer
                        // row has been updated.
                        SqlCommand cmdinsertCustomerType = new SqlCommand("Select distinct[Name] from customertype where FullName=@FullName and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), sqlCon);
                        cmdinsertCustomerType.Parameters.AddWithValue("@FullName", sCutomerTypeRef.Trim().ToString());
                        string custType = "";
                        SqlDataReader SDRcmdInsertCustomerType = cmdinsertCustomerType.ExecuteReader();
                        while (SDRcmdInsertCustomerType.Read())
                        {
                            custType = SDRcmdInsertCustomerType[0].ToString();
                        }
                        SDRcmdInsertCustomerType.Close();
                        cmdinsertCustomerType.Dispose();
                        if (custType == "Rewards")
                        {
                            // For a Rewards customer, the stored joining date decides whether
                            // membership dates are assigned.
                            SqlCommand cmdinsertCustomerType1 = new SqlCommand("Select RCJoiningDate from customer where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), sqlCon);
                            cmdinsertCustomerType1.Parameters.AddWithValue("@QBListID", sQbListId1);
                            string RCJoiningDAte = "";
                            SqlDataReader SDRcmdInsertCustomerType1 = cmdinsertCustomerType1.ExecuteReader();
                            while (SDRcmdInsertCustomerType1.Read())
                            {
                                // A NULL joining date reads as DBNull, whose ToString is empty, so
                                // a member without dates counts as empty below.
                                RCJoiningDAte = SDRcmdInsertCustomerType1[0].ToString();
                            }
                            SDRcmdInsertCustomerType1.Close();
                            cmdinsertCustomerType1.Dispose();
                            // A non-empty joining date leaves all three membership dates
                            // untouched, so existing members keep their expiry. Only Rewards
                            // customers without a joining date are stamped with today and two
                            // years on.
                            if (RCJoiningDAte != "")
                            {
                            }
                            else
                            {
                                DateTime rcJoiningDate = System.DateTime.Now;
                                DateTime rcExpiryDate = rcJoiningDate.AddYears(2);
                                DateTime rcRenewalDate = System.DateTime.Now;
                                SqlCommand cmdInsertAddress = new SqlCommand("Update customer set RCJoiningDate=@RCJoiningDate,RCExpiryDate=@RCExpiryDate,RCrenewalDate=@RCrenewalDate where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), sqlCon);
                                cmdInsertAddress.Parameters.AddWithValue("@RCJoiningDate", rcJoiningDate.Date);
                                cmdInsertAddress.Parameters.AddWithValue("@RCExpiryDate", rcExpiryDate.Date);
                                cmdInsertAddress.Parameters.AddWithValue("@RCrenewalDate", rcRenewalDate.Date);
                                cmdInsertAddress.Parameters.AddWithValue("@QBListID", sQbListId1);
                                cmdInsertAddress.ExecuteNonQuery();
                                cmdInsertAddress.Dispose();

                            }
                        }
                        #endregion
                        //here we update the address table

                        SqlCommand cmdupdateAddres = new SqlCommand("Select distinct[AddressID] from customer where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), sqlCon);
                        // The customer's AddressID is looked up with the response ListID. If no
                        // row matches, it stays 0 and the update below matches no Address row.
                        cmdupdateAddres.Parameters.AddWithValue("@QBListID", ListID);
                        int AddressID = 0;
                        SqlDataReader SDRupdateAddres = cmdupdateAddres.ExecuteReader();
                        while (SDRupdateAddres.Read())
                        {
                            AddressID = Convert.ToInt32(SDRupdateAddres[0].ToString());
                        }
                        SDRupdateAddres.Close();
                        cmdupdateAddres.Dispose();
                        // AddressID is put into the SQL text as a quoted literal, for example
                        // '57', and the row is further limited by the company criteria.
                        cmdupdateAddres = new SqlCommand("Update Address set Addr1=@Addr1,Addr2=@Addr2,Addr3=@Addr3,Addr4=@Addr4,Addr5=@Addr5,City=@City,State=@State,PostalCode=@PostalCode,Country=@Country" +
                        ",EditSequence=@EditSequence,DateModified =@DateModified where AddressID='" + AddressID + "' and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), sqlCon);
                        cmdupdateAddres.Parameters.AddWithValue("@Addr1", sBillAddr1.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdupdateAddres.Parameters.AddWithValue("@Addr2", sBillAddr2.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdupdateAddres.Parameters.AddWithValue("@Addr3", sBillAddr3.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdupdateAddres.Parameters.AddWithValue("@Addr4", sBillAddr4.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdupdateAddres.Parameters.AddWithValue("@Addr5", sBillAddr5.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        // City and State only lose apostrophes here, unlike the insert, which also
                        // strips line breaks from them.
                        cmdupdateAddres.Parameters.AddWithValue("@City", sBillCity.Trim().Replace("'", ""));
                        cmdupdateAddres.Parameters.AddWithValue("@State", sCounty.Trim().Replace("'", ""));
                        cmdupdateAddres.Parameters.AddWithValue("@PostalCode", sPostalCode.Trim().Replace("'", ""));
                        cmdupdateAddres.Parameters.AddWithValue("@Country", sBillcountry.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        cmdupdateAddres.Parameters.AddWithValue("@EditSequence", sEditSequence.Trim().Replace("'", ""));
                        cmdupdateAddres.Parameters.AddWithValue("@DateModified", dtModifiedDateTime.Date);
                        // The address update runs after the customer update, so the AddressID it
                        // uses is the one already stored on the customer.
                        cmdupdateAddres.ExecuteNonQuery();
                        cmdupdateAddres.Dispose();
                        sQbListId1 = "";
                        #endregion
                    }
                }
                // The connection is closed once every record in the response has been written.
                sqlCon.Close();
            }

            catch (Exception ex)
            {
                // Any exception from the database work or the per-record parsing lands here and
                // skips the rest of the batch. The commands are not wrapped in a transaction, so
                // this method does not roll back records written before the failing one.
                CatchError = "1";
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
        }
    }
}
