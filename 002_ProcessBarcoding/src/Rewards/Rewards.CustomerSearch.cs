/*
 * Searches the customer table by the mode chosen in cbSerchleast and an optional customer type. It
 * shows the matches in gvCustomerName, each with its summed PointsValue, and sets or clears the
 * IsHandheld flag for one found customer or for all of them. btnSearch_Click builds the SQL text,
 * stores it in GlobalQuery together with searchTextValue and customerTypeValue, and fills the
 * grid. Search and chkAllFoundOnHandheld_CheckedChanged later re-run that saved query through
 * AddSearchParameters, so they act only on what the last search found. A search with exactly one
 * row puts that row's first cell in CustomerName, which chkIsHandeled_Click uses as the QBListID
 * to update.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace Rewards
{
    /// <summary>
    /// Here contain/display the Rewards data like First Name,Calculation of Points,etc
    /// </summary>
    public partial class Rewards : Form
    {
        private string searchTextValue = "";
        private string customerTypeValue = "";

        /// <summary>
        /// Binds the two stored values to any command that runs GlobalQuery. Both parameters are
        /// added every time, even when the saved text uses only one of them or neither.
        /// </summary>
        private void AddSearchParameters(SqlCommand cmd)
        {
            cmd.Parameters.AddWithValue("@SearchText", searchTextValue);
            cmd.Parameters.AddWithValue("@CustomerType", customerTypeValue);
        }

        /// <summary>
        /// Appends one condition per search mode to the base query and stores the result for later
        /// re-runs. It then fills the grid and adds to each row a balance read by a second query.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // The "all customers" check box is shown only while a search has results; an empty
            // result, the catch after the query and an empty search box hide it again.
            chkAllFoundOnHandheld.Visible = true;
            try
            {
                // This text ends in "and", so every mode branch below must append a condition. A
                // mode that matches none of them leaves the query ending in "and", Fill throws,
                // and the catch after the query shows the error.
                string Query = "Select * From customer where  "+ CommonUtilities.GetInstance().GetCompanyIDCriteria() +" and ";
                // The text is captured here but only used as a parameter value. It never goes into
                // the SQL string except in the outstanding balance mode.
                string searchText = txtSearch.Text;
                // A search runs if there is text, if the date picker reports text, or if the mode
                // is active rewards, which needs no input. Otherwise the else branch at the end
                // warns the user.
                if (txtSearch.Text != "" || dtSerch.Text != "" || cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "active rewards")
                {
                    string ctype = "";
                    // The type "none" is turned into an empty ctype. This sends every mode to the
                    // branch that has no CutomerType condition.
                    if (cbCustomerType.SelectedItem.ToString().Trim().ToLower() == "none")
                    {
                        ctype = "";
                    }
                    else
                    {
                        ctype = cbCustomerType.SelectedItem.ToString();
                    }
                    if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "first name")
                    {
                        if (ctype == "")
                        {
                            // Example: with text "Jo" and type none, this appends FirstName like
                            // @SearchText + '%' and IsActive ='True'. The bool concatenates as
                            // "True", and the pattern matches names starting with "Jo", such as
                            // "John".
                            Query =Query +" FirstName like @SearchText + '%' and IsActive ='" + true + "' ";
                        }
                        else
                        {
                            Query = Query + " FirstName like @SearchText + '%' and CutomerType =@CustomerType and IsActive ='" + true + "' ";
                        }
                    }
                    else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "none")
                    {
                        if (ctype == "")
                        {
                            Query = Query + " IsActive ='" + true + "' ";
                        }
                        else
                        {
                            Query =Query + " CutomerType =@CustomerType and IsActive ='" + true + "' ";
                        }
                    }
                    else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "last name")
                    {
                        if (ctype == "")
                        {
                            Query = Query + " LastName like @SearchText + '%' and  IsActive ='" + true + "' ";
                        }
                        else
                        {
                            Query =Query + " LastName like @SearchText + '%' and CutomerType =@CustomerType and IsActive ='" + true + "' ";
                        }
                    }
                    else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "fullname")
                    {
                        if (ctype == "")
                        {
                            Query = Query+ " FullName like @SearchText + '%' and IsActive ='" + true + "' ";
                        }
                        else
                        {
                            Query =Query + " FullName like @SearchText + '%' and CutomerType =@CustomerType and IsActive ='" + true + "' ";
                        }                    
                    
                    }
                    else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "name")
                    {
                        if (ctype == "")
                        {
                            Query =Query + " Name like @SearchText + '%' and IsActive ='" + true + "' ";
                        }
                        else
                        {
                            Query = Query + " Name like @SearchText + '%' and CutomerType =@CustomerType and IsActive ='" + true + "' ";
                        }                    
                    
                    }
                    else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "rewards program number")
                    {
                        if (ctype == "")
                        {
                            Query = Query + " AccountNumber like @SearchText + '%' and IsActive ='" + true + "' ";
                        }
                        else
                        {
                            Query = Query + " AccountNumber like @SearchText + '%' and CutomerType =@CustomerType and IsActive ='" + true + "' ";
                        }
                    
                    }
                    else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "date of expiry")
                    {
                        // The date comes from the picker's Value and not from its Text, so only
                        // the date part is written into the query in the format below.
                        DateTime date = dtSerch.Value;
                        // dtSerch.Text is cleared at the end of this branch, so the label keeps the
                        // chosen date for the finally block below to put back into the picker.
                        lblhidedate.Text = dtSerch.Text;
                        if (ctype == "")
                        {
                            // The date is written into the SQL as text in month/day/year order,
                            // e.g. 03/15/2025, and compared for equality with RCExpiryDate.
                            Query =Query + " RCExpiryDate='" + date.ToString("MM/dd/yyyy") + "' and IsActive ='" + true + "' ";
                        }
                        else
                        {
                            Query = Query +  " RCExpiryDate='" + date.ToString("MM/dd/yyyy") + "' and CutomerType =@CustomerType and IsActive ='" + true + "' ";
                        }
                        dtSerch.Text = "";
                    }
                    else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "active rewards")
                    {
                        // Active rewards ignores both the text box and the picker. It compares
                        // against today, and because of the >= a card expiring today still counts
                        // as active.
                        DateTime date = DateTime.Now;
                        if (ctype == "")
                        {
                            Query = Query +" RCExpiryDate >='" + date.ToString("MM/dd/yyyy") + "' and IsActive ='" + true + "'";
                        }
                        else
                        {
                            Query =Query + " RCExpiryDate >='" + date.ToString("MM/dd/yyyy") + "' and CutomerType =@CustomerType and IsActive ='" + true + "'";
                        }
                        dtSerch.Text = "";
                    }
                    else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "modified from")
                    {
                            // Same handling as date of expiry, but with an open-ended lower bound
                            // on DateModified: the chosen date and every later one match.
                            DateTime date = dtSerch.Value;
                            lblhidedate.Text = dtSerch.Text;
                            if (ctype == "")
                            {
                                Query = Query + " DateModified >='" + date.ToString("MM/dd/yyyy") + "' and IsActive ='" + true + "'";
                            }
                            else
                            {
                                Query = Query + " DateModified >='" + date.ToString("MM/dd/yyyy") + "' and CutomerType =@CustomerType and IsActive ='" + true + "'";
                            }
                            dtSerch.Text = "";
                    }
                    else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "outstanding balance")
                    {
                        // The pattern accepts 1 to 10 digits with an optional 1 to 3 decimal
                        // places. Its lookaheads reject values that are all zeros, such as "000"
                        // or "0.00". For example "150.5" passes, while "-5", "1,000" and "1.2345"
                        // fail.
                        if (!System.Text.RegularExpressions.Regex.IsMatch(txtSearch.Text, @"(?!^0*$)(?!^0*\.0*$)^\d{1,10}(\.\d{1,3})?$")) 
                        {
                            MessageBox.Show("Outstanding Balance should be valid number.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            txtSearch.Focus();
                            return;
                        }
                        if (txtSearch.Text == "0")
                        {
                            MessageBox.Show("Outstanding Balance should be greater than zero.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            txtSearch.Focus();
                            return;
                        }
                        if (ctype == "")
                        {
                            // The HAVING clause keeps customers whose summed PointsValue is at
                            // least the entered amount, e.g. 150 keeps a customer whose entries
                            // total 160. The amount is pasted in as text, and only input that
                            // passed the pattern check above gets this far.
                            Query = Query + " QBListID IN (SELECT CustomerRefListID FROM PointsRegister  GROUP BY CustomerRefListID HAVING SUM(PointsValue) >= " + txtSearch.Text + " ) AND  IsActive ='" + true + "'  and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                        }
                        else
                        {
                            Query = Query + " QBListID IN (SELECT CustomerRefListID FROM PointsRegister  GROUP BY CustomerRefListID HAVING SUM(PointsValue) >= " + txtSearch.Text + " ) AND CutomerType =@CustomerType and IsActive ='" + true + "'  and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                        }
                    }
                    DataSet dsSearchResult = new DataSet();
                    // One connection serves the main query and every per-row balance query below.
                    // It is closed both at the end of the try block and in the finally block.
                    SqlConnection SqlCon = new SqlConnection(DataBasePath);
                    try
                    {
                        SqlCon.Open();
                        // GlobalQuery is saved before Fill, so a query that then fails is still
                        // the one re-run by Search and chkAllFoundOnHandheld.
                        GlobalQuery = Query;
                        // These values are bound to @SearchText and @CustomerType whenever
                        // GlobalQuery is re-run. They must be stored together with GlobalQuery, or
                        // Search and chkAllFoundOnHandheld would run the saved text with other values.
                        searchTextValue = searchText;
                        customerTypeValue = ctype;

                        // The adapter's select command gets the parameters before Fill. Without
                        // them, a query naming @SearchText or @CustomerType would fail.
                        SqlDataAdapter da = new SqlDataAdapter(Query, SqlCon);
                        AddSearchParameters(da.SelectCommand);
                       dsSearchResult.Clear();
                       

                       da.Fill(dsSearchResult);
                        da.Dispose();

                        if (dsSearchResult.Tables[0].Rows.Count != 0)
                        {
                            gvCustomerName.AutoGenerateColumns = false;
                            // ModifiedBalance is not a database column. It is added to the filled
                            // table after the fact and set row by row in the loop below.
                            dsSearchResult.Tables[0].Columns.Add("ModifiedBalance", typeof(string));

                            for (int i = 0; i < dsSearchResult.Tables[0].Rows.Count; i++)
                            {
                                // One extra query per found customer, so a search that finds N
                                // customers makes N more round trips on the same open connection.
                                Query = "Select Sum(PointsValue) from PointsRegister where CustomerRefListID=@CustomerRefListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                da = new SqlDataAdapter(Query, SqlCon);
                                da.SelectCommand.Parameters.AddWithValue("@CustomerRefListID", dsSearchResult.Tables[0].Rows[i]["QBListID"].ToString());
                                DataTable dtBalance = new DataTable();
                                da.Fill(dtBalance);
                                // SUM over no rows returns NULL, and DBNull converts to an empty
                                // string, so a customer with no PointsRegister entries shows a
                                // blank balance. Entries of 100 and -30 show "70".
                                dsSearchResult.Tables[0].Rows[i]["ModifiedBalance"] = dtBalance.Rows[0][0].ToString();
                            }
                            // AutoGenerateColumns was turned off above, so only the grid's
                            // designed columns appear. ModifiedBalance shows only if one of them
                            // is bound to it.
                            gvCustomerName.DataSource = dsSearchResult.Tables[0];
                            // flag is only ever set true in this file. It marks that the grid now
                            // holds search results.
                            flag = true;
                        }
                        else
                        {
                            MessageBox.Show("There are no customers for this '" + cbSerchleast.SelectedItem.ToString() + "'  ", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            chkAllFoundOnHandheld.Visible = false;
                            return;
                        }

                        // CustomerName is set only when exactly one customer was found. After a
                        // search with several results it keeps its previous value.
                        if (dsSearchResult.Tables[0].Rows.Count == 1)
                        {
                            if (flag == true)
                            {
                                DataGridViewSelectedRowCollection s = gvCustomerName.SelectedRows;

                                if (gvCustomerName.RowCount >= 1)
                                {

                                    // The first cell of the first selected row becomes
                                    // CustomerName. chkIsHandeled_Click later binds that value as
                                    // @QBListID.
                                    CustomerName = s[0].Cells[0].Value.ToString();

                                }
                            }
                        }

                        SqlCon.Close();
                    }
                    catch (Exception ex)
                    {
                        chkAllFoundOnHandheld.Visible = false;
                        MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    finally
                    {
                        SqlCon.Close();
                        // This runs on every exit path, including the early return for an empty
                        // result, so the picker always shows the date that was searched.
                        if (lblhidedate.Text != "")
                            dtSerch.Value = Convert.ToDateTime(lblhidedate.Text);
                    }
                }
                else
                {
                    // An empty search box in a text mode hides the bulk check box and warns the
                    // user without touching GlobalQuery, so later re-runs still use the previous
                    // search.
                    chkAllFoundOnHandheld.Visible = false;
                    MessageBox.Show("Enter the data into search Textbox....", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                }

            }
            catch (Exception ex)
            {
                // Catches errors raised while the query is being built, before the inner try, and
                // shows the message.
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Re-runs the last saved search with its saved parameter values and rebuilds the balance
        /// column. It is used to refresh the grid after the bulk IsHandheld update.
        /// </summary>
        private void Search()
        {
            DataSet dsSearchResult = new DataSet();
            SqlConnection SqlCon = new SqlConnection(DataBasePath);
            try
            {
                SqlCon.Open();

                SqlDataAdapter da = new SqlDataAdapter(GlobalQuery, SqlCon);
                AddSearchParameters(da.SelectCommand);
                da.Fill(dsSearchResult);

                // When the re-run finds no rows, the grid keeps its previous DataSource and no
                // message is shown.
                if (dsSearchResult.Tables[0].Rows.Count != 0)
                {
                    gvCustomerName.AutoGenerateColumns = false;
                    dsSearchResult.Tables[0].Columns.Add("ModifiedBalance", typeof(string));

                    for (int i = 0; i < dsSearchResult.Tables[0].Rows.Count; i++)
                    {
                        string Query = "Select Sum(PointsValue) from PointsRegister where CustomerRefListID=@CustomerRefListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                        da = new SqlDataAdapter(Query, SqlCon);
                        da.SelectCommand.Parameters.AddWithValue("@CustomerRefListID", dsSearchResult.Tables[0].Rows[i]["QBListID"].ToString());
                        DataTable dtBalance = new DataTable();
                        da.Fill(dtBalance);
                        dsSearchResult.Tables[0].Rows[i]["ModifiedBalance"] = dtBalance.Rows[0][0].ToString();
                    }
                    gvCustomerName.DataSource = dsSearchResult.Tables[0];
                    flag = true;

                }

                // Same single-row rule as btnSearch_Click: CustomerName is taken from the first
                // selected grid row.
                if (dsSearchResult.Tables[0].Rows.Count == 1)
                {
                    if (flag == true)
                    {
                        DataGridViewSelectedRowCollection s = gvCustomerName.SelectedRows;

                        if (gvCustomerName.RowCount >= 1)
                        {

                            CustomerName = s[0].Cells[0].Value.ToString();

                        }
                    }
                }

                SqlCon.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                SqlCon.Close();
            }

        }

        /// <summary>
        /// Disables the menus and then calls CustomerPanleShow through Invoke, so the panel work
        /// runs on the thread that owns the form. Any exception is discarded.
        /// </summary>
        private void backgroundWorkerCustLoad_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // fileToolStripMenuItem is disabled only when the call comes from another thread.
                // AdminToolStripMenuItem is disabled in either case.
                if (InvokeRequired)
                {
                    fileToolStripMenuItem.Enabled = false;
                }
                AdminToolStripMenuItem.Enabled = false;
                Invoke(new delegateCustomerPanleShow(CustomerPanleShow));
            }
            catch
            {
            }
        }

        private void backgroundWorkerCustLoad_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }


        /// <summary>
        /// Re-enables both menus once the worker finishes, whether DoWork succeeded or swallowed an
        /// exception.
        /// </summary>
        private void backgroundWorkerCustLoad_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            fileToolStripMenuItem.Enabled = true;
            AdminToolStripMenuItem.Enabled = true;
           
        }

        /// <summary>
        /// Switches between the text box and the date picker to match the mode chosen in
        /// cbSerchleast, so that btnSearch_Click reads the right input.
        /// </summary>
        private void cbSerchleast_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "date of expiry")
            {
                txtSearch.Visible = false;
                dtSerch.Enabled = true;
                dtSerch.Visible = true;
                // Clearing the label stops the finally block in btnSearch_Click from putting back
                // a date from an earlier search. The picker then starts at today.
                lblhidedate.Text = "";
                dtSerch.Value =DateTime.Now;
                MessageBox.Show("Select the datetime form Datetime picker,", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "outstanding balance")
            {
                // Outstanding balance keeps whatever is already in the text box. The other text
                // modes clear it in the else branch.
                txtSearch.Visible = true;
                dtSerch.Enabled = false;
                dtSerch.Visible = false;
                MessageBox.Show("Enter the outstanding Balance in Textbox", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtSearch.Focus();
            }
            else 
            {
                // The text is cleared first for every other mode, and the picker is hidden. The
                // checks below then adjust this for the two modes that differ.
                txtSearch.Text = string.Empty;
                txtSearch.Visible = true;
                dtSerch.Enabled = false;
                dtSerch.Visible = false;
                if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "active rewards")
                {
                    // Active rewards hides both inputs because its query uses only today's date.
                    txtSearch.Visible = false;
                    dtSerch.Visible = false;
                }
                else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "modified from")
                {
                    txtSearch.Visible = false;
                    dtSerch.Enabled = true;
                    dtSerch.Visible = true;
                    lblhidedate.Text = "";
                    dtSerch.Value = DateTime.Now;
                    MessageBox.Show("Select the datetime form Datetime picker.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    txtSearch.Visible = true;
                    dtSerch.Enabled = false;
                    dtSerch.Visible = false;
                }
            }
        }

        /// <summary>
        /// Re-runs the saved search and sets IsHandheld to 'true' when the box is checked, or
        /// 'false' when it is cleared, on every customer it returns. It then refreshes the grid.
        /// </summary>
        private void chkAllFoundOnHandheld_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAllFoundOnHandheld.Checked==true)
            {
                // With no saved query, nothing has been searched yet and the box change does not
                // touch the database.
                if (GlobalQuery != "")
                {
                    DataSet dsSearchResult = new DataSet();
                    SqlConnection SqlCon = new SqlConnection(DataBasePath);
                    try
                    {
                        SqlCon.Open();
                        SqlDataAdapter da = new SqlDataAdapter(GlobalQuery, SqlCon);
                        AddSearchParameters(da.SelectCommand);
                        da.Fill(dsSearchResult);
                        if (dsSearchResult.Tables[0].Rows.Count != 0)
                        {

                            // One UPDATE per customer, matched by QBListID and the company
                            // criteria. A result of 40 rows issues 40 separate commands.
                            for (int i = 0; i < dsSearchResult.Tables[0].Rows.Count; i++)
                            {
                                string Query = "Update customer set IsHandheld = 'true' where QBListID=@QBListID  and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                SqlCommand cmd = new SqlCommand(Query, SqlCon);
                                cmd.Parameters.AddWithValue("@QBListID", dsSearchResult.Tables[0].Rows[i]["QBListID"].ToString());
                                cmd.ExecuteNonQuery();
                                cmd.Dispose();
                            }
                            SqlCon.Close();
                            // The connection is closed before Search runs, because Search opens
                            // its own connection.
                            Search(); 
                        }                        

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            else 
            {
                // Mirror of the checked branch: the same rows are re-read and each one's
                // IsHandheld is set to 'false'.
                if (GlobalQuery != "")
                {
                    DataSet dsSearchResult = new DataSet();
                    SqlConnection SqlCon = new SqlConnection(DataBasePath);
                    try
                    {
                        SqlCon.Open();
                        SqlDataAdapter da = new SqlDataAdapter(GlobalQuery, SqlCon);
                        AddSearchParameters(da.SelectCommand);
                        da.Fill(dsSearchResult);
                        if (dsSearchResult.Tables[0].Rows.Count != 0)
                        {

                            for (int i = 0; i < dsSearchResult.Tables[0].Rows.Count; i++)
                            {
                                string Query = "Update customer set IsHandheld = 'false' where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                SqlCommand cmd = new SqlCommand(Query, SqlCon);
                                cmd.Parameters.AddWithValue("@QBListID", dsSearchResult.Tables[0].Rows[i]["QBListID"].ToString());
                                cmd.ExecuteNonQuery();
                                cmd.Dispose();
                            }
                            SqlCon.Close();
                            Search(); 
                        }

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the state of chkIsHandeled to the one customer stored in CustomerName. It does
        /// nothing while CustomerName is empty, which is the case until a search has found exactly
        /// one row.
        /// </summary>
        private void chkIsHandeled_Click(object sender, EventArgs e)
        {
            if (CustomerName != "")
            {
                string Query = "update dbo.customer set customer.IsHandheld=@IsHandheld where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                SqlConnection SqlCon = new SqlConnection(DataBasePath);
                try
                {
                    SqlCon.Open();
                    SqlCommand cmd = new SqlCommand(Query, SqlCon);
                    // The bool is sent as the text "True" or "False", the same values the other
                    // queries here compare against as strings.
                    cmd.Parameters.AddWithValue("@IsHandheld", chkIsHandeled.Checked.ToString());
                    cmd.Parameters.AddWithValue("@QBListID", CustomerName);
                    cmd.ExecuteNonQuery();
                    MessageBox.Show("Data updates successfully.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);


                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                finally
                {
                    SqlCon.Close();
                }
            }
        }

        /// <summary>
        /// Resets the search inputs to the first item of each combo box. GlobalQuery and the grid
        /// are not touched.
        /// </summary>
        private void btnClare_Click(object sender, EventArgs e)
        {
            txtSearch.Text = string.Empty;
            cbCustomerType.SelectedIndex = 0;
            cbCustomerType.Refresh();
            // If this changes the selected index, cbSerchleast_SelectedIndexChanged runs and swaps
            // the visible inputs to fit the first mode.
            cbSerchleast.SelectedIndex = 0;


        }

        private void dtSerch_CloseUp(object sender, EventArgs e)
        {
            
        }

    }
}
