using System;

namespace Alvovio.VCPluginUtil
{
    /// <summary>
    /// Class Name: VCPluginUtil
    /// Description: This util class-file to be run as a separate process
    /// to carry out plugin registration/unregistration operations.
    /// It is basically a command line interface over the functions
    /// available in the PluginRegistration class.
    /// </summary>
    
    class VCPluginUtil
    {
        static void Main(string[] args)
        {
            // Six arguments are required; extra arguments are ignored.
            if (args.Length < 6)
            {
                System.Console.WriteLine("Invalid Usage!");
                System.Console.WriteLine("Usage: <ApplicationHAServer_IP> <VCenterServer_IP> <VCenterServerSDK_Port> <VCenterServer_Username> <VCenterServer_Password> <register|unregister>");
                return;
            }

            PluginRegistration plugReg = new PluginRegistration();
            long errorCode = 0;
            string errorString = "";

            // The comparison is case-sensitive, so "Register" falls through to the unsupported
            // branch.
            if (String.Compare (args[5], "register") == 0)
            {
                // The HA server address is args[0] on the command line but goes last in the call,
                // as configServIP.
                errorCode = plugReg.RegisterPlugin(args[1], args[2], args[3], args[4], args[0], ref errorString);
            }

            else if (String.Compare(args[5], "unregister") == 0)
            {
                errorCode = plugReg.UnRegisterPlugin(args[1], args[2], args[3], args[4], args[0], ref errorString);
            }

            else
            {
                System.Console.WriteLine("UnSupported Operation: " + args[5]);
            }

            // Both lines are printed even for an unsupported operation, which then reports
            // ErrorCode = 0 and an empty ErrorString.
            System.Console.WriteLine("ErrorCode = " + errorCode);
            System.Console.WriteLine("ErrorString = " + errorString);

        }
    }
} //Namespace VCPluginUtil
