/*
 * Holds the tasks page's state in two typed tables that the constructor creates. TasksRep lists
 * each task with a numeric Id, the name of the data set it targets, a description, a mode and a
 * status text. InstancedRepositoriesData records, for each repository, the assembly, the provider
 * class, an identifier and the target table name. Rows are built through the Add...Row methods in
 * column order and read back through the row properties.
 */
using System.Data;
using CommonUtility;

namespace Alvovio.Wizards.CommonPages
{
    /// <summary>
    /// The tasks page's data: the tasks shown (copied from the registered repositories' task
    /// tables) and the registered repositories with the providers that hand them out.
    /// </summary>
    public class TasksPageRepository : DataSet
    {
        public TasksPageRepository()
        {
            DataSetName = "TasksPageRepository";
            Tables.Add(new TasksRepDataTable());
            Tables.Add(new InstancedRepositoriesDataDataTable());
        }

        public TasksRepDataTable TasksRep { get { return (TasksRepDataTable)Tables["TasksRep"]; } }
        public InstancedRepositoriesDataDataTable InstancedRepositoriesData { get { return (InstancedRepositoriesDataDataTable)Tables["InstancedRepositoriesData"]; } }

        public class TasksRepDataTable : TypedTable<TasksRepRow>
        {
            /// <summary>
            /// Id is the only column that is not a string. Its getter is a hard int cast that
            /// throws on DBNull, while the four string getters return null for unset values.
            /// </summary>
            public TasksRepDataTable()
                : base("TasksRep", "Id", typeof(int), "TargetDataSetName", typeof(string), "Description", typeof(string), "Mode", typeof(string), "Status", typeof(string)) { }

            /// <summary>
            /// The arguments go to AddRow in column order, so each one lands in the column at the
            /// same position. For example, the second argument becomes TargetDataSetName.
            /// </summary>
            public TasksRepRow AddTasksRepRow(int id, string targetDataSetName, string description, string mode, string status)
            {
                return AddRow(id, targetDataSetName, description, mode, status);
            }
        }

        public class TasksRepRow : DataRow
        {
            /// <summary>
            /// Keeps this one-parameter signature because TypedTable builds rows through it by
            /// reflection.
            /// </summary>
            internal TasksRepRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return (int)this["Id"]; } set { this["Id"] = value; } }
            public string TargetDataSetName { get { return this["TargetDataSetName"] as string; } set { this["TargetDataSetName"] = value; } }
            public string Description { get { return this["Description"] as string; } set { this["Description"] = value; } }
            public string Mode { get { return this["Mode"] as string; } set { this["Mode"] = value; } }
            public string Status { get { return this["Status"] as string; } set { this["Status"] = value; } }
        }

        public class InstancedRepositoriesDataDataTable : TypedTable<InstancedRepositoriesDataRow>
        {
            public InstancedRepositoriesDataDataTable()
                : base("InstancedRepositoriesData", "AssemblyName", typeof(string), "InstanceProviderClassName", typeof(string),
                       "RepositoryIdentifier", typeof(string), "TargetTableName", typeof(string)) { }

            /// <summary>
            /// All four values are strings, so a swapped pair of arguments goes unnoticed. The
            /// order must match the column list in the constructor.
            /// </summary>
            public InstancedRepositoriesDataRow AddInstancedRepositoriesDataRow(string assemblyName, string instanceProviderClassName, string repositoryIdentifier, string targetTableName)
            {
                return AddRow(assemblyName, instanceProviderClassName, repositoryIdentifier, targetTableName);
            }
        }

        public class InstancedRepositoriesDataRow : DataRow
        {
            internal InstancedRepositoriesDataRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// These getters use hard casts, so reading an unset column throws
            /// InvalidCastException. The TasksRep getters, by contrast, return null in that case.
            /// </summary>
            public string AssemblyName { get { return (string)this["AssemblyName"]; } set { this["AssemblyName"] = value; } }
            public string InstanceProviderClassName { get { return (string)this["InstanceProviderClassName"]; } set { this["InstanceProviderClassName"] = value; } }
            public string RepositoryIdentifier { get { return (string)this["RepositoryIdentifier"]; } set { this["RepositoryIdentifier"] = value; } }
            public string TargetTableName { get { return (string)this["TargetTableName"]; } set { this["TargetTableName"] = value; } }
        }
    }
}
