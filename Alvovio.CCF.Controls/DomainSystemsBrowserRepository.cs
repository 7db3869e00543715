/*
 * Defines a DataSet with one table, DomainSystems, holding a system name and two flags per row.
 * Rows go in through AddDomainSystemsRow and are read back through the typed properties of
 * DomainSystemsRow.
 */
using System.Data;
using CommonUtility;

namespace Alvovio.CCF.Controls
{
    /// <summary>DomainSystemsBrowser's data: the systems found in the domain and which are selected or hidden.</summary>
    public class DomainSystemsBrowserRepository : DataSet
    {
        public DomainSystemsBrowserRepository()
        {
            DataSetName = "DomainSystemsBrowserRepository";
            Tables.Add(new DomainSystemsDataTable());
        }

        public DomainSystemsDataTable DomainSystems { get { return (DomainSystemsDataTable)Tables["DomainSystems"]; } }

        public class DomainSystemsDataTable : TypedTable<DomainSystemsRow>
        {
            /// <summary>
            /// The base takes the table name, then one name and type pair per column;
            /// AddDomainSystemsRow passes its values in this same order.
            /// </summary>
            public DomainSystemsDataTable() : base("DomainSystems", "SystemName", typeof(string), "IsSelected", typeof(bool), "HideRow", typeof(bool)) { }

            public DomainSystemsRow AddDomainSystemsRow(string systemName, bool isSelected, bool hideRow) { return AddRow(systemName, isSelected, hideRow); }
        }

        public class DomainSystemsRow : DataRow
        {
            internal DomainSystemsRow(DataRowBuilder builder) : base(builder) { }
            public string SystemName { get { return (string)this["SystemName"]; } set { this["SystemName"] = value; } }
            /// <summary>
            /// The bool casts throw InvalidCastException when a column holds DBNull, so every row
            /// needs both flags set.
            /// </summary>
            public bool IsSelected { get { return (bool)this["IsSelected"]; } set { this["IsSelected"] = value; } }
            public bool HideRow { get { return (bool)this["HideRow"]; } set { this["HideRow"] = value; } }
        }
    }
}
