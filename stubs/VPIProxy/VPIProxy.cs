// Stand-in for the VPI installer engine's interface (VPIProxy) that Alvovio.Installer.Common calls.
// The engine is not here: its process folder, install mode, cluster selection, option warning
// and solution/option rows come from the XML file that VPIPROXY_SETTINGS names (a VPIRep data set
// with a Settings row; see the example's vpi-install.xml). processDir is relative to that file.
using System;
using System.Collections;
using System.Data;
using System.IO;

namespace VPIProxy
{
    public class g_vpiProxy
    {
        public enum enumVPIINSTALLMODE
        {
            INSTALLMODE_INSTALL = 1,
            INSTALLMODE_UNINSTALL = 2,
            INSTALLMODE_REINSTALL = 3,
            INSTALLMODE_UPGRADE = 4,
            INSTALLMODE_MIXED = 5
        }
    }

    /// <summary>The engine's repository of the product's solutions and options and the host's.</summary>
    public class VPIRep : DataSet
    {
        public VPIRep()
        {
            DataSetName = "VPIRep";
            Tables.Add(new Table<SettingsRow>("Settings", "ProcessDir", "InstallMode", "AllClusterNodesSelected", "OptionWarning"));
            Tables.Add(new Table<ProdSolutionsRow>("ProdSolutions", "ID", "IsInstalled"));
            Tables.Add(new Table<ProdParentSolutionsRow>("ProdParentSolutions", "ID"));
            Tables.Add(new Table<ProdOptionsRow>("ProdOptions", "ID", "SolutionID", "IsInstalled"));
            Tables.Add(new Table<DataRow>("HostSolutions", "ID"));
            Tables.Add(new Table<DataRow>("HostOptions", "ID"));
            Tables.Add(new Table<DataRow>("HostInfo", "IsUpgrade"));
            ProdSolutions.Columns["IsInstalled"].DataType = typeof(bool);
            ProdOptions.Columns["IsInstalled"].DataType = typeof(bool);
        }

        public Table<SettingsRow> Settings { get { return (Table<SettingsRow>)Tables["Settings"]; } }
        public Table<ProdSolutionsRow> ProdSolutions { get { return (Table<ProdSolutionsRow>)Tables["ProdSolutions"]; } }
        public Table<ProdParentSolutionsRow> ProdParentSolutions { get { return (Table<ProdParentSolutionsRow>)Tables["ProdParentSolutions"]; } }
        public Table<ProdOptionsRow> ProdOptions { get { return (Table<ProdOptionsRow>)Tables["ProdOptions"]; } }
        public Table<DataRow> HostSolutions { get { return (Table<DataRow>)Tables["HostSolutions"]; } }
        public Table<DataRow> HostOptions { get { return (Table<DataRow>)Tables["HostOptions"]; } }
        public Table<DataRow> HostInfo { get { return (Table<DataRow>)Tables["HostInfo"]; } }

        public class Table<TRow> : DataTable, IEnumerable where TRow : DataRow
        {
            public Table(string name, params string[] columns) : base(name)
            {
                foreach (string column in columns)
                    Columns.Add(column);
            }

            public TRow this[int index] { get { return (TRow)Rows[index]; } }
            public int Count { get { return Rows.Count; } }
            public IEnumerator GetEnumerator() { return Rows.GetEnumerator(); }
            protected override Type GetRowType() { return typeof(TRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return typeof(TRow) == typeof(DataRow) ? base.NewRowFromBuilder(builder) : (DataRow)Activator.CreateInstance(typeof(TRow), builder);
            }
        }

        public class SettingsRow : DataRow
        {
            public SettingsRow(DataRowBuilder builder) : base(builder) { }
            public string ProcessDir { get { return this["ProcessDir"] as string; } }
            public string InstallMode { get { return this["InstallMode"] as string; } }
            public bool AllClusterNodesSelected { get { return !"false".Equals(this["AllClusterNodesSelected"] as string, StringComparison.OrdinalIgnoreCase); } }
            public string OptionWarning { get { return this["OptionWarning"] as string ?? ""; } }
        }

        public class ProdSolutionsRow : DataRow
        {
            public ProdSolutionsRow(DataRowBuilder builder) : base(builder) { }
            public string ID { get { return (string)this["ID"]; } }
            public bool IsInstalled { get { return !IsNull("IsInstalled") && (bool)this["IsInstalled"]; } set { this["IsInstalled"] = value; } }
        }

        public class ProdParentSolutionsRow : DataRow
        {
            public ProdParentSolutionsRow(DataRowBuilder builder) : base(builder) { }
            public string ID { get { return (string)this["ID"]; } }
        }

        public class ProdOptionsRow : DataRow
        {
            public ProdOptionsRow(DataRowBuilder builder) : base(builder) { }
            public string ID { get { return (string)this["ID"]; } }
            public bool IsInstalled { get { return !IsNull("IsInstalled") && (bool)this["IsInstalled"]; } set { this["IsInstalled"] = value; } }
        }
    }

    public class CVPIProxy
    {
        public const string Setting = "VPIPROXY_SETTINGS";
        private static VPIRep repository;
        private static string settingsPath;

        /// <summary>The engine's repository, read once per process from the settings file.</summary>
        private static VPIRep Repository
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(Setting);
                if (String.IsNullOrEmpty(path))
                    throw new InvalidOperationException("Set " + Setting + " to the VPI stand-in's settings file.");
                path = Path.GetFullPath(path);
                if (repository == null || settingsPath != path)
                {
                    VPIRep rep = new VPIRep();
                    rep.ReadXml(path);
                    repository = rep;
                    settingsPath = path;
                }
                return repository;
            }
        }

        private static VPIRep.SettingsRow Settings
        {
            get { return Repository.Settings[0]; }
        }

        public int getVPIProcessDir(ref string processDir)
        {
            processDir = Path.Combine(Path.GetDirectoryName(settingsPath ?? Path.GetFullPath(Environment.GetEnvironmentVariable(Setting))), Settings.ProcessDir);
            return 0;
        }

        public int GetDataRW(ref DataSet dataSet)
        {
            dataSet = Repository;
            return 0;
        }

        public int getInstallMode()
        {
            return (int)Enum.Parse(typeof(g_vpiProxy.enumVPIINSTALLMODE), Settings.InstallMode);
        }

        public bool allClusterNodesSelected()
        {
            return Settings.AllClusterNodesSelected;
        }

        public int getOptionSpecificWarningMessages(int installMode, ref string message)
        {
            message = Settings.OptionWarning;
            return 0;
        }

        /// <summary>Discovery of a node: the solutions and options that the repository has for the host.</summary>
        public int discoverNode(string hostName, string domainName, ref string state, ref string machine, ref ArrayList solutions,
                                ref ArrayList options, ref string process, ref string message)
        {
            solutions = new ArrayList();
            foreach (DataRow row in Repository.HostSolutions.Rows)
                solutions.Add(row["ID"]);
            options = new ArrayList();
            foreach (DataRow row in Repository.HostOptions.Rows)
                options.Add(row["ID"]);
            machine = hostName + "." + domainName;
            state = "Discovered";
            process = "";
            message = "";
            return 0;
        }
    }
}
