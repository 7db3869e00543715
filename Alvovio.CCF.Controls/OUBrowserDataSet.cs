/*
 * Builds a DataSet of three tables: OUTree with one path string per offered unit, SelectedPath
 * with the chosen path, and SelectedPathStatus with a validity flag. OUTree and SelectedPath relay
 * DataTable.RowChanged as their own typed events, so a listener gets the row already cast to its
 * row class, together with the DataRowAction. Rows are added through the Add…Row methods and read
 * through typed properties.
 */
using System;
using System.Data;
using CommonUtility;

namespace Alvovio.CCF.Controls
{
    /// <summary>
    /// OUBrowser's data: the organizational units to offer (their value paths, "/OU=a/OU=b"), the
    /// selected path, and whether that selection is valid.
    /// </summary>
    public class OUBrowserDataSet : DataSet
    {
        /// <summary>
        /// Handler types for the typed row-change events that OUTreeDataTable and
        /// SelectedPathDataTable raise.
        /// </summary>
        public delegate void OUTreeRowChangeEventHandler(object sender, OUTreeRowChangeEvent e);
        public delegate void SelectedPathRowChangeEventHandler(object sender, SelectedPathRowChangeEvent e);

        /// <summary>
        /// All three tables exist from construction, so the properties below find them by name as
        /// long as none is removed.
        /// </summary>
        public OUBrowserDataSet()
        {
            this.DataSetName = "OUBrowserDataSet";
            this.Tables.Add(new OUTreeDataTable());
            this.Tables.Add(new SelectedPathDataTable());
            this.Tables.Add(new SelectedPathStatusDataTable());
        }

        public OUTreeDataTable OUTree
        {
            get
            {
                return (OUTreeDataTable)this.Tables["OUTree"];
            }
        }

        public SelectedPathDataTable SelectedPath
        {
            get
            {
                return (SelectedPathDataTable)this.Tables["SelectedPath"];
            }
        }

        public SelectedPathStatusDataTable SelectedPathStatus
        {
            get
            {
                return (SelectedPathStatusDataTable)this.Tables["SelectedPathStatus"];
            }
        }

        public class OUTreeDataTable : TypedTable<OUTreeRow>
        {
            public event OUTreeRowChangeEventHandler OUTreeRowChanged;

            public OUTreeDataTable() : base("OUTree", "OUValuePath", typeof(string))
            {
                // The relay is attached in the constructor, so it sees every change, including
                // rows added through AddOUTreeRow. RowChanged fires after the change is made, and
                // e.Action tells Add, Change, Delete, Commit and the rest apart.
                this.RowChanged += (sender, e) =>
                {
                    // With no subscriber, the change passes without an event.
                    if (this.OUTreeRowChanged != null)
                    {
                        // The cast assumes every row of this table is an OUTreeRow; the table
                        // itself is passed on as the sender.
                        this.OUTreeRowChanged(this, new OUTreeRowChangeEvent((OUTreeRow)e.Row, e.Action));
                    }
                };
            }

            public DataColumn OUValuePathColumn
            {
                get
                {
                    return this.Columns["OUValuePath"];
                }
            }

            public OUTreeRow AddOUTreeRow(string ouValuePath)
            {
                return this.AddRow(ouValuePath);
            }
        }

        public class OUTreeRow : DataRow
        {
            internal OUTreeRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public string OUValuePath
            {
                get
                {
                    // The cast throws InvalidCastException when the path is DBNull, unlike
                    // SelectedPathRow's getter, which returns null.
                    return (string)this["OUValuePath"];
                }
                set
                {
                    this["OUValuePath"] = value;
                }
            }
        }

        /// <summary>
        /// Carries the typed row and its DataRowAction; both are fixed at construction.
        /// </summary>
        public class OUTreeRowChangeEvent : EventArgs
        {
            public OUTreeRowChangeEvent(OUTreeRow row, DataRowAction action)
            {
                this.Row = row;
                this.Action = action;
            }

            public OUTreeRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public class SelectedPathDataTable : TypedTable<SelectedPathRow>
        {
            public event SelectedPathRowChangeEventHandler SelectedPathRowChanged;

            public SelectedPathDataTable() : base("SelectedPath", "OUValuePath", typeof(string))
            {
                // Same relay as OUTree's, raising SelectedPathRowChanged with the row cast to
                // SelectedPathRow.
                this.RowChanged += (sender, e) =>
                {
                    if (this.SelectedPathRowChanged != null)
                    {
                        this.SelectedPathRowChanged(this, new SelectedPathRowChangeEvent((SelectedPathRow)e.Row, e.Action));
                    }
                };
            }

            public SelectedPathRow AddSelectedPathRow(string ouValuePath)
            {
                return this.AddRow(ouValuePath);
            }
        }

        public class SelectedPathRow : DataRow
        {
            internal SelectedPathRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public string OUValuePath
            {
                get
                {
                    // as string gives null for a DBNull path, so a row whose path is unset reads
                    // as null instead of throwing.
                    return this["OUValuePath"] as string;
                }
                set
                {
                    this["OUValuePath"] = value;
                }
            }
        }

        public class SelectedPathRowChangeEvent : EventArgs
        {
            public SelectedPathRowChangeEvent(SelectedPathRow row, DataRowAction action)
            {
                this.Row = row;
                this.Action = action;
            }

            public SelectedPathRow Row { get; private set; }
            public DataRowAction Action { get; private set; }
        }

        public class SelectedPathStatusDataTable : TypedTable<SelectedPathStatusRow>
        {
            /// <summary>
            /// Has no event relay; the validity flag is read and set through SelectedPathStatusRow.
            /// </summary>
            public SelectedPathStatusDataTable()
                : base("SelectedPathStatus", "IsSelectedPathValid", typeof(bool))
            {
            }

            public SelectedPathStatusRow AddSelectedPathStatusRow(bool isSelectedPathValid)
            {
                return this.AddRow(isSelectedPathValid);
            }
        }

        public class SelectedPathStatusRow : DataRow
        {
            internal SelectedPathStatusRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public bool IsSelectedPathValid
            {
                get
                {
                    // The cast throws when the flag is DBNull, so a status row needs a value, as
                    // AddSelectedPathStatusRow gives it.
                    return (bool)this["IsSelectedPathValid"];
                }
                set
                {
                    this["IsSelectedPathValid"] = value;
                }
            }
        }
    }
}
