/*
 * A typed DataSet that holds one table, WizardDialogConfiguration, with four string columns. The
 * constructor adds that table, so the WizardDialogConfiguration property can fetch it by name.
 * Each row reads and writes its columns by name through typed properties and has an IsXNull check
 * for each column.
 */
using System.Data;
using CommonUtility;

namespace FormContainer
{
    /// <summary>
    /// The GUI container's configuration file: the assembly and resource set that hold the
    /// wizard's header and caption images.
    /// </summary>
    public class WizardLayout : DataSet
    {
        public WizardLayout()
        {
            DataSetName = "WizardLayout";
            // The table has to be added here because the accessor below only looks it up by name;
            // if it were missing, Tables[name] would return null and so would the property.
            Tables.Add(new WizardDialogConfigurationDataTable());
        }

        public WizardDialogConfigurationDataTable WizardDialogConfiguration
        {
            get { return (WizardDialogConfigurationDataTable)Tables["WizardDialogConfiguration"]; }
        }

        public class WizardDialogConfigurationDataTable : TypedTable<WizardDialogConfigurationRow>
        {
            public WizardDialogConfigurationDataTable()
                : base("WizardDialogConfiguration", "ConfigDllName", typeof(string), "ConfigDllResxName", typeof(string),
                       "HeaderImageID", typeof(string), "CaptionImageID", typeof(string))
            {
            }
        }

        public class WizardDialogConfigurationRow : DataRow
        {
            /// <summary>
            /// Only code in this assembly can call this constructor. Rows get their DataRowBuilder
            /// from the table's row creation, so build rows through the table rather than creating
            /// them directly.
            /// </summary>
            internal WizardDialogConfigurationRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// A DBNull value cannot be cast to string, so reading a column that is null throws;
            /// call the matching IsXNull method before reading.
            /// </summary>
            public string ConfigDllName { get { return (string)this["ConfigDllName"]; } set { this["ConfigDllName"] = value; } }
            public string ConfigDllResxName { get { return (string)this["ConfigDllResxName"]; } set { this["ConfigDllResxName"] = value; } }
            public string HeaderImageID { get { return (string)this["HeaderImageID"]; } set { this["HeaderImageID"] = value; } }
            public string CaptionImageID { get { return (string)this["CaptionImageID"]; } set { this["CaptionImageID"] = value; } }
            public bool IsConfigDllNameNull() { return IsNull("ConfigDllName"); }
            public bool IsConfigDllResxNameNull() { return IsNull("ConfigDllResxName"); }
            public bool IsHeaderImageIDNull() { return IsNull("HeaderImageID"); }
            public bool IsCaptionImageIDNull() { return IsNull("CaptionImageID"); }
        }
    }
}
