namespace Alvovio.VCSControl
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Alvovio.VCSControl.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string Err_NamespaceRegisterFailed
        {
            get
            {
                return ResourceManager.GetString("Err_NamespaceRegisterFailed", resourceCulture);
            }
        }

        internal static string Error_AppHAConsole_Exists
        {
            get
            {
                return ResourceManager.GetString("Error_AppHAConsole_Exists", resourceCulture);
            }
        }

        internal static string Error_AppHealthPluginDeregisterFailed
        {
            get
            {
                return ResourceManager.GetString("Error_AppHealthPluginDeregisterFailed", resourceCulture);
            }
        }

        internal static string Error_AppHealthPluginRegisterFailed
        {
            get
            {
                return ResourceManager.GetString("Error_AppHealthPluginRegisterFailed", resourceCulture);
            }
        }

        internal static string Error_BEConfiguration_Failed
        {
            get
            {
                return ResourceManager.GetString("Error_BEConfiguration_Failed", resourceCulture);
            }
        }

        internal static string Error_CannotAuthenticateUser
        {
            get
            {
                return ResourceManager.GetString("Error_CannotAuthenticateUser", resourceCulture);
            }
        }

        internal static string Error_CannotConfigureAT
        {
            get
            {
                return ResourceManager.GetString("Error_CannotConfigureAT", resourceCulture);
            }
        }

        internal static string Error_CannotConfigureSSO
        {
            get
            {
                return ResourceManager.GetString("Error_CannotConfigureSSO", resourceCulture);
            }
        }

        internal static string Error_CannotConfigureTomcat
        {
            get
            {
                return ResourceManager.GetString("Error_CannotConfigureTomcat", resourceCulture);
            }
        }

        internal static string Error_CannotConnectvCenter
        {
            get
            {
                return ResourceManager.GetString("Error_CannotConnectvCenter", resourceCulture);
            }
        }

        internal static string Error_CannotCopyGuestPackages
        {
            get
            {
                return ResourceManager.GetString("Error_CannotCopyGuestPackages", resourceCulture);
            }
        }

        internal static string Error_CannotUnconfigureAT
        {
            get
            {
                return ResourceManager.GetString("Error_CannotUnconfigureAT", resourceCulture);
            }
        }

        internal static string Error_CannotUnconfigureTomcat
        {
            get
            {
                return ResourceManager.GetString("Error_CannotUnconfigureTomcat", resourceCulture);
            }
        }

        internal static string Error_DBConfigureFailed
        {
            get
            {
                return ResourceManager.GetString("Error_DBConfigureFailed", resourceCulture);
            }
        }

        internal static string Error_DBUnconfigureFailed
        {
            get
            {
                return ResourceManager.GetString("Error_DBUnconfigureFailed", resourceCulture);
            }
        }

        internal static string Error_InvalidGuestDetails
        {
            get
            {
                return ResourceManager.GetString("Error_InvalidGuestDetails", resourceCulture);
            }
        }

        internal static string Error_InvalidIPUsernamePassword
        {
            get
            {
                return ResourceManager.GetString("Error_InvalidIPUsernamePassword", resourceCulture);
            }
        }

        internal static string Error_InvalidSRMInput
        {
            get
            {
                return ResourceManager.GetString("Error_InvalidSRMInput", resourceCulture);
            }
        }

        internal static string Error_NoVirtualMachineSelected
        {
            get
            {
                return ResourceManager.GetString("Error_NoVirtualMachineSelected", resourceCulture);
            }
        }

        internal static string Error_SRMConfigureFailed
        {
            get
            {
                return ResourceManager.GetString("Error_SRMConfigureFailed", resourceCulture);
            }
        }

        internal static string Error_VCenter_Version_Old
        {
            get
            {
                return ResourceManager.GetString("Error_VCenter_Version_Old", resourceCulture);
            }
        }

        internal static string Info_BEConfiguration_Progress
        {
            get
            {
                return ResourceManager.GetString("Info_BEConfiguration_Progress", resourceCulture);
            }
        }

        internal static string Info_ClickNextGuestInstallConfigure
        {
            get
            {
                return ResourceManager.GetString("Info_ClickNextGuestInstallConfigure", resourceCulture);
            }
        }

        internal static string Info_ClickNextGuestRepairConfigure
        {
            get
            {
                return ResourceManager.GetString("Info_ClickNextGuestRepairConfigure", resourceCulture);
            }
        }

        internal static string Info_ClickNextInstallConfigure
        {
            get
            {
                return ResourceManager.GetString("Info_ClickNextInstallConfigure", resourceCulture);
            }
        }

        internal static string Info_ClickNextRepairConfigure
        {
            get
            {
                return ResourceManager.GetString("Info_ClickNextRepairConfigure", resourceCulture);
            }
        }

        internal static string Info_ClickNextSRMInstallConfigure
        {
            get
            {
                return ResourceManager.GetString("Info_ClickNextSRMInstallConfigure", resourceCulture);
            }
        }

        internal static string Info_ClickNextSRMRepairConfigure
        {
            get
            {
                return ResourceManager.GetString("Info_ClickNextSRMRepairConfigure", resourceCulture);
            }
        }

        internal static string Info_ConfiguringAuthentication
        {
            get
            {
                return ResourceManager.GetString("Info_ConfiguringAuthentication", resourceCulture);
            }
        }

        internal static string Info_ConfiguringDB
        {
            get
            {
                return ResourceManager.GetString("Info_ConfiguringDB", resourceCulture);
            }
        }

        internal static string Info_ConfiguringSRM
        {
            get
            {
                return ResourceManager.GetString("Info_ConfiguringSRM", resourceCulture);
            }
        }

        internal static string Info_ConfiguringSSO
        {
            get
            {
                return ResourceManager.GetString("Info_ConfiguringSSO", resourceCulture);
            }
        }

        internal static string Info_ConfiguringTomcat
        {
            get
            {
                return ResourceManager.GetString("Info_ConfiguringTomcat", resourceCulture);
            }
        }

        internal static string Info_ConnectingvCenter
        {
            get
            {
                return ResourceManager.GetString("Info_ConnectingvCenter", resourceCulture);
            }
        }

        internal static string Info_CopyingGuestPackages
        {
            get
            {
                return ResourceManager.GetString("Info_CopyingGuestPackages", resourceCulture);
            }
        }

        internal static string Info_CreatingDependencies
        {
            get
            {
                return ResourceManager.GetString("Info_CreatingDependencies", resourceCulture);
            }
        }

        internal static string Info_Discovering
        {
            get
            {
                return ResourceManager.GetString("Info_Discovering", resourceCulture);
            }
        }

        internal static string Info_RegisteringPlugin
        {
            get
            {
                return ResourceManager.GetString("Info_RegisteringPlugin", resourceCulture);
            }
        }

        internal static string Info_StartingAppHAServices
        {
            get
            {
                return ResourceManager.GetString("Info_StartingAppHAServices", resourceCulture);
            }
        }

        internal static string Info_StartingATService
        {
            get
            {
                return ResourceManager.GetString("Info_StartingATService", resourceCulture);
            }
        }

        internal static string Info_StartingTomcatService
        {
            get
            {
                return ResourceManager.GetString("Info_StartingTomcatService", resourceCulture);
            }
        }

        internal static string Info_UnconfiguringAuthentication
        {
            get
            {
                return ResourceManager.GetString("Info_UnconfiguringAuthentication", resourceCulture);
            }
        }

        internal static string Info_UnconfiguringDB
        {
            get
            {
                return ResourceManager.GetString("Info_UnconfiguringDB", resourceCulture);
            }
        }

        internal static string Info_UnconfiguringTomcat
        {
            get
            {
                return ResourceManager.GetString("Info_UnconfiguringTomcat", resourceCulture);
            }
        }

        internal static string Info_UnregisteringPlugin
        {
            get
            {
                return ResourceManager.GetString("Info_UnregisteringPlugin", resourceCulture);
            }
        }

        internal static string Info_VerifyPluginRegistration
        {
            get
            {
                return ResourceManager.GetString("Info_VerifyPluginRegistration", resourceCulture);
            }
        }

        internal static string Warn_PluginNotRegistered
        {
            get
            {
                return ResourceManager.GetString("Warn_PluginNotRegistered", resourceCulture);
            }
        }

        internal static string Warn_RepairSfmh
        {
            get
            {
                return ResourceManager.GetString("Warn_RepairSfmh", resourceCulture);
            }
        }

        internal static string Warn_Uninstall_ConnectionFailure
        {
            get
            {
                return ResourceManager.GetString("Warn_Uninstall_ConnectionFailure", resourceCulture);
            }
        }

        internal static string Warn_Uninstall_EmptyVcenterDetails
        {
            get
            {
                return ResourceManager.GetString("Warn_Uninstall_EmptyVcenterDetails", resourceCulture);
            }
        }
    }
}
