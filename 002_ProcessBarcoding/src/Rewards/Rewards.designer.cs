using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using Interop.QBXMLRP2;

namespace Rewards
{
    partial class Rewards
    {
        private string EditAllSequences(string Custlistid)
        {
            string EditSequence=string.Empty;
            XmlDocument inputXMLDoc = new XmlDocument();
            inputXMLDoc.AppendChild(inputXMLDoc.CreateXmlDeclaration("1.0", null, null));

            inputXMLDoc.AppendChild(inputXMLDoc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));
            XmlElement qbXML = inputXMLDoc.CreateElement("QBXML");
            inputXMLDoc.AppendChild(qbXML);
            XmlElement qbXMLMsgsRq = inputXMLDoc.CreateElement("QBXMLMsgsRq");
            qbXML.AppendChild(qbXMLMsgsRq);
            qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

            //<CustomerQueryRq>
            XmlElement CustomerQueryRq = inputXMLDoc.CreateElement("CustomerQueryRq");
            qbXMLMsgsRq.AppendChild(CustomerQueryRq);
            CustomerQueryRq.SetAttribute("requestID", "1");

            //<ListID>
            XmlElement MaxReturned = inputXMLDoc.CreateElement("ListID");
            CustomerQueryRq.AppendChild(MaxReturned);
            MaxReturned.InnerText = Custlistid;
            //</CustomerQueryRq>

            string inputXML = inputXMLDoc.OuterXml;
            string resp=null;

            try
            {
                RequestProcessor2 rp = CommonUtilities.GetInstance().QBRequestProcessor;
                try { ((IRequestProcessor3)rp).EndSession(CommonUtilities.GetInstance().QBSessionTicket); }
                catch { }
                string ticket = ((IRequestProcessor3)rp).BeginSession("", QBFileMode.qbFileOpenDoNotCare);

                resp = ((IRequestProcessor3)rp).ProcessRequest(ticket, inputXML);
            }
            catch (COMException ex)
            {
                CatchError = "1";
                MessageBox.Show("COM Error Description = " + ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return EditSequence;
            }

            XmlDocument outputXMLDoc = new XmlDocument();
            outputXMLDoc.LoadXml(resp);
            string QBListID = string.Empty;
            SqlConnection conn = new SqlConnection(DataBasePath);
            conn.Open();
            foreach (XmlNode oCustomerRet in outputXMLDoc.SelectNodes("/QBXML/QBXMLMsgsRs/CustomerQueryRs/CustomerRet"))
            {
                if (oCustomerRet.SelectSingleNode("EditSequence") != null)
                    if (oCustomerRet.SelectSingleNode("EditSequence").InnerText.ToString() != "")
                        EditSequence = oCustomerRet.SelectSingleNode("EditSequence").InnerText.ToString();

                if (oCustomerRet.SelectSingleNode("ListID") != null)
                    if (oCustomerRet.SelectSingleNode("ListID").InnerText.ToString() != "")
                        QBListID = oCustomerRet.SelectSingleNode("ListID").InnerText.ToString();

                if ((EditSequence != string.Empty) && (QBListID != string.Empty))
                {
                    string UpdateASQl = "UPDATE Address SET EditSequence=@EditSequence WHERE AddressID IN (SELECT AddressID FROM customer WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria() + ") and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                    SqlCommand updCmd = new SqlCommand(UpdateASQl, conn);
                    updCmd.Parameters.AddWithValue("@EditSequence", EditSequence);
                    updCmd.Parameters.AddWithValue("@QBListID", QBListID);
                    updCmd.ExecuteNonQuery();
                    updCmd.Dispose();

                    string UpdateCSQl = "UPDATE customer SET EditSequence=@EditSequence WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                    SqlCommand cmd = new SqlCommand(UpdateCSQl, conn);
                    cmd.Parameters.AddWithValue("@EditSequence", EditSequence);
                    cmd.Parameters.AddWithValue("@QBListID", QBListID);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }            
            }
            conn.Close();
            return EditSequence;
        }
    }
}
