/*
 * Holds the application settings class and a module-style accessor for it, so that code can reach
 * the one shared MySettings instance through My.Settings.
 */
using System.Configuration;
using System.Diagnostics;
using System.CodeDom.Compiler;

namespace PrireVan.My {
	using Microsoft.VisualBasic;
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0"), 
	 global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	internal sealed class MySettings : global::System.Configuration.ApplicationSettingsBase {
		
		/// <summary>
		/// Created once per process and wrapped by ApplicationSettingsBase.Synchronized, so
		/// property access on the shared instance is serialized across threads.
		/// </summary>
		private static MySettings defaultInstance = ((MySettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings())));
		
		public static MySettings Default {
			get {
				return defaultInstance;
			}
		}
	}
}

namespace PrireVan.My
{
	using System.ComponentModel;
	using System.Diagnostics;

	using Microsoft.VisualBasic;
	using Microsoft.VisualBasic.CompilerServices;

	using System.Resources;
	
	/// <summary>
	/// The StandardModule attribute lets VB callers use Settings without naming this class; the
	/// property simply forwards to MySettings.Default.
	/// </summary>
	[Microsoft.VisualBasic.CompilerServices.StandardModule()]
	[System.Diagnostics.DebuggerNonUserCodeAttribute(), Microsoft.VisualBasic.HideModuleNameAttribute()]
	internal sealed class MySettingsProperty
	{
		[System.ComponentModel.Design.HelpKeyword("My.Settings")]
		internal static PrireVan.My.MySettings Settings
		{
			get
			{
				return PrireVan.My.MySettings.Default;
			}
		}
	}
}
