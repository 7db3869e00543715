/*
 * Holds the vCenter steps' state as typed tables. The constructor only names the DataSet, and
 * InitializeRepository must run before the table properties return anything but null, because each
 * property looks its table up by name in Tables. Every row class wraps its columns in properties
 * whose getters either cast, which throws on an unset (DBNull) value, or use as string, which
 * yields null. PageAttributes stands apart: one static table serves every instance and is never
 * placed in Tables. The event argument classes pair a row with the DataRowAction that changed it.
 */
using System;
using System.Data;
using CommonUtility;

namespace Alvovio.VCSControl
{
    /// <summary>
    /// The vCenter steps' shared repository: one row per table, made by InitializeRepository, but
    /// FilePath, which gathers a row per file. PageAttributes is the one table that the vCenter
    /// pages (UserInputPageRepository) write and the steps read.
    /// </summary>
    public partial class VCenterConfigRepository
    {
        /// <summary>
        /// These handler types take the row-change event classes below, which carry the typed row
        /// and the DataRowAction of the change.
        /// </summary>
        public delegate void PluginRegisterRowChangeEventHandler(object sender, PluginRegisterRowChangeEvent e);
        public delegate void vCenterInventoryRowChangeEventHandler(object sender, vCenterInventoryRowChangeEvent e);
        public delegate void vCenterDetailsRowChangeEventHandler(object sender, vCenterDetailsRowChangeEvent e);

        /// <summary>
        /// Adds no tables, so Tables.Count stays 0 until InitializeRepository runs; that method's
        /// guard tests exactly this.
        /// </summary>
        public VCenterConfigRepository()
        {
            this.DataSetName = "VCenterConfigRepository";
        }

        /// <summary>Creates the tables and their rows, once.</summary>
        public void InitializeRepository()
        {
            // Returning when any table exists makes a second call harmless; without this check,
            // adding a table whose name is already in Tables would throw DuplicateNameException.
            if (this.Tables.Count > 0)
                return;
            this.Tables.Add(new PluginRegisterDataTable());
            this.Tables.Add(new vCenterInventoryDataTable());
            this.Tables.Add(new vCenterDetailsDataTable());
            this.Tables.Add(new InstallModeDataTable());
            this.Tables.Add(new SkipPluginRegistrationDataTable());
            this.Tables.Add(new SRMDetailsDataTable());
            this.Tables.Add(new GuestStateDataTable());
            this.Tables.Add(new GuestDetailsDataTable());
            this.Tables.Add(new HostInfoDataTable());
            // FilePath is left empty, to take one row per path through AddFilePathRow, and
            // HostInfo also starts with no row.
            this.Tables.Add(new FilePathDataTable());
            // Each starting row is given false or empty strings rather than nothing, so a getter
            // that casts to bool finds a value on its first read.
            PluginRegister.AddPluginRegisterRow(false);
            vCenterInventory.AddvCenterInventoryRow(false, false, false);
            vCenterDetails.AddvCenterDetailsRow("", "", "", "", "");
            // Mode starts at 1, the install value named in INSTALL_MODE's summary; 5 there means
            // deleting the plug-in.
            InstallMode.AddInstallModeRow(1);
            SkipPluginRegistration.AddSkipPluginRegistrationRow(false);
            SRMDetails.AddSRMDetailsRow("", "", "", false);
            GuestState.AddGuestStateRow(false);
            GuestDetails.AddGuestDetailsRow("", "", "", false);
            // The shared table outlives any one repository, so a row, with vCenterDetailsUpdated
            // false and VMSelection true, is added only when the table is empty; later
            // initializations keep whatever the pages wrote.
            if (PageAttributes.Count == 0)
                PageAttributes.AddPageAttributesRow(false, true);
        }

        /// <summary>
        /// Like the properties below, this returns null until InitializeRepository has added the
        /// table, because the Tables indexer yields null for an unknown name.
        /// </summary>
        public PluginRegisterDataTable PluginRegister
        {
            get
            {
                return (PluginRegisterDataTable)this.Tables["PluginRegister"];
            }
        }

        public vCenterInventoryDataTable vCenterInventory
        {
            get
            {
                return (vCenterInventoryDataTable)this.Tables["vCenterInventory"];
            }
        }

        public vCenterDetailsDataTable vCenterDetails
        {
            get
            {
                return (vCenterDetailsDataTable)this.Tables["vCenterDetails"];
            }
        }

        public InstallModeDataTable InstallMode
        {
            get
            {
                return (InstallModeDataTable)this.Tables["InstallMode"];
            }
        }

        public SkipPluginRegistrationDataTable SkipPluginRegistration
        {
            get
            {
                return (SkipPluginRegistrationDataTable)this.Tables["SkipPluginRegistration"];
            }
        }

        public SRMDetailsDataTable SRMDetails
        {
            get
            {
                return (SRMDetailsDataTable)this.Tables["SRMDetails"];
            }
        }

        public GuestStateDataTable GuestState
        {
            get
            {
                return (GuestStateDataTable)this.Tables["GuestState"];
            }
        }

        public GuestDetailsDataTable GuestDetails
        {
            get
            {
                return (GuestDetailsDataTable)this.Tables["GuestDetails"];
            }
        }

        /// <summary>
        /// HostInfo is added to Tables but given no row, so this property returns an empty table
        /// after initialization.
        /// </summary>
        public HostInfoDataTable HostInfo
        {
            get
            {
                return (HostInfoDataTable)this.Tables["HostInfo"];
            }
        }

        public FilePathDataTable FilePath
        {
            get
            {
                return (FilePathDataTable)this.Tables["FilePath"];
            }
        }

        /// <summary>
        /// Being static, this table is shared by every VCenterConfigRepository and
        /// UserInputPageRepository. It is not added to Tables, so DataSet-wide operations such as
        /// Clear or WriteXml on a repository leave it alone.
        /// </summary>
        internal static readonly PageAttributesDataTable SharedPageAttributes = new PageAttributesDataTable();
        public PageAttributesDataTable PageAttributes
        {
            get
            {
                return SharedPageAttributes;
            }
        }

        public partial class PluginRegisterDataTable
        {
            private DataColumn columnIsAuthenticationSuccess;
            private PluginRegisterRowChangeEventHandler o, p, q, r;

            /// <summary>
            /// TableName is set before the table joins a DataSet, because the repository's
            /// PluginRegister property finds the table by that name.
            /// </summary>
            public PluginRegisterDataTable()
            {
                this.TableName = "PluginRegister";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Counts every row in Rows, including rows marked deleted whose deletion has not yet
            /// been accepted.
            /// </summary>
            public int Count
            {
                get
                {
                    return this.Rows.Count;
                }
            }

            /// <summary>
            /// The cast holds only if the table creates PluginRegisterRow rows; an index at or past
            /// Count throws IndexOutOfRangeException.
            /// </summary>
            public PluginRegisterRow this[int index]
            {
                get
                {
                    return (PluginRegisterRow)this.Rows[index];
                }
            }
        }

        public class PluginRegisterRow : DataRow
        {
            /// <summary>
            /// Internal, so only code in this assembly, such as a table building rows from a
            /// DataRowBuilder, constructs these rows.
            /// </summary>
            internal PluginRegisterRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public bool IsAuthenticationSuccess
            {
                get
                {
                    // As with every bool getter here, the cast throws InvalidCastException if the
                    // column holds DBNull rather than a value.
                    return (bool)this["IsAuthenticationSuccess"];
                }
                set
                {
                    this["IsAuthenticationSuccess"] = value;
                }
            }
        }

        /// <summary>
        /// Carries the changed row and what happened to it, such as Add, Change or Delete, for
        /// PluginRegisterRowChangeEventHandler.
        /// </summary>
        public class PluginRegisterRowChangeEvent : EventArgs
        {
            public PluginRegisterRowChangeEvent(PluginRegisterRow row, DataRowAction action)
            {
                this.Row = row;
                this.Action = action;
            }

            public PluginRegisterRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        /// <summary>
        /// Three flags for connection, plug-in registration and discovery; each getter casts, so
        /// each column needs a value before it is read.
        /// </summary>
        public class vCenterInventoryRow : DataRow
        {
            internal vCenterInventoryRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public bool IsConnectSuccess
            {
                get
                {
                    return (bool)this["IsConnectSuccess"];
                }
                set
                {
                    this["IsConnectSuccess"] = value;
                }
            }

            public bool IsPluginRegistered
            {
                get
                {
                    return (bool)this["IsPluginRegistered"];
                }
                set
                {
                    this["IsPluginRegistered"] = value;
                }
            }

            public bool IsDiscoveryComplete
            {
                get
                {
                    return (bool)this["IsDiscoveryComplete"];
                }
                set
                {
                    this["IsDiscoveryComplete"] = value;
                }
            }
        }

        /// <summary>
        /// Same pairing of typed row and DataRowAction, for vCenterInventoryRowChangeEventHandler.
        /// </summary>
        public class vCenterInventoryRowChangeEvent : EventArgs
        {
            public vCenterInventoryRowChangeEvent(vCenterInventoryRow row, DataRowAction action)
            {
                this.Row = row;
                this.Action = action;
            }

            public vCenterInventoryRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public class vCenterDetailsRow : DataRow
        {
            internal vCenterDetailsRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// The string getters here use as, so an unset (DBNull) column comes back as null
            /// rather than throwing; the starting row is given empty strings instead.
            /// </summary>
            public string appControlServerIP
            {
                get
                {
                    return this["appControlServerIP"] as string;
                }
                set
                {
                    this["appControlServerIP"] = value;
                }
            }

            public string vCenterIP
            {
                get
                {
                    return this["vCenterIP"] as string;
                }
                set
                {
                    this["vCenterIP"] = value;
                }
            }

            public string vCenterPort
            {
                get
                {
                    return this["vCenterPort"] as string;
                }
                set
                {
                    this["vCenterPort"] = value;
                }
            }

            public string Username
            {
                get
                {
                    return this["Username"] as string;
                }
                set
                {
                    this["Username"] = value;
                }
            }

            public string Password
            {
                get
                {
                    return this["Password"] as string;
                }
                set
                {
                    this["Password"] = value;
                }
            }
        }

        /// <summary>
        /// Same pairing of typed row and DataRowAction, for vCenterDetailsRowChangeEventHandler.
        /// </summary>
        public class vCenterDetailsRowChangeEvent : EventArgs
        {
            public vCenterDetailsRowChangeEvent(vCenterDetailsRow row, DataRowAction action)
            {
                this.Row = row;
                this.Action = action;
            }

            public vCenterDetailsRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        /// <summary>
        /// The table name, then one column name and type pair; AddInstallModeRow passes its value
        /// for that column.
        /// </summary>
        public class InstallModeDataTable : TypedTable<InstallModeRow>
        {
            public InstallModeDataTable()
                : base("InstallMode", "Mode", typeof(int))
            {
            }

            /// <summary>
            /// Starts with one row of Mode 1 from InitializeRepository; further calls add more
            /// rows, not replace the first.
            /// </summary>
            public InstallModeRow AddInstallModeRow(int mode)
            {
                return this.AddRow(mode);
            }
        }

        public class InstallModeRow : DataRow
        {
            internal InstallModeRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// Unboxes to int, so DBNull throws; INSTALL_MODE values must be cast to int before
            /// they are stored here.
            /// </summary>
            public int Mode
            {
                get
                {
                    return (int)this["Mode"];
                }
                set
                {
                    this["Mode"] = value;
                }
            }
        }

        public class SkipPluginRegistrationDataTable : TypedTable<SkipPluginRegistrationRow>
        {
            public SkipPluginRegistrationDataTable()
                : base("SkipPluginRegistration", "Skip", typeof(bool))
            {
            }

            /// <summary>
            /// InitializeRepository adds one row with Skip false.
            /// </summary>
            public SkipPluginRegistrationRow AddSkipPluginRegistrationRow(bool skip)
            {
                return this.AddRow(skip);
            }
        }

        public class SkipPluginRegistrationRow : DataRow
        {
            internal SkipPluginRegistrationRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public bool Skip
            {
                get
                {
                    return (bool)this["Skip"];
                }
                set
                {
                    this["Skip"] = value;
                }
            }
        }

        public class SRMDetailsDataTable : TypedTable<SRMDetailsRow>
        {
            /// <summary>
            /// Four columns, in the order in which AddSRMDetailsRow passes ip, user, password and
            /// the flag; the starting row has three empty strings and false.
            /// </summary>
            public SRMDetailsDataTable()
                : base("SRMDetails", "AppHaConsoleIP", typeof(string), "AppHaConsoleUser", typeof(string), "AppHaConsolePassword", typeof(string), "IsConfigureSuccess", typeof(bool))
            {
            }

            public SRMDetailsRow AddSRMDetailsRow(string ip, string user, string password, bool isConfigureSuccess)
            {
                return this.AddRow(ip, user, password, isConfigureSuccess);
            }
        }

        public class SRMDetailsRow : DataRow
        {
            internal SRMDetailsRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public string AppHaConsoleIP
            {
                get
                {
                    return this["AppHaConsoleIP"] as string;
                }
                set
                {
                    this["AppHaConsoleIP"] = value;
                }
            }

            public string AppHaConsoleUser
            {
                get
                {
                    return this["AppHaConsoleUser"] as string;
                }
                set
                {
                    this["AppHaConsoleUser"] = value;
                }
            }

            public string AppHaConsolePassword
            {
                get
                {
                    return this["AppHaConsolePassword"] as string;
                }
                set
                {
                    this["AppHaConsolePassword"] = value;
                }
            }

            public bool IsConfigureSuccess
            {
                get
                {
                    return (bool)this["IsConfigureSuccess"];
                }
                set
                {
                    this["IsConfigureSuccess"] = value;
                }
            }
        }

        public class GuestStateDataTable : TypedTable<GuestStateRow>
        {
            /// <summary>
            /// One flag column, IsPreRepairHadRunning, which starts false in InitializeRepository.
            /// </summary>
            public GuestStateDataTable()
                : base("GuestState", "IsPreRepairHadRunning", typeof(bool))
            {
            }

            public GuestStateRow AddGuestStateRow(bool isPreRepairHadRunning)
            {
                return this.AddRow(isPreRepairHadRunning);
            }
        }

        public class GuestStateRow : DataRow
        {
            internal GuestStateRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// Set to false by InitializeRepository's starting row; the getter casts, so a row
            /// added without this value throws on read.
            /// </summary>
            public bool IsPreRepairHadRunning
            {
                get
                {
                    return (bool)this["IsPreRepairHadRunning"];
                }
                set
                {
                    this["IsPreRepairHadRunning"] = value;
                }
            }
        }

        public class GuestDetailsDataTable : TypedTable<GuestDetailsRow>
        {
            /// <summary>
            /// Same shape as SRMDetails: three strings, then a bool, matched by position with
            /// AddGuestDetailsRow's arguments.
            /// </summary>
            public GuestDetailsDataTable()
                : base("GuestDetails", "ConsoleIP", typeof(string), "VMUsername", typeof(string), "VMPassword", typeof(string), "IsConfigureSSOSuccess", typeof(bool))
            {
            }

            public GuestDetailsRow AddGuestDetailsRow(string consoleIP, string user, string password, bool isConfigureSSOSuccess)
            {
                return this.AddRow(consoleIP, user, password, isConfigureSSOSuccess);
            }
        }

        public class GuestDetailsRow : DataRow
        {
            internal GuestDetailsRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// Returns null rather than throwing when the column is DBNull; the starting row holds
            /// "".
            /// </summary>
            public string ConsoleIP
            {
                get
                {
                    return this["ConsoleIP"] as string;
                }
                set
                {
                    this["ConsoleIP"] = value;
                }
            }

            public string VMUsername
            {
                get
                {
                    return this["VMUsername"] as string;
                }
                set
                {
                    this["VMUsername"] = value;
                }
            }

            public string VMPassword
            {
                get
                {
                    return this["VMPassword"] as string;
                }
                set
                {
                    this["VMPassword"] = value;
                }
            }

            public bool IsConfigureSSOSuccess
            {
                get
                {
                    return (bool)this["IsConfigureSSOSuccess"];
                }
                set
                {
                    this["IsConfigureSSOSuccess"] = value;
                }
            }
        }

        /// <summary>
        /// With no add method here, rows reach this table only through the DataTable API, such as
        /// NewRow and Rows.Add.
        /// </summary>
        public class HostInfoDataTable : TypedTable<HostInfoRow>
        {
            public HostInfoDataTable()
                : base("HostInfo", "IsUpgrade", typeof(bool))
            {
            }
        }

        public class HostInfoRow : DataRow
        {
            internal HostInfoRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// Reading throws InvalidCastException if a row was added without a value for
            /// IsUpgrade.
            /// </summary>
            public bool IsUpgrade
            {
                get
                {
                    return (bool)this["IsUpgrade"];
                }
                set
                {
                    this["IsUpgrade"] = value;
                }
            }
        }

        /// <summary>
        /// The one table meant to hold many rows, one per path; it starts empty.
        /// </summary>
        public class FilePathDataTable : TypedTable<FilePathRow>
        {
            public FilePathDataTable()
                : base("FilePath", "Path", typeof(string))
            {
            }

            public FilePathRow AddFilePathRow(string path)
            {
                // Each call adds a new row, so adding the same path twice leaves two rows.
                return this.AddRow(path);
            }
        }

        public class FilePathRow : DataRow
        {
            internal FilePathRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// Returns null when the row holds DBNull.
            /// </summary>
            public string Path
            {
                get
                {
                    return this["Path"] as string;
                }
                set
                {
                    this["Path"] = value;
                }
            }
        }

        /// <summary>
        /// Both columns are set when the shared row is made: vCenterDetailsUpdated false,
        /// VMSelection true.
        /// </summary>
        public class PageAttributesDataTable : TypedTable<PageAttributesRow>
        {
            public PageAttributesDataTable()
                : base("PageAttributes", "vCenterDetailsUpdated", typeof(bool), "VMSelection", typeof(bool))
            {
            }

            /// <summary>
            /// The argument order follows the columns: vCenterDetailsUpdated first, then
            /// VMSelection.
            /// </summary>
            public PageAttributesRow AddPageAttributesRow(bool vCenterDetailsUpdated, bool vmSelection)
            {
                return this.AddRow(vCenterDetailsUpdated, vmSelection);
            }
        }

        public class PageAttributesRow : DataRow
        {
            internal PageAttributesRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// Pages write this through UserInputPageRepository.PageAttributes, which is the same
            /// table object, so steps reading it through any VCenterConfigRepository see the
            /// change.
            /// </summary>
            public bool vCenterDetailsUpdated
            {
                get
                {
                    return (bool)this["vCenterDetailsUpdated"];
                }
                set
                {
                    this["vCenterDetailsUpdated"] = value;
                }
            }

            /// <summary>
            /// Starts true on the shared row; the cast throws only if a row lacks the value.
            /// </summary>
            public bool VMSelection
            {
                get
                {
                    return (bool)this["VMSelection"];
                }
                set
                {
                    this["VMSelection"] = value;
                }
            }
        }
    }
}
