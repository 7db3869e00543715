/*
 * Command-line entry point that checks the shape of the arguments and confirms that the parameter
 * XML file and the key file exist in the current working directory. It then hands one of four add
 * or remove commands to CredentialManager. Any exception raised along the way, including the
 * not-found error from XmlUtil, is caught at the top and only its message is printed, so failures
 * show as a single console line.
 */
using System;
using System.IO;

namespace VMCmd
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                Console.WriteLine("VMCmd Northwind Tooling, Ltd. 2013(c)\r\n");

                // Runs before the file checks, so a malformed command line prints usage even when
                // the files are absent.
                if (!validParams(args))
                {
                    PrintUsage();
                    return;
                }

                // Both file names are relative, so they resolve against the current working
                // directory rather than the executable's folder.
                string sXmlFilePath = "SentryVMParameters.xml";

                if (!File.Exists(sXmlFilePath))
                {
                    Console.WriteLine("Could not locate " + sXmlFilePath + " in the current working directory.");
                    return;
                }

                string keyPath = "rsa_psvm.xml";

                if (!File.Exists(keyPath))
                {
                    Console.WriteLine("Could not locate " + keyPath + " in the current working directory.\r\nPlease make sure the SentryVM service is running.");
                    return;
                }

                string keyContainerName = "DTS13"; //THIS MUST MATCH THE CONTAINER NAME USED BY SENTRYVM


                // Construction loads the key file, so any exception from that load is reported by
                // the outer catch before the XML file is touched.
                CredentialManager credManager = new CredentialManager(keyPath, sXmlFilePath, keyContainerName);

                // No final else is needed: validParams accepts only these four commands and has
                // already fixed how many arguments each may carry, so the args indexes below are
                // in range.
                string cred = args[0];
                if (cred == "-addvCenterCredential")
                {
                    string vCenterURL = "https://" + args[1] + "/sdk";
                    string vCenterUsername = args[2];
                    // The password argument is optional; with only three arguments an empty string
                    // is passed on and saved.
                    string vCenterPassword = "";

                    if(args.Length > 3)
                        vCenterPassword = args[3];

                    credManager.SaveVCenterCredentials(vCenterURL, vCenterUsername, vCenterPassword);

                    Console.WriteLine("vCenter credentials updated successfully.");
                }
                else if (cred == "-removevCenterCredential")
                {
                    credManager.RemoveVCenterCredentials();

                    Console.WriteLine("vCenter credentials removed successfully.");
                }
                else if (cred == "-addESXHostCredential")
                {
                    string esxHostIP = args[1];
                    string esxHUsername = args[2];
                    string esxHPassword = "";

                    if(args.Length > 3)
                        esxHPassword = args[3];

                    credManager.SaveESXHostCredentials(esxHostIP, esxHUsername, esxHPassword);

                    Console.WriteLine("ESXHost credentials updated successfully.");
                }
                else if (cred == "-removeESXHostCredential")
                {
                    string esxHostIP = args[1];
                    credManager.RemoveESXHostCredentials(esxHostIP);

                    Console.WriteLine("ESXHost credentials removed successfully.");
                }
                
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            
        }
        private static void PrintUsage()
        {
            Console.WriteLine("Example usages:\r\n");
            Console.WriteLine("\tVMCmd -addvCenterCredential [host] [user] [pwd]");
            Console.WriteLine("\tVMCmd -removevCenterCredential");
            Console.WriteLine("\tVMCmd -addESXHostCredential [host|*] [user] [pwd]");
            Console.WriteLine("\tVMCmd -removeESXHostCredential [host|*]");
        }

        /// <summary>
        /// Returns true only for a known command with the right argument count: add commands take 3
        /// or 4 (password optional), removing vCenter takes exactly 1 and removing an ESX host
        /// exactly 2. An empty array or an unknown command falls through as false.
        /// </summary>
        private static bool validParams(string[] args)
        {
            bool valid = false;

            if (args.Length == 0)
                return valid;
            
            //validate required args
            string cmd = args[0];

            switch (cmd)
            {
                case "-addvCenterCredential":
                    valid = args.Length == 4 || args.Length == 3;
                    break;

                case "-removevCenterCredential":
                    valid = args.Length == 1;
                    break;
                
                case "-addESXHostCredential":
                    valid = args.Length == 4 || args.Length == 3;
                    break;

                case "-removeESXHostCredential":
                    valid = args.Length == 2;
                    break;
            }

            return valid;
        }
    }
}
