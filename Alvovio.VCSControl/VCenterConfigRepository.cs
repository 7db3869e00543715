/*
 * Declares a typed DataSet with three tables: one holds a single boolean flag per row, one holds
 * three boolean status flags, and one holds five string fields. The string fields are two
 * addresses, a port, a user name and a password. Each table creates its typed columns in InitClass
 * and stores them in fields; after cloning or deserialization, InitVars looks the columns up again
 * by name. Rows are created through NewRowFromBuilder, so the typed indexers, Add and New methods
 * can cast plain DataRow objects to the table's row class. Row events are raised to ordinary
 * DataTable subscribers first and then to the table's own typed handlers. The GetTypedTableSchema
 * methods describe a table for XML serialization and add the dataset's schema to the caller's
 * schema set unless an identical copy is already there.
 */
namespace Alvovio.VCSControl
{
    using System;

    [Serializable, System.ComponentModel.DesignerCategory("code"), System.ComponentModel.ToolboxItem(true), System.Xml.Serialization.XmlSchemaProvider("GetTypedDataSetSchema"), System.Xml.Serialization.XmlRoot("VCenterConfigRepository"), System.ComponentModel.Design.HelpKeyword("vs.data.DataSet")]
    public partial class VCenterConfigRepository : System.Data.DataSet
    {
        public partial class PluginRegisterDataTable : System.Data.DataTable, System.Collections.IEnumerable
        {
            /// <summary>
            /// Adds a row built elsewhere, usually from NewPluginRegisterRow. Adding a row that
            /// already belongs to a table makes DataRowCollection.Add throw, so a row cannot be
            /// shared between two tables.
            /// </summary>
            public void AddPluginRegisterRow(PluginRegisterRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Creates, fills and adds a row in one call, then returns it so the caller can keep a
            /// reference.
            /// </summary>
            public PluginRegisterRow AddPluginRegisterRow(bool IsAuthenticationSuccess)
            {
                PluginRegisterRow row = (PluginRegisterRow) this.NewRow();
                // ItemArray is filled by column position, so the single value lands in
                // IsAuthenticationSuccess, the first column created by InitClass.
                row.ItemArray = new object[] { IsAuthenticationSuccess };
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// This method exposes the rows collection
            /// </summary>
            public virtual System.Collections.IEnumerator GetEnumerator()
            {
                // Lets the table be used in foreach directly; items come out as plain objects and
                // must be cast to PluginRegisterRow.
                return this.Rows.GetEnumerator();
            }

            /// <summary>
            /// This method clones the schema of a data table
            /// </summary>
            public override System.Data.DataTable Clone()
            {
                // base.Clone builds the new table through CreateInstance and copies only the
                // schema, not the rows. The typed column field is still unset afterwards, so
                // InitVars must run before the clone's column accessors are used.
                PluginRegisterDataTable table = (PluginRegisterDataTable) base.Clone();
                table.InitVars();
                return table;
            }

            protected override System.Data.DataTable CreateInstance()
            {
                // DataTable calls this when it needs a fresh instance, for example during Clone.
                // Returning the typed class makes the cast in Clone succeed.
                return new PluginRegisterDataTable();
            }

            internal void InitVars()
            {
                // Looks the column up by its exact name; if the name changed, the field would be
                // null rather than an error being raised.
                this.columnIsAuthenticationSuccess = base.Columns["IsAuthenticationSuccess"];
            }

            private void InitClass()
            {
                // The null expression makes this a plain stored column. MappingType.Element writes
                // the value as a child element when the table is saved as XML.
                this.columnIsAuthenticationSuccess = new System.Data.DataColumn("IsAuthenticationSuccess", typeof(bool), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnIsAuthenticationSuccess);
            }

            public PluginRegisterRow NewPluginRegisterRow()
            {
                // NewRow creates the row through NewRowFromBuilder, which makes this cast succeed.
                // The row is detached until it is added with AddPluginRegisterRow.
                return (PluginRegisterRow) this.NewRow();
            }

            /// <summary>
            /// This method creates a new row from a row builder
            /// </summary>
            protected override System.Data.DataRow NewRowFromBuilder(System.Data.DataRowBuilder builder)
            {
                // This is where every row the table creates gets its typed class; the casts in the
                // Add, New and event methods depend on it.
                return new PluginRegisterRow(builder);
            }

            /// <summary>
            /// This method gets the row type of this data table
            /// </summary>
            protected override System.Type GetRowType()
            {
                // DataTable uses this type when it builds row arrays, for example from Select, so
                // those arrays hold PluginRegisterRow.
                return typeof(PluginRegisterRow);
            }

            protected override void OnRowChanged(System.Data.DataRowChangeEventArgs e)
            {
                // The base call runs first, so untyped RowChanged subscribers see the change
                // before the typed handler does.
                base.OnRowChanged(e);
                if (this.p != null)
                {
                    // The untyped event arguments are wrapped in a typed event that carries the
                    // same row and action, such as Add, Change or Commit.
                    this.p(this, new PluginRegisterRowChangeEvent((PluginRegisterRow) e.Row, e.Action));
                }
            }

            protected override void OnRowChanging(System.Data.DataRowChangeEventArgs e)
            {
                // This runs before the change is applied. An exception thrown from a handler here
                // stops the change from being made.
                base.OnRowChanging(e);
                if (this.o != null)
                {
                    // Same wrapping as in OnRowChanged, but raised while the row still holds its
                    // pre-change state.
                    this.o(this, new PluginRegisterRowChangeEvent((PluginRegisterRow) e.Row, e.Action));
                }
            }

            protected override void OnRowDeleted(System.Data.DataRowChangeEventArgs e)
            {
                // Raised after deletion; the row may already be in the Deleted or Detached state,
                // so reading its values can throw.
                base.OnRowDeleted(e);
                if (this.r != null)
                {
                    this.r(this, new PluginRegisterRowChangeEvent((PluginRegisterRow) e.Row, e.Action));
                }
            }

            protected override void OnRowDeleting(System.Data.DataRowChangeEventArgs e)
            {
                // Raised before deletion, while the row's current values can still be read.
                base.OnRowDeleting(e);
                if (this.q != null)
                {
                    this.q(this, new PluginRegisterRowChangeEvent((PluginRegisterRow) e.Row, e.Action));
                }
            }

            public void RemovePluginRegisterRow(PluginRegisterRow row)
            {
                // Rows.Remove takes the row out of the table immediately instead of marking it
                // Deleted. A later update therefore sees no pending delete for this row.
                this.Rows.Remove(row);
            }

            /// <summary>
            /// This method provides the schema of a data table
            /// </summary>
            public static System.Xml.Schema.XmlSchemaComplexType GetTypedTableSchema(System.Xml.Schema.XmlSchemaSet xs)
            {
                // Builds the XML schema type that stands for this table when it is serialized on
                // its own: an open sequence plus two fixed attributes that name the dataset
                // namespace and the table class.
                System.Xml.Schema.XmlSchemaComplexType type = new System.Xml.Schema.XmlSchemaComplexType();
                System.Xml.Schema.XmlSchemaSequence sequence = new System.Xml.Schema.XmlSchemaSequence();
                // A throwaway dataset instance, used only to read its Namespace and its serialized
                // schema.
                VCenterConfigRepository ds = new VCenterConfigRepository();
                System.Xml.Schema.XmlSchemaAny item = new System.Xml.Schema.XmlSchemaAny();
                item.Namespace = "http://www.w3.org/2001/XMLSchema";
                // MinOccurs 0 and MaxOccurs decimal.MaxValue let any number of XML Schema elements
                // appear, none included.
                item.MinOccurs = 0M;
                item.MaxOccurs = decimal.MaxValue;
                item.ProcessContents = System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(item);
                System.Xml.Schema.XmlSchemaAny any2 = new System.Xml.Schema.XmlSchemaAny();
                any2.Namespace = "urn:schemas-microsoft-com:xml-diffgram-v1";
                // Exactly one element from the diffgram namespace is required; this is the element
                // that carries the row data.
                any2.MinOccurs = 1M;
                any2.ProcessContents = System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(any2);
                System.Xml.Schema.XmlSchemaAttribute attribute = new System.Xml.Schema.XmlSchemaAttribute();
                attribute.Name = "namespace";
                attribute.FixedValue = ds.Namespace;
                type.Attributes.Add(attribute);
                System.Xml.Schema.XmlSchemaAttribute attribute2 = new System.Xml.Schema.XmlSchemaAttribute();
                attribute2.Name = "tableTypeName";
                // This must match the class name so the reader can tell which typed table the data
                // belongs to.
                attribute2.FixedValue = "PluginRegisterDataTable";
                type.Attributes.Add(attribute2);
                type.Particle = sequence;
                // The whole dataset schema, not just this table, is what gets registered in xs.
                System.Xml.Schema.XmlSchema schemaSerializable = ds.GetSchemaSerializable();
                // If xs has no schema for the target namespace yet, there is nothing to compare,
                // and the code goes straight to the Add below.
                if (xs.Contains(schemaSerializable.TargetNamespace))
                {
                    System.IO.MemoryStream stream = new System.IO.MemoryStream();
                    System.IO.MemoryStream stream2 = new System.IO.MemoryStream();
                    try
                    {
                        System.Xml.Schema.XmlSchema schema2 = null;
                        // The dataset's own schema is written once; each candidate in xs is
                        // written into stream2 and compared with it.
                        schemaSerializable.Write(stream);
                        System.Collections.IEnumerator enumerator = xs.Schemas(schemaSerializable.TargetNamespace).GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            schema2 = (System.Xml.Schema.XmlSchema) enumerator.Current;
                            // Clearing stream2 for each candidate keeps a longer earlier
                            // candidate's bytes from staying at the end.
                            stream2.SetLength(0L);
                            schema2.Write(stream2);
                            // Comparing lengths first skips the byte loop for any candidate whose
                            // serialized size differs.
                            if (stream.Length == stream2.Length)
                            {
                                stream.Position = 0L;
                                stream2.Position = 0L;
                                // The body is empty; each check of the loop condition reads one
                                // byte from each stream and advances both. The loop stops at the
                                // end of stream or at the first pair of bytes that differ.
                                do
                                {
                                }
                                while ((stream.Position != stream.Length) && (stream.ReadByte() == stream2.ReadByte()));
                                // Reaching the end of stream means the candidate matched byte for
                                // byte. The method then returns without adding, so repeated calls
                                // with the same set do not register the schema twice.
                                if (stream.Position == stream.Length)
                                {
                                    // The finally block still runs on this early return, so both
                                    // memory streams are closed.
                                    return type;
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (stream != null)
                        {
                            stream.Close();
                        }
                        if (stream2 != null)
                        {
                            stream2.Close();
                        }
                    }
                }
                // Reached when no equal schema was found: on a first call with an empty set, or
                // when every candidate for the namespace differs. Afterwards a later call finds
                // this copy and returns early.
                xs.Add(schemaSerializable);
                return type;
            }

        }

        /// <summary>
        /// XmlSchemaProvider points the XML serializer at the static GetTypedTableSchema below
        /// instead of inferring a schema from the class.
        /// </summary>
        [Serializable, System.Xml.Serialization.XmlSchemaProvider("GetTypedTableSchema")]
        public class vCenterInventoryDataTable : System.Data.DataTable, System.Collections.IEnumerable
        {
            /// <summary>
            /// The three column fields are set either by InitClass in the public constructor or by
            /// InitVars after a clone or deserialization; the column properties return them.
            /// </summary>
            private System.Data.DataColumn columnIsConnectSuccess;
            private System.Data.DataColumn columnIsPluginRegistered;
            private System.Data.DataColumn columnIsDiscoveryComplete;
            /// <summary>
            /// Each of these four fields backs the event of the same name. They stay null until a
            /// handler subscribes, which is why every On* override checks for null.
            /// </summary>
            private vCenterInventoryRowChangeEventHandler vCenterInventoryRowChangingHandler;
            private vCenterInventoryRowChangeEventHandler vCenterInventoryRowChangedHandler;
            private vCenterInventoryRowChangeEventHandler vCenterInventoryRowDeletingHandler;
            private vCenterInventoryRowChangeEventHandler vCenterInventoryRowDeletedHandler;

            /// <summary>
            /// BeginInit and EndInit enclose column creation so the table finishes its setup once,
            /// after all three columns exist.
            /// </summary>
            public vCenterInventoryDataTable()
            {
                this.TableName = "vCenterInventory";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Copies table-level settings from an untyped table but creates no columns. Reading
            /// table.DataSet means the source table must belong to a dataset, or this throws.
            /// </summary>
            internal vCenterInventoryDataTable(System.Data.DataTable table)
            {
                this.TableName = table.TableName;
                // CaseSensitive, Locale and Namespace are copied only when the source had
                // overridden its dataset's value. Otherwise the new table keeps following whatever
                // dataset it joins.
                if (table.CaseSensitive != table.DataSet.CaseSensitive)
                {
                    this.CaseSensitive = table.CaseSensitive;
                }
                // Cultures are compared by name; for example, "en-US" against an "en-US" dataset
                // is skipped, while "de-DE" against "en-US" is copied.
                if (table.Locale.ToString() != table.DataSet.Locale.ToString())
                {
                    this.Locale = table.Locale;
                }
                if (table.Namespace != table.DataSet.Namespace)
                {
                    this.Namespace = table.Namespace;
                }
                // Prefix and MinimumCapacity are copied without a check because they do not follow
                // the dataset.
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            /// <summary>
            /// The base constructor rebuilds columns and rows from the serialized data, so the
            /// typed fields must be bound again by name.
            /// </summary>
            protected vCenterInventoryDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
                this.InitVars();
            }

            /// <summary>
            /// These accessors return the column objects, not values; they are useful for building
            /// expressions, sorts or lookups against this table.
            /// </summary>
            public System.Data.DataColumn IsConnectSuccessColumn
            {
                get
                {
                    return this.columnIsConnectSuccess;
                }
            }

            public System.Data.DataColumn IsPluginRegisteredColumn
            {
                get
                {
                    return this.columnIsPluginRegistered;
                }
            }

            public System.Data.DataColumn IsDiscoveryCompleteColumn
            {
                get
                {
                    return this.columnIsDiscoveryComplete;
                }
            }

            /// <summary>
            /// Browsable(false) keeps this shortcut for Rows.Count out of designer property grids.
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public int Count
            {
                get
                {
                    return this.Rows.Count;
                }
            }

            /// <summary>
            /// An index outside the range 0 to Count minus 1 makes Rows throw. Rows that came from
            /// elsewhere and are not vCenterInventoryRow would make the cast fail.
            /// </summary>
            public vCenterInventoryRow this[int index]
            {
                get
                {
                    return (vCenterInventoryRow) this.Rows[index];
                }
            }

            /// <summary>
            /// Custom add and remove store subscribers in the private delegate field so the On*
            /// overrides can call them.
            /// </summary>
            public event vCenterInventoryRowChangeEventHandler vCenterInventoryRowChanging
            {
                // Synchronized locks the instance during add and remove, so two threads
                // subscribing at once do not lose a handler.
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this.vCenterInventoryRowChangingHandler += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this.vCenterInventoryRowChangingHandler -= value;
                }
            }

            public event vCenterInventoryRowChangeEventHandler vCenterInventoryRowChanged
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this.vCenterInventoryRowChangedHandler += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this.vCenterInventoryRowChangedHandler -= value;
                }
            }

            public event vCenterInventoryRowChangeEventHandler vCenterInventoryRowDeleting
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this.vCenterInventoryRowDeletingHandler += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this.vCenterInventoryRowDeletingHandler -= value;
                }
            }

            public event vCenterInventoryRowChangeEventHandler vCenterInventoryRowDeleted
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this.vCenterInventoryRowDeletedHandler += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this.vCenterInventoryRowDeletedHandler -= value;
                }
            }

            /// <summary>
            /// Adds a detached row, normally one from NewvCenterInventoryRow, whose columns the
            /// caller has already set.
            /// </summary>
            public void AddvCenterInventoryRow(vCenterInventoryRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Builds, fills and adds a row in one step. The parameters are positional, matching
            /// the column order from InitClass.
            /// </summary>
            public vCenterInventoryRow AddvCenterInventoryRow(bool IsConnectSuccess, bool IsPluginRegistered, bool IsDiscoveryComplete)
            {
                vCenterInventoryRow row = (vCenterInventoryRow) this.NewRow();
                // Example: (true, false, true) stores IsConnectSuccess = true, IsPluginRegistered
                // = false and IsDiscoveryComplete = true. Reordering columns in InitClass would
                // silently move these values.
                row.ItemArray = new object[] { IsConnectSuccess, IsPluginRegistered, IsDiscoveryComplete };
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Enumerates the table's rows as objects, so foreach can loop over the table itself.
            /// </summary>
            public virtual System.Collections.IEnumerator GetEnumerator()
            {
                return this.Rows.GetEnumerator();
            }

            /// <summary>
            /// Copies the schema only. InitVars binds the clone's column fields, which base.Clone
            /// does not set.
            /// </summary>
            public override System.Data.DataTable Clone()
            {
                vCenterInventoryDataTable table = (vCenterInventoryDataTable) base.Clone();
                table.InitVars();
                return table;
            }

            /// <summary>
            /// Used by base.Clone and other DataTable copies, so that copies keep the typed class.
            /// </summary>
            protected override System.Data.DataTable CreateInstance()
            {
                return new vCenterInventoryDataTable();
            }

            /// <summary>
            /// Column names must stay identical to the ones in InitClass, because a lookup by a
            /// name that does not exist yields null.
            /// </summary>
            internal void InitVars()
            {
                this.columnIsConnectSuccess = base.Columns["IsConnectSuccess"];
                this.columnIsPluginRegistered = base.Columns["IsPluginRegistered"];
                this.columnIsDiscoveryComplete = base.Columns["IsDiscoveryComplete"];
            }

            /// <summary>
            /// All three columns are stored boolean values with no default expression, written as
            /// XML elements. Their order here sets the ItemArray order used in
            /// AddvCenterInventoryRow.
            /// </summary>
            private void InitClass()
            {
                this.columnIsConnectSuccess = new System.Data.DataColumn("IsConnectSuccess", typeof(bool), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnIsConnectSuccess);
                this.columnIsPluginRegistered = new System.Data.DataColumn("IsPluginRegistered", typeof(bool), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnIsPluginRegistered);
                this.columnIsDiscoveryComplete = new System.Data.DataColumn("IsDiscoveryComplete", typeof(bool), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnIsDiscoveryComplete);
            }

            /// <summary>
            /// Returns a detached typed row; its values are not in the table until the row is
            /// added.
            /// </summary>
            public vCenterInventoryRow NewvCenterInventoryRow()
            {
                return (vCenterInventoryRow) this.NewRow();
            }

            /// <summary>
            /// Gives every created row the typed class, so the casts in the indexer and event
            /// methods succeed.
            /// </summary>
            protected override System.Data.DataRow NewRowFromBuilder(System.Data.DataRowBuilder builder)
            {
                return new vCenterInventoryRow(builder);
            }

            /// <summary>
            /// Makes arrays built by DataTable, such as the results of Select, typed as
            /// vCenterInventoryRow.
            /// </summary>
            protected override System.Type GetRowType()
            {
                return typeof(vCenterInventoryRow);
            }

            /// <summary>
            /// Base subscribers are notified first, then the typed handler receives the same row
            /// and action.
            /// </summary>
            protected override void OnRowChanged(System.Data.DataRowChangeEventArgs e)
            {
                base.OnRowChanged(e);
                if (this.vCenterInventoryRowChangedHandler != null)
                {
                    this.vCenterInventoryRowChangedHandler(this, new vCenterInventoryRowChangeEvent((vCenterInventoryRow) e.Row, e.Action));
                }
            }

            /// <summary>
            /// Runs before the change is committed; a handler that throws stops the change from
            /// being made.
            /// </summary>
            protected override void OnRowChanging(System.Data.DataRowChangeEventArgs e)
            {
                base.OnRowChanging(e);
                if (this.vCenterInventoryRowChangingHandler != null)
                {
                    this.vCenterInventoryRowChangingHandler(this, new vCenterInventoryRowChangeEvent((vCenterInventoryRow) e.Row, e.Action));
                }
            }

            /// <summary>
            /// After deletion, the row's current values may no longer be readable.
            /// </summary>
            protected override void OnRowDeleted(System.Data.DataRowChangeEventArgs e)
            {
                base.OnRowDeleted(e);
                if (this.vCenterInventoryRowDeletedHandler != null)
                {
                    this.vCenterInventoryRowDeletedHandler(this, new vCenterInventoryRowChangeEvent((vCenterInventoryRow) e.Row, e.Action));
                }
            }

            /// <summary>
            /// Handlers can still read the row's values here, before it is deleted.
            /// </summary>
            protected override void OnRowDeleting(System.Data.DataRowChangeEventArgs e)
            {
                base.OnRowDeleting(e);
                if (this.vCenterInventoryRowDeletingHandler != null)
                {
                    this.vCenterInventoryRowDeletingHandler(this, new vCenterInventoryRowChangeEvent((vCenterInventoryRow) e.Row, e.Action));
                }
            }

            /// <summary>
            /// Removes the row outright rather than marking it Deleted, so no pending change
            /// remains for it.
            /// </summary>
            public void RemovevCenterInventoryRow(vCenterInventoryRow row)
            {
                this.Rows.Remove(row);
            }

            /// <summary>
            /// Same construction as in PluginRegisterDataTable, except that the tableTypeName
            /// attribute names this class.
            /// </summary>
            public static System.Xml.Schema.XmlSchemaComplexType GetTypedTableSchema(System.Xml.Schema.XmlSchemaSet xs)
            {
                System.Xml.Schema.XmlSchemaComplexType type = new System.Xml.Schema.XmlSchemaComplexType();
                System.Xml.Schema.XmlSchemaSequence sequence = new System.Xml.Schema.XmlSchemaSequence();
                VCenterConfigRepository ds = new VCenterConfigRepository();
                System.Xml.Schema.XmlSchemaAny item = new System.Xml.Schema.XmlSchemaAny();
                item.Namespace = "http://www.w3.org/2001/XMLSchema";
                item.MinOccurs = 0M;
                item.MaxOccurs = decimal.MaxValue;
                item.ProcessContents = System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(item);
                System.Xml.Schema.XmlSchemaAny any2 = new System.Xml.Schema.XmlSchemaAny();
                any2.Namespace = "urn:schemas-microsoft-com:xml-diffgram-v1";
                any2.MinOccurs = 1M;
                any2.ProcessContents = System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(any2);
                System.Xml.Schema.XmlSchemaAttribute attribute = new System.Xml.Schema.XmlSchemaAttribute();
                attribute.Name = "namespace";
                attribute.FixedValue = ds.Namespace;
                type.Attributes.Add(attribute);
                System.Xml.Schema.XmlSchemaAttribute attribute2 = new System.Xml.Schema.XmlSchemaAttribute();
                attribute2.Name = "tableTypeName";
                attribute2.FixedValue = "vCenterInventoryDataTable";
                type.Attributes.Add(attribute2);
                type.Particle = sequence;
                // The dataset schema is added to xs at most once per identical copy; the byte
                // comparison below decides this.
                System.Xml.Schema.XmlSchema schemaSerializable = ds.GetSchemaSerializable();
                if (xs.Contains(schemaSerializable.TargetNamespace))
                {
                    // Both memory streams are closed in the finally block, including on the early
                    // return after a match.
                    System.IO.MemoryStream stream = new System.IO.MemoryStream();
                    System.IO.MemoryStream stream2 = new System.IO.MemoryStream();
                    try
                    {
                        System.Xml.Schema.XmlSchema schema2 = null;
                        schemaSerializable.Write(stream);
                        System.Collections.IEnumerator enumerator = xs.Schemas(schemaSerializable.TargetNamespace).GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            schema2 = (System.Xml.Schema.XmlSchema) enumerator.Current;
                            stream2.SetLength(0L);
                            schema2.Write(stream2);
                            if (stream.Length == stream2.Length)
                            {
                                stream.Position = 0L;
                                stream2.Position = 0L;
                                // The body is empty; the condition reads and compares one byte
                                // from each stream per pass, stopping at the end of stream or at a
                                // difference.
                                do
                                {
                                }
                                while ((stream.Position != stream.Length) && (stream.ReadByte() == stream2.ReadByte()));
                                // Reaching the end of stream counts as a match, so the method
                                // returns without adding a duplicate schema.
                                if (stream.Position == stream.Length)
                                {
                                    return type;
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (stream != null)
                        {
                            stream.Close();
                        }
                        if (stream2 != null)
                        {
                            stream2.Close();
                        }
                    }
                }
                // No equal schema was found for the namespace, so the dataset schema is registered
                // now.
                xs.Add(schemaSerializable);
                return type;
            }
        }

        [Serializable, System.Xml.Serialization.XmlSchemaProvider("GetTypedTableSchema")]
        public partial class vCenterDetailsDataTable : System.Data.DataTable, System.Collections.IEnumerable
        {
            /// <summary>
            /// The five columns are strings, so the port and the addresses are stored as text with
            /// no format or range check in this class.
            /// </summary>
            private System.Data.DataColumn columnappControlServerIP;
            private System.Data.DataColumn columnvCenterIP;
            private System.Data.DataColumn columnvCenterPort;
            private System.Data.DataColumn columnUsername;
            private System.Data.DataColumn columnPassword;
            /// <summary>
            /// Each of these four fields backs one typed row event and stays null until a handler
            /// subscribes.
            /// </summary>
            private vCenterDetailsRowChangeEventHandler vCenterDetailsRowChangingHandler;
            private vCenterDetailsRowChangeEventHandler vCenterDetailsRowChangedHandler;
            private vCenterDetailsRowChangeEventHandler vCenterDetailsRowDeletingHandler;
            private vCenterDetailsRowChangeEventHandler vCenterDetailsRowDeletedHandler;

            /// <summary>
            /// Sets the table name that the dataset and XML output use, then creates the five
            /// columns inside BeginInit and EndInit.
            /// </summary>
            public vCenterDetailsDataTable()
            {
                this.TableName = "vCenterDetails";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Copies settings from an untyped table without creating columns. The table must
            /// belong to a dataset, because table.DataSet is read directly.
            /// </summary>
            internal vCenterDetailsDataTable(System.Data.DataTable table)
            {
                this.TableName = table.TableName;
                if (table.CaseSensitive != table.DataSet.CaseSensitive)
                {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if (table.Locale.ToString() != table.DataSet.Locale.ToString())
                {
                    this.Locale = table.Locale;
                }
                if (table.Namespace != table.DataSet.Namespace)
                {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            /// <summary>
            /// Columns come back through base deserialization; InitVars binds the typed fields to
            /// them by name.
            /// </summary>
            protected vCenterDetailsDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
            {
                this.InitVars();
            }

            /// <summary>
            /// This property and the four after it each return the column object stored by
            /// InitClass or InitVars, or null if a lookup by name failed.
            /// </summary>
            public System.Data.DataColumn appControlServerIPColumn
            {
                get
                {
                    return this.columnappControlServerIP;
                }
            }

            public System.Data.DataColumn vCenterIPColumn
            {
                get
                {
                    return this.columnvCenterIP;
                }
            }

            public System.Data.DataColumn vCenterPortColumn
            {
                get
                {
                    return this.columnvCenterPort;
                }
            }

            public System.Data.DataColumn UsernameColumn
            {
                get
                {
                    return this.columnUsername;
                }
            }

            public System.Data.DataColumn PasswordColumn
            {
                get
                {
                    return this.columnPassword;
                }
            }

            /// <summary>
            /// Hidden from designers; this is the same number as Rows.Count.
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public int Count
            {
                get
                {
                    return this.Rows.Count;
                }
            }

            /// <summary>
            /// Casts the row at the given position; an index outside the range 0 to Count minus 1
            /// makes Rows throw.
            /// </summary>
            public vCenterDetailsRow this[int index]
            {
                get
                {
                    return (vCenterDetailsRow) this.Rows[index];
                }
            }

            /// <summary>
            /// Subscription is synchronized on the instance, as for the other tables' events.
            /// </summary>
            public event vCenterDetailsRowChangeEventHandler vCenterDetailsRowChanging
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this.vCenterDetailsRowChangingHandler += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this.vCenterDetailsRowChangingHandler -= value;
                }
            }

            public event vCenterDetailsRowChangeEventHandler vCenterDetailsRowChanged
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this.vCenterDetailsRowChangedHandler += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this.vCenterDetailsRowChangedHandler -= value;
                }
            }

            public event vCenterDetailsRowChangeEventHandler vCenterDetailsRowDeleting
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this.vCenterDetailsRowDeletingHandler += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this.vCenterDetailsRowDeletingHandler -= value;
                }
            }

            public event vCenterDetailsRowChangeEventHandler vCenterDetailsRowDeleted
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
                {
                    this.vCenterDetailsRowDeletedHandler += value;
                }
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
                {
                    this.vCenterDetailsRowDeletedHandler -= value;
                }
            }

            /// <summary>
            /// Adds a prepared row; a row that already belongs to a table is rejected by Rows.Add.
            /// </summary>
            public void AddvCenterDetailsRow(vCenterDetailsRow row)
            {
                this.Rows.Add(row);
            }

            /// <summary>
            /// All five values are strings and none is checked here. Null leaves the field null,
            /// which the typed row accessors may report differently from an empty string.
            /// </summary>
            public vCenterDetailsRow AddvCenterDetailsRow(string appControlServerIP, string vCenterIP, string vCenterPort, string Username, string Password)
            {
                vCenterDetailsRow row = (vCenterDetailsRow) this.NewRow();
                // Position matters: the order here must follow InitClass, so that the first
                // argument becomes appControlServerIP and the last becomes Password.
                row.ItemArray = new object[] { appControlServerIP, vCenterIP, vCenterPort, Username, Password };
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// This method exposes the rows collection
            /// </summary>
            public virtual System.Collections.IEnumerator GetEnumerator()
            {
                // Returns the rows as objects, so callers cast each one to vCenterDetailsRow.
                return this.Rows.GetEnumerator();
            }

            /// <summary>
            /// This method clones the schema of a data table
            /// </summary>
            public override System.Data.DataTable Clone()
            {
                // Only columns and constraints are copied; InitVars must run, or the clone's
                // column properties return null.
                vCenterDetailsDataTable table = (vCenterDetailsDataTable) base.Clone();
                table.InitVars();
                return table;
            }

            /// <summary>
            /// DataTable calls this when it copies the table; the typed instance makes the cast in
            /// Clone succeed.
            /// </summary>
            protected override System.Data.DataTable CreateInstance()
            {
                return new vCenterDetailsDataTable();
            }

            /// <summary>
            /// Each lookup uses the exact column name created in InitClass.
            /// </summary>
            internal void InitVars()
            {
                this.columnappControlServerIP = base.Columns["appControlServerIP"];
                this.columnvCenterIP = base.Columns["vCenterIP"];
                this.columnvCenterPort = base.Columns["vCenterPort"];
                this.columnUsername = base.Columns["Username"];
                this.columnPassword = base.Columns["Password"];
            }

            /// <summary>
            /// Five string columns written as XML elements, added in the order that
            /// AddvCenterDetailsRow expects.
            /// </summary>
            private void InitClass()
            {
                this.columnappControlServerIP = new System.Data.DataColumn("appControlServerIP", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnappControlServerIP);
                this.columnvCenterIP = new System.Data.DataColumn("vCenterIP", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnvCenterIP);
                this.columnvCenterPort = new System.Data.DataColumn("vCenterPort", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnvCenterPort);
                this.columnUsername = new System.Data.DataColumn("Username", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnUsername);
                this.columnPassword = new System.Data.DataColumn("Password", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnPassword);
            }

            /// <summary>
            /// The row comes back detached with all five fields unset until it is filled and added.
            /// </summary>
            public vCenterDetailsRow NewvCenterDetailsRow()
            {
                return (vCenterDetailsRow) this.NewRow();
            }

            /// <summary>
            /// This method creates a new row from a row builder
            /// </summary>
            protected override System.Data.DataRow NewRowFromBuilder(System.Data.DataRowBuilder builder)
            {
                // Every row this table creates is a vCenterDetailsRow, which the typed casts
                // depend on.
                return new vCenterDetailsRow(builder);
            }

            /// <summary>
            /// This method gets the row type of this data table
            /// </summary>
            protected override System.Type GetRowType()
            {
                // Used when DataTable builds typed row arrays for this table.
                return typeof(vCenterDetailsRow);
            }

            /// <summary>
            /// Untyped RowChanged listeners run first; the typed handler receives the same row and
            /// action afterwards.
            /// </summary>
            protected override void OnRowChanged(System.Data.DataRowChangeEventArgs e)
            {
                base.OnRowChanged(e);
                if (this.vCenterDetailsRowChangedHandler != null)
                {
                    this.vCenterDetailsRowChangedHandler(this, new vCenterDetailsRowChangeEvent((vCenterDetailsRow) e.Row, e.Action));
                }
            }

            /// <summary>
            /// Called before the change takes effect; an exception from a handler stops the change.
            /// </summary>
            protected override void OnRowChanging(System.Data.DataRowChangeEventArgs e)
            {
                base.OnRowChanging(e);
                if (this.vCenterDetailsRowChangingHandler != null)
                {
                    this.vCenterDetailsRowChangingHandler(this, new vCenterDetailsRowChangeEvent((vCenterDetailsRow) e.Row, e.Action));
                }
            }

            /// <summary>
            /// The row may already be Deleted or Detached here, so handlers should avoid reading
            /// its current values.
            /// </summary>
            protected override void OnRowDeleted(System.Data.DataRowChangeEventArgs e)
            {
                base.OnRowDeleted(e);
                if (this.vCenterDetailsRowDeletedHandler != null)
                {
                    this.vCenterDetailsRowDeletedHandler(this, new vCenterDetailsRowChangeEvent((vCenterDetailsRow) e.Row, e.Action));
                }
            }

            /// <summary>
            /// Handlers see the row before deletion, while its values are still readable.
            /// </summary>
            protected override void OnRowDeleting(System.Data.DataRowChangeEventArgs e)
            {
                base.OnRowDeleting(e);
                if (this.vCenterDetailsRowDeletingHandler != null)
                {
                    this.vCenterDetailsRowDeletingHandler(this, new vCenterDetailsRowChangeEvent((vCenterDetailsRow) e.Row, e.Action));
                }
            }

            /// <summary>
            /// The row is removed from Rows immediately instead of being marked Deleted.
            /// </summary>
            public void RemovevCenterDetailsRow(vCenterDetailsRow row)
            {
                this.Rows.Remove(row);
            }
        }
    }
}
