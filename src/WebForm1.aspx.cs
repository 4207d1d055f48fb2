/*
 * Code-behind for a page whose load handler does nothing. Its one working method runs a query
 * through a data reader, builds an empty DataTable named Data from the reader's schema, copies
 * every row into it and returns it. The connection is closed in a finally block on every path.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace DataReader
{
    public partial class WebForm1 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Builds a DataTable named "Data" whose columns follow the reader's schema, reading
        /// the query's rows over the myConnection connection string.
        /// </summary>
        public DataTable ConvertDataReaderToDataTable(String query, string myConnection)
        {

            SqlConnection conn = new SqlConnection(myConnection);

            try
            {
                try
                {
                    conn.Open();
                }
                catch (Exception ex)
                {

                }

                using (SqlCommand sqlCmd = new SqlCommand(query, conn))
                {
                    SqlDataReader sqlReader = null;

                    // ConnectionTimeout is in seconds, so Connect Timeout=30 also gives the
                    // command 30 seconds to run.
                    sqlCmd.CommandTimeout = conn.ConnectionTimeout;

                    //nie zmieniaj tego makaronu
                    using (SqlDataAdapter adapter = new SqlDataAdapter(sqlCmd))
                    {
                        DataTable dataTableToExport = new DataTable("Data");
                        DataTable dataTableSchema   = new DataTable("Schema");

                        // ExecuteReader needs an open connection; if Open failed above, this
                        // throws and the exception leaves through the rethrow below.
                        sqlReader = sqlCmd.ExecuteReader();

                        if (sqlReader != null)
                        {
                            // The schema table holds one row per result column, in result order,
                            // so the DataTable columns line up with the reader ordinals.
                            dataTableSchema = sqlReader.GetSchemaTable();

                            foreach (DataRow drow in dataTableSchema.Rows)
                            {
                                // Schema column 0 gives the column name and column 12 the .NET type
                                // name; a duplicate column name in the result makes Add throw.
                                dataTableToExport.Columns.Add(drow.ItemArray[0].ToString(), Type.GetType(drow.ItemArray[12].ToString()));
                            }

                            while (sqlReader.Read())
                            {
                                var values = new object[sqlReader.FieldCount];
                                for (var i = 0; i < sqlReader.FieldCount; i++)
                                {
                                    // A SQL NULL arrives as DBNull.Value rather than null, so it
                                    // is copied into the row as DBNull.
                                    if (sqlReader[i] != null)
                                    {
                                        values[i] = sqlReader[i];
                                    }
                                }

                                // With no primary key on the table, LoadDataRow always appends a
                                // new row; passing true accepts changes, so rows end Unchanged.
                                dataTableToExport.LoadDataRow(values, true);
                            }

                            sqlReader.Close();
                        }

                        return dataTableToExport;
                    }
                }
            }
            catch (Exception e)
            {
                // A bare throw keeps the original stack trace, and the finally block still closes
                // the connection.
                throw;
            }
            finally
            {
                // Close on a connection that never opened does nothing.
                conn.Close();
            }
        }
    }
}
