/*
 * Carries the state of the HTML content page in two typed tables. One holds the file to show
 * together with its save-option flag, and the other holds status messages. The constructor creates
 * no tables; InitializeRepository adds them, and until it runs the two table properties return
 * null.
 */
using System.Data;
using CommonUtility;

namespace Alvovio.Wizards.CommonPages
{
    /// <summary>
    /// The HTML page's data: the file it shows, whether it offers to save it, and the status line.
    /// </summary>
    public class HtmlContentPageRepository : DataSet
    {
        public HtmlContentPageRepository()
        {
            DataSetName = "HtmlContentPageRepository";
        }

        /// <summary>Creates the tables, once.</summary>
        public void InitializeRepository()
        {
            // Because of this count check, a second call adds nothing. The check would also skip
            // both tables if any other table had been added first.
            if (Tables.Count == 0)
            {
                Tables.Add(new HtmlContentInfoDataTable());
                Tables.Add(new ShowStatusDataTable());
            }
        }

        public HtmlContentInfoDataTable HtmlContentInfo { get { return (HtmlContentInfoDataTable)Tables["HtmlContentInfo"]; } }
        public ShowStatusDataTable ShowStatus { get { return (ShowStatusDataTable)Tables["ShowStatus"]; } }

        public class HtmlContentInfoDataTable : TypedTable<HtmlContentInfoRow>
        {
            public HtmlContentInfoDataTable() : base("HtmlContentInfo", "HtmlFileLocation", typeof(string), "ShowFileSaveOption", typeof(bool)) { }

            public HtmlContentInfoRow AddHtmlContentInfoRow(string htmlFileLocation, bool showFileSaveOption)
            {
                return AddRow(htmlFileLocation, showFileSaveOption);
            }
        }

        public class HtmlContentInfoRow : DataRow
        {
            internal HtmlContentInfoRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// These getters use hard casts, so reading a column that holds DBNull throws.
            /// IsShowFileSaveOptionNull lets a caller test the flag before reading it.
            /// </summary>
            public string HtmlFileLocation { get { return (string)this["HtmlFileLocation"]; } set { this["HtmlFileLocation"] = value; } }
            public bool ShowFileSaveOption { get { return (bool)this["ShowFileSaveOption"]; } set { this["ShowFileSaveOption"] = value; } }
            public bool IsShowFileSaveOptionNull() { return IsNull("ShowFileSaveOption"); }
        }

        public class ShowStatusDataTable : TypedTable<ShowStatusRow>
        {
            public ShowStatusDataTable() : base("ShowStatus", "StatusMessage", typeof(string)) { }

            public ShowStatusRow AddShowStatusRow(string statusMessage)
            {
                return AddRow(statusMessage);
            }
        }

        public class ShowStatusRow : DataRow
        {
            internal ShowStatusRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// This getter is also a hard cast, so IsStatusMessageNull is the way to test a row for
            /// a missing message before reading it.
            /// </summary>
            public string StatusMessage { get { return (string)this["StatusMessage"]; } set { this["StatusMessage"] = value; } }
            public bool IsStatusMessageNull() { return IsNull("StatusMessage"); }
        }
    }
}
