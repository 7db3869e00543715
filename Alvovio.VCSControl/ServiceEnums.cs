/*
 * Declares enums for service states, access rights, a control code, start types and error-control
 * levels.
 */
namespace Alvovio.VCSControl
{
    // The Win32 service manager's values (winsvc.h), as AppControlConfig passes them to advapi32.

    public enum ServiceState
    {
        /// <summary>
        /// Unknown and NotFound lie outside 1 to 4, the states the service manager itself reports.
        /// </summary>
        Unknown = -1,
        NotFound = 0,
        Stop = 1,
        Starting = 2,
        Stopping = 3,
        Run = 4
    }

    [System.Flags]
    public enum ServiceManagerRights
    {
        Connect = 0x0001
    }

    [System.Flags]
    public enum ServiceRights
    {
        /// <summary>
        /// These are flags, so members combine with |; for example, QueryStatus | Stop gives
        /// 0x0024.
        /// </summary>
        QueryStatus = 0x0004,
        Stop = 0x0020,
        StandardRightsRequired = 0xF0000
    }

    public enum ServiceControl
    {
        Stop = 0x00000001
    }

    public enum ServiceBootFlag
    {
        Start = 0x00000000,
        SystemStart = 0x00000001,
        AutoStart = 0x00000002,
        DemandStart = 0x00000003,
        Disabled = 0x00000004
    }

    public enum ServiceError
    {
        Ignore = 0x00000000,
        Normal = 0x00000001,
        Severe = 0x00000002,
        Critical = 0x00000003
    }
}
