namespace Alvovio.Installer.Common
{
    /// <summary>
    /// The install modes that the vCenter pages compare InstallMode.Mode with; the values are
    /// VCenterConfig's (INSTALL 1, REPAIR 4, UNINSTALL 5): deleting the plug-in is the uninstall.
    /// </summary>
    public enum INSTALL_MODE
    {
        INSTALL_DELETE_PLUGIN = 5
    }
}
