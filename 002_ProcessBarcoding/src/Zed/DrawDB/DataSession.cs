using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Zed.DrawDB
{
    /// <summary>
    /// Opens the draws (readers) of one load and closes whatever is left open on Destroy.
    /// </summary>
    public class DataSession
    {
        private List<DataDraw> m_Draws = new List<DataDraw>();

        public DataDraw CreateDraw(string cnstr, bool isProcedure, string sql, List<SqlParameter> parameters)
        {
            SqlConnection conn = new SqlConnection(cnstr);
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.CommandType = isProcedure ? CommandType.StoredProcedure : CommandType.Text;
            foreach (SqlParameter parameter in parameters)
                cmd.Parameters.Add(parameter);
            conn.Open();
            // CloseConnection ties the connection to the reader, so closing the draw also releases
            // its connection.
            DataDraw dd = new DataDraw(cmd.ExecuteReader(CommandBehavior.CloseConnection));
            m_Draws.Add(dd);
            return dd;
        }

        public void Destroy()
        {
            // Safe to call again: Close skips readers that are already closed, and the list is
            // emptied afterwards.
            foreach (DataDraw dd in m_Draws)
                dd.Close();
            m_Draws.Clear();
        }
    }

    /// <summary>
    /// The rows of one statement, read forward once.
    /// </summary>
    public class DataDraw
    {
        private SqlDataReader m_Reader;

        internal DataDraw(SqlDataReader reader)
        {
            m_Reader = reader;
        }

        public IDataRecord Record
        {
            get { return m_Reader; }
        }

        /// <summary>
        /// Returns false once the rows run out; Record only holds a row after a true result.
        /// </summary>
        public bool Read()
        {
            return m_Reader.Read();
        }

        public void Close()
        {
            if (!m_Reader.IsClosed)
                m_Reader.Close();
        }
    }
}
