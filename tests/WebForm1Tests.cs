/*
 * Checks a page and a data-reader-to-table converter end to end, against a running site and
 * database. One test fetches the rendered page over HTTP and looks for grid cells. The other two
 * call ConvertDataReaderToDataTable directly with the connection string constant.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using Xunit;

namespace DataReader.Tests
{
    /// <summary>
    /// Runs against the site and the SQL Server stand-in that ./test starts.
    /// </summary>
    public class WebForm1Tests
    {
        private const string Database1 = "Data Source=127.0.0.1;User ID=sa;Password=sa";

        [Fact]
        public void PageShowsTheTableRowsInTheGrid()
        {
            string page = new WebClient().DownloadString("http://127.0.0.1:8080/WebForm1.aspx");

            Assert.Contains("id=\"GridView1\"", page);
            Assert.Contains("<td>1</td><td>Anna</td>", page);
            Assert.Contains("<td>2</td><td>Piotr</td>", page);
            // The third row's empty Name renders as a non-breaking space, matching the DBNull
            // asserted below.
            Assert.Contains("<td>3</td><td>&nbsp;</td>", page);
        }

        [Fact]
        public void ConvertReturnsTheRowsWithTheResultColumns()
        {
            DataTable table = new WebForm1().ConvertDataReaderToDataTable("SELECT * FROM [Table]", Database1);

            Assert.Equal("Data", table.TableName);
            // Column types must follow the result columns, so Id comes through as long.
            Assert.Equal(typeof(long), table.Columns["Id"].DataType);
            Assert.Equal(typeof(string), table.Columns["Name"].DataType);
            Assert.Equal(3, table.Rows.Count);
            Assert.Equal("Piotr", table.Rows[1]["Name"]);
            Assert.Equal(DBNull.Value, table.Rows[2]["Name"]);
            // Rows must be Unchanged, not Added, so the returned table carries no pending changes.
            Assert.Equal(DataRowState.Unchanged, table.Rows[0].RowState);
        }

        [Fact]
        public void ConvertThrowsOnABadQuery()
        {
            // A query on a missing table must let the SqlException escape rather than return an
            // empty table.
            Assert.Throws<SqlException>(() => new WebForm1().ConvertDataReaderToDataTable("SELECT * FROM [Missing]", Database1));
        }
    }
}
