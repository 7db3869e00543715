using System.Data;
using CommonUtility;

namespace Alvovio.VCSControl
{
    /// <summary>
    /// The vCenter pages' data: the default port they show, and the page attributes, which are
    /// VCenterConfigRepository's, so that what the pages set is what the vCenter steps read.
    /// </summary>
    public class UserInputPageRepository : DataSet
    {
        public UserInputPageRepository()
        {
            DataSetName = "UserInputPageRepository";
            Tables.Add(new PageCustomizationDataTable());
        }

        public PageCustomizationDataTable PageCustomization { get { return (PageCustomizationDataTable)Tables["PageCustomization"]; } }
        public VCenterConfigRepository.PageAttributesDataTable PageAttributes { get { return VCenterConfigRepository.SharedPageAttributes; } }

        public class PageCustomizationDataTable : TypedTable<PageCustomizationRow>
        {
            public PageCustomizationDataTable() : base("PageCustomization", "DefaultPort", typeof(string)) { }
            public PageCustomizationRow AddPageCustomizationRow(string defaultPort) { return AddRow(defaultPort); }
        }

        public class PageCustomizationRow : DataRow
        {
            internal PageCustomizationRow(DataRowBuilder builder) : base(builder) { }
            public string DefaultPort { get { return this["DefaultPort"] as string; } set { this["DefaultPort"] = value; } }
        }
    }
}
