/*
 * Defines a DataSet with four single-column tables, all added in the constructor: Workflow holds
 * the product prefix, WelcomeFile and FinishFile a file name each, and LicenseFile a file
 * location. WelcomeFile and FinishFile share the row class FileNameRow, so code that reads a
 * page's file works on rows of either table alike.
 */
using System.Data;
using CommonUtility;

namespace Alvovio.Installer.Common
{
    /// <summary>
    /// DefaultStep's repository: the product prefix of the workflow and the welcome, licence and
    /// finish pages chosen for it.
    /// </summary>
    public class DefaultStepRepository : DataSet
    {
        /// <summary>
        /// Adding all four tables here means each property below finds its table by name without a
        /// separate setup call.
        /// </summary>
        public DefaultStepRepository()
        {
            this.DataSetName = "DefaultStepRepository";
            this.Tables.Add(new WorkflowDataTable());
            this.Tables.Add(new WelcomeFileDataTable());
            this.Tables.Add(new LicenseFileDataTable());
            this.Tables.Add(new FinishFileDataTable());
        }

        public WorkflowDataTable Workflow
        {
            get
            {
                return (WorkflowDataTable)this.Tables["Workflow"];
            }
        }

        public WelcomeFileDataTable WelcomeFile
        {
            get
            {
                return (WelcomeFileDataTable)this.Tables["WelcomeFile"];
            }
        }

        public LicenseFileDataTable LicenseFile
        {
            get
            {
                return (LicenseFileDataTable)this.Tables["LicenseFile"];
            }
        }

        public FinishFileDataTable FinishFile
        {
            get
            {
                return (FinishFileDataTable)this.Tables["FinishFile"];
            }
        }

        /// <summary>
        /// Has no add method of its own; its single column is ProductPrefix.
        /// </summary>
        public class WorkflowDataTable : TypedTable<WorkflowRow>
        {
            public WorkflowDataTable()
                : base("Workflow", "ProductPrefix", typeof(string))
            {
            }
        }

        public class WorkflowRow : DataRow
        {
            internal WorkflowRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public string ProductPrefix
            {
                get
                {
                    // Returns an empty string, not null, when the column holds DBNull; for
                    // example, an unset prefix reads as "".
                    return this["ProductPrefix"] as string ?? "";
                }
                set
                {
                    this["ProductPrefix"] = value;
                }
            }
        }

        /// <summary>
        /// Uses FileNameRow rather than a class of its own, so its rows and FinishFile's rows are
        /// the same type.
        /// </summary>
        public class WelcomeFileDataTable : TypedTable<FileNameRow>
        {
            public WelcomeFileDataTable()
                : base("WelcomeFile", "FileName", typeof(string))
            {
            }

            public FileNameRow AddWelcomeFileRow(string fileName)
            {
                return this.AddRow(fileName);
            }
        }

        /// <summary>The row of the welcome and finish pages' tables: the page's file.</summary>
        public class FileNameRow : DataRow
        {
            internal FileNameRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public string FileName
            {
                get
                {
                    // Unlike ProductPrefix, this casts, so an unset FileName throws
                    // InvalidCastException.
                    return (string)this["FileName"];
                }
                set
                {
                    this["FileName"] = value;
                }
            }
        }

        /// <summary>
        /// Its column is FileLocation, not FileName, so it has its own row class, LicenseFileRow.
        /// </summary>
        public class LicenseFileDataTable : TypedTable<LicenseFileRow>
        {
            public LicenseFileDataTable()
                : base("LicenseFile", "FileLocation", typeof(string))
            {
            }

            public LicenseFileRow AddLicenseFileRow(string fileLocation)
            {
                return this.AddRow(fileLocation);
            }
        }

        public class LicenseFileRow : DataRow
        {
            internal LicenseFileRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public string FileLocation
            {
                get
                {
                    // Throws InvalidCastException on DBNull, as FileName does.
                    return (string)this["FileLocation"];
                }
                set
                {
                    this["FileLocation"] = value;
                }
            }
        }

        /// <summary>
        /// Its table name must differ from WelcomeFile's, since a DataSet rejects two tables of the
        /// same name, even though both tables share the FileName column and the FileNameRow class.
        /// </summary>
        public class FinishFileDataTable : TypedTable<FileNameRow>
        {
            public FinishFileDataTable()
                : base("FinishFile", "FileName", typeof(string))
            {
            }

            public FileNameRow AddFinishFileRow(string fileName)
            {
                return this.AddRow(fileName);
            }
        }
    }
}
