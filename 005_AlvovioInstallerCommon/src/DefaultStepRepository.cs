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
        public DefaultStepRepository()
        {
            DataSetName = "DefaultStepRepository";
            Tables.Add(new WorkflowDataTable());
            Tables.Add(new WelcomeFileDataTable());
            Tables.Add(new LicenseFileDataTable());
            Tables.Add(new FinishFileDataTable());
        }

        public WorkflowDataTable Workflow { get { return (WorkflowDataTable)Tables["Workflow"]; } }
        public WelcomeFileDataTable WelcomeFile { get { return (WelcomeFileDataTable)Tables["WelcomeFile"]; } }
        public LicenseFileDataTable LicenseFile { get { return (LicenseFileDataTable)Tables["LicenseFile"]; } }
        public FinishFileDataTable FinishFile { get { return (FinishFileDataTable)Tables["FinishFile"]; } }

        public class WorkflowDataTable : TypedTable<WorkflowRow>
        {
            public WorkflowDataTable() : base("Workflow", "ProductPrefix", typeof(string)) { }
            public WorkflowRow AddWorkflowRow(string productPrefix) { return AddRow(productPrefix); }
        }

        public class WorkflowRow : DataRow
        {
            internal WorkflowRow(DataRowBuilder builder) : base(builder) { }
            public string ProductPrefix { get { return this["ProductPrefix"] as string ?? ""; } set { this["ProductPrefix"] = value; } }
        }

        public class WelcomeFileDataTable : TypedTable<WelcomeFileRow>
        {
            public WelcomeFileDataTable() : base("WelcomeFile", "FileName", typeof(string)) { }
            public WelcomeFileRow AddWelcomeFileRow(string fileName) { return AddRow(fileName); }
        }

        public class WelcomeFileRow : DataRow
        {
            internal WelcomeFileRow(DataRowBuilder builder) : base(builder) { }
            public string FileName { get { return (string)this["FileName"]; } set { this["FileName"] = value; } }
        }

        public class LicenseFileDataTable : TypedTable<LicenseFileRow>
        {
            public LicenseFileDataTable() : base("LicenseFile", "FileLocation", typeof(string)) { }
            public LicenseFileRow AddLicenseFileRow(string fileLocation) { return AddRow(fileLocation); }
        }

        public class LicenseFileRow : DataRow
        {
            internal LicenseFileRow(DataRowBuilder builder) : base(builder) { }
            public string FileLocation { get { return (string)this["FileLocation"]; } set { this["FileLocation"] = value; } }
        }

        public class FinishFileDataTable : TypedTable<FinishFileRow>
        {
            public FinishFileDataTable() : base("FinishFile", "FileName", typeof(string)) { }
            public FinishFileRow AddFinishFileRow(string fileName) { return AddRow(fileName); }
        }

        public class FinishFileRow : DataRow
        {
            internal FinishFileRow(DataRowBuilder builder) : base(builder) { }
            public string FileName { get { return (string)this["FileName"]; } set { this["FileName"] = value; } }
        }
    }
}
