using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace CommonUtility
{
    /// <summary>
    /// The base of the wizard parts' typed repositories: a table whose rows are TRow, indexed and
    /// counted like a generated typed DataSet's tables.
    /// </summary>
    public class TypedTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DataRow
    {
        protected TypedTable(string tableName, params object[] columns) : base(tableName)
        {
            // pairs of column name and type
            for (int i = 0; i + 1 < columns.Length; i += 2)
                Columns.Add((string)columns[i], (Type)columns[i + 1]);
        }

        public TRow this[int index]
        {
            get { return (TRow)Rows[index]; }
        }

        public int Count
        {
            get { return Rows.Count; }
        }

        public IEnumerator<TRow> GetEnumerator()
        {
            foreach (DataRow row in Rows)
                yield return (TRow)row;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>Adds a row of the given column values, in column order.</summary>
        protected TRow AddRow(params object[] values)
        {
            TRow row = (TRow)NewRow();
            row.ItemArray = values;
            Rows.Add(row);
            return row;
        }

        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return (DataRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { builder }, null);
        }

        protected override DataTable CreateInstance()
        {
            return (DataTable)Activator.CreateInstance(GetType(), true);
        }
    }
}
