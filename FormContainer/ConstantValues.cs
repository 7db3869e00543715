namespace FormContainer
{
	/// <summary>
	/// Summary description for ConstantValues.
	/// </summary>
	public class ConstantValues
	{
		public const string ThreadName				= "FormSheet";
		public const string FeatureTitle			= "FeatureTitle";
		public const string HelpFileName			= "HelpFileName";
		public const string LhsEntry				= "LHSEntry";
		public const string Mode					= "Mode";
		public const string Title					= "Title";
		public const string SubTitle				= "SubTitle";
		/// <summary>
		/// Keys from here down are names of configuration entries, so renaming one breaks lookups
		/// of values that were stored under the old name.
		/// </summary>
		public const string StringRes				= "Strings";			//Ref added for resource change
		public const string MasterCompleteMode		= "MasterCompleteMode";	//Ref added for MasterGuiContainer
		public const string HelpID					= "HelpID";				//Ref added for step specific help support
		/// <summary>
		/// Per the key's own note, the value under this key is set once and must not be changed
		/// afterwards.
		/// </summary>
		public const string ResourceContext			= "ResourceContext";	//Resource context that is not supposed to be modified/changed ever
		public const string NextBtnCaption			= "NextBtnCaption";		//Label on the Next button on GUI
		public const string GuiContainerConfiguration = "GuiContainerConfiguration"; //Configures the GUI Container

		//Key to identify the context
		public const string NoLhs ="No LHS";		//Use this throughout even in Resource File for context comparison
		public const string CCFFacilityCode = "CCFFacilityCode"; //To identify the CCF facility code, If no one was already handling CCF, then service name is one used if no one is active.

		

		/// <summary>
		/// Numeric facility code, unlike the string keys above it.
		/// </summary>
		public const uint	GuiContainerFacility			= 320;			//Facility Code
	}
}
