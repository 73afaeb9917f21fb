using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;

namespace ProcessBarcoding.BarcodingProcess
{
    /// <summary>
    /// Column = value pairs that a load matches.
    /// </summary>
    public class SqlKeyCollection : Dictionary<string, object>
    {
    }

    /// <summary>
    /// The column names a load reads; none means every column.
    /// </summary>
    public class WordCollection : List<string>
    {
        public WordCollection(string[] words)
        {
            if (words != null)
                AddRange(words);
        }
    }

    public class SqlStructure
    {
        public string SqlQuery;

        public SqlStructure(string sqlQuery)
        {
            SqlQuery = sqlQuery;
        }
    }

    /// <summary>
    /// The generated half of the Zed business objects: each XDo reads table X (its name without
    /// "Do"), holds the columns of one row and the objects of the rows it loads.
    /// </summary>
    public class BusinessObject : Collection<BusinessObject>
    {
        protected List<SqlParameter> m_CmdParameters = new List<SqlParameter>();
        protected bool isLoaded = false;
        private string m_Where = string.Empty;
        private Dictionary<string, object> m_Fields = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string column]
        {
            get
            {
                object value;
                return m_Fields.TryGetValue(column, out value) ? value : null;
            }
        }

        protected Zed.DrawDB.DataSession GetDrawSession()
        {
            return new Zed.DrawDB.DataSession();
        }

        /// <summary>
        /// Turns the keys into the WHERE clause and its parameters.
        /// </summary>
        protected void get_DataHandler(SqlKeyCollection where)
        {
            m_CmdParameters = new List<SqlParameter>();
            m_Where = string.Empty;
            if (where == null)
                return;
            foreach (KeyValuePair<string, object> key in where)
            {
                string name = "@p" + m_CmdParameters.Count;
                m_Where += (m_Where.Length == 0 ? " WHERE [" : " AND [") + key.Key + "] = " + name;
                m_CmdParameters.Add(new SqlParameter(name, key.Value ?? DBNull.Value));
            }
        }

        protected SqlStructure BuildSqlStatement()
        {
            return BuildSqlStatement(new WordCollection(null), 0);
        }

        protected SqlStructure BuildSqlStatement(WordCollection fields, int limit)
        {
            string table = GetType().Name.Substring(0, GetType().Name.Length - "Do".Length);
            string columns = fields.Count == 0 ? "*" : "[" + string.Join("], [", fields.ToArray()) + "]";
            if (limit > 0)
                m_CmdParameters.Add(new SqlParameter("@limit", limit));
            return new SqlStructure("SELECT " + (limit > 0 ? "TOP (@limit) " : "") + columns + " FROM [" + table + "]" + m_Where);
        }

        internal void get_DataFromReader(Zed.DrawDB.DataDraw dd)
        {
            for (int i = 0; i < dd.Record.FieldCount; i++)
                m_Fields[dd.Record.GetName(i)] = dd.Record.GetValue(i);
        }

        /// <summary>
        /// Each class overrides the loaders that its table is read with.
        /// </summary>
        public virtual void Load_ByField(SqlKeyCollection where, string cnstr)
        {
        }

        public virtual void Load_All(SqlKeyCollection where, int limit, string cnstr, params string[] fields)
        {
        }
    }

    public partial class BarcodeInvoicesItemDo : BusinessObject { }
    public partial class BarcodingParameterDo : BusinessObject { }
    public partial class CustomerInvoicePickListListDo : BusinessObject { }
    public partial class PhysCountPickListListDo : BusinessObject { }
    public partial class PhysCountPickListDo : BusinessObject { }
    public partial class ProductDo : BusinessObject { }
    public partial class QtyCreditDKDo : BusinessObject { }
    public class CustomerInvoicePickListDo : BusinessObject { }
}
