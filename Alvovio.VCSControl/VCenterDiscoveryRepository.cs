/*
 * Holds the results of a vCenter discovery in three typed tables, which the constructor creates
 * together so that the three accessor properties find them. Each table class derives from
 * TypedTable, which turns its name and type pairs into columns and builds rows of the nested row
 * class through that class's builder constructor. Rows are added through the Add...Row methods,
 * which pass their parameters straight to AddRow in column order. They are then read through the
 * row properties, each of which maps to the column of the same name.
 */
using System.Data;
using CommonUtility;

namespace Alvovio.VCSControl
{
    /// <summary>
    /// What the vCenter discovery finds: the virtual machines with their details, the inventory
    /// objects (name, parent, type, reference), and whether the domain check is on.
    /// </summary>
    public class VCenterDiscoveryRepository : DataSet
    {
        public VCenterDiscoveryRepository()
        {
            this.DataSetName = "VCenterDiscoveryRepository";
            // Each table takes its name from the base call in its own constructor. The properties
            // below look the tables up by those names, so a mismatch makes a property return null
            // rather than throw.
            this.Tables.Add(new VirtualMachineDataTable());
            this.Tables.Add(new vCenterDataDataTable());
            this.Tables.Add(new DomainCheckDataTable());
        }

        public VirtualMachineDataTable VirtualMachine
        {
            get
            {
                return (VirtualMachineDataTable)this.Tables["VirtualMachine"];
            }
        }

        public vCenterDataDataTable vCenterData
        {
            get
            {
                return (vCenterDataDataTable)this.Tables["vCenterData"];
            }
        }

        public DomainCheckDataTable DomainCheck
        {
            get
            {
                return (DomainCheckDataTable)this.Tables["DomainCheck"];
            }
        }

        public class VirtualMachineDataTable : TypedTable<VirtualMachineRow>
        {
            public VirtualMachineDataTable()
                : base("VirtualMachine", "IP", typeof(string), "VMName", typeof(string), "HostName", typeof(string), "vmwareTools", typeof(string),
                       "Platform", typeof(string), "Parent", typeof(string), "ReferenceValue", typeof(string), "GuestState", typeof(string), "ErrorCode", typeof(int))
            {
            }

            /// <summary>
            /// The values reach AddRow as an array that is assigned to ItemArray, so the argument
            /// order must match the column order in the constructor. Swapping two string arguments
            /// would silently store them in the wrong columns.
            /// </summary>
            public VirtualMachineRow AddVirtualMachineRow(string ip, string vmName, string hostName, string vmwareTools, string platform,
                                                          string parent, string referenceValue, string guestState, int errorCode)
            {
                return this.AddRow(ip, vmName, hostName, vmwareTools, platform, parent, referenceValue, guestState, errorCode);
            }
        }

        public class VirtualMachineRow : DataRow
        {
            /// <summary>
            /// TypedTable.NewRowFromBuilder creates rows by reflection with non-public binding,
            /// passing a single DataRowBuilder. This constructor must keep exactly that one
            /// parameter.
            /// </summary>
            internal VirtualMachineRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public string IP
            {
                get
                {
                    // The as cast turns a DBNull value, which is left in a column that was never
                    // set, into null instead of throwing.
                    return this["IP"] as string;
                }
                set
                {
                    this["IP"] = value;
                }
            }

            public string VMName
            {
                get
                {
                    return this["VMName"] as string;
                }
                set
                {
                    this["VMName"] = value;
                }
            }

            public string HostName
            {
                get
                {
                    return this["HostName"] as string;
                }
                set
                {
                    this["HostName"] = value;
                }
            }

            public string vmwareTools
            {
                get
                {
                    return this["vmwareTools"] as string;
                }
                set
                {
                    this["vmwareTools"] = value;
                }
            }

            public string Platform
            {
                get
                {
                    return this["Platform"] as string;
                }
                set
                {
                    this["Platform"] = value;
                }
            }

            public string Parent
            {
                get
                {
                    return this["Parent"] as string;
                }
                set
                {
                    this["Parent"] = value;
                }
            }

            public string ReferenceValue
            {
                get
                {
                    return this["ReferenceValue"] as string;
                }
                set
                {
                    this["ReferenceValue"] = value;
                }
            }

            public string GuestState
            {
                get
                {
                    return this["GuestState"] as string;
                }
                set
                {
                    this["GuestState"] = value;
                }
            }

            public int ErrorCode
            {
                get
                {
                    // Unlike the string getters, this is a hard cast, so reading it while
                    // ErrorCode holds DBNull throws InvalidCastException. AddVirtualMachineRow
                    // always supplies the value, since its int parameter cannot be null.
                    return (int)this["ErrorCode"];
                }
                set
                {
                    this["ErrorCode"] = value;
                }
            }
        }

        /// <summary>
        /// Holds one row per inventory object. Parent and ReferenceValue are plain string columns
        /// with no relation or key declared, so nothing ties one row to another.
        /// </summary>
        public class vCenterDataDataTable : TypedTable<vCenterDataRow>
        {
            public vCenterDataDataTable()
                : base("vCenterData", "Name", typeof(string), "Parent", typeof(string), "Type", typeof(string), "ReferenceValue", typeof(string))
            {
            }

            public vCenterDataRow AddvCenterDataRow(string name, string parent, string type, string referenceValue)
            {
                return this.AddRow(name, parent, type, referenceValue);
            }
        }

        /// <summary>
        /// Like VirtualMachineRow, it reads every column with as, so a column that was never set
        /// comes back as null.
        /// </summary>
        public class vCenterDataRow : DataRow
        {
            internal vCenterDataRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public string Name
            {
                get
                {
                    return this["Name"] as string;
                }
                set
                {
                    this["Name"] = value;
                }
            }

            public string Parent
            {
                get
                {
                    return this["Parent"] as string;
                }
                set
                {
                    this["Parent"] = value;
                }
            }

            public string Type
            {
                get
                {
                    return this["Type"] as string;
                }
                set
                {
                    this["Type"] = value;
                }
            }

            public string ReferenceValue
            {
                get
                {
                    return this["ReferenceValue"] as string;
                }
                set
                {
                    this["ReferenceValue"] = value;
                }
            }
        }

        /// <summary>
        /// Has a single bool column, and AddDomainCheckRow stores its argument in it.
        /// </summary>
        public class DomainCheckDataTable : TypedTable<DomainCheckRow>
        {
            public DomainCheckDataTable()
                : base("DomainCheck", "IsDomainCheck", typeof(bool))
            {
            }

            public DomainCheckRow AddDomainCheckRow(bool isDomainCheck)
            {
                return this.AddRow(isDomainCheck);
            }
        }

        /// <summary>
        /// Declares no accessors, so IsDomainCheck is read through the DataRow indexer by column
        /// name and then cast to bool.
        /// </summary>
        public class DomainCheckRow : DataRow
        {
            internal DomainCheckRow(DataRowBuilder builder)
                : base(builder)
            {
            }
        }
    }
}
