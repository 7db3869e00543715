/*
 * Produces inventory listings in list.txt for the vSphere server: listbackup records each host's
 * virtual machines with power-state codes, and listrestore records each host's datastore names.
 * Both connect through ESXTool.cb, gather every HostSystem, and build one row per host in the same
 * order. They then resolve each host's datacenter and write one INI entry per host. A failed
 * connection sets ESXTool.iErrorType to ERR_CONNECTION and returns before anything is written.
 */
using System;
using System.Collections;

namespace PrireVan
{
    public class List
    {
        /// <summary>
        /// Codes stored in list rows and keys. Both state readers return -1 for any value not
        /// listed.
        /// </summary>
        const int VM_POWEREDOFF = 0;
        const int VM_SUSPENDED = 1;
        const int VM_POWEREDON = 2;
        const int HOST_DISCONNECTED = 0;
        const int HOST_NOTRESPONDING = 1;
        const int HOST_CONNECTED = 2;

        /// <summary>
        /// Maps the host's summary.runtime.connectionState string to a code; for example,
        /// notResponding gives 1.
        /// </summary>
        private static int hostsystemConnectionState(VimApi.ManagedObjectReference _hostsystem)
        {

            string connectionState = ESXTool.cb.getServiceUtil().GetDynamicProperty(_hostsystem, "summary.runtime.connectionState").ToString();

            if (connectionState == "connected")
            { return (HOST_CONNECTED); }
            else if (connectionState == "disconnected")
            { return (HOST_DISCONNECTED); }
            else if (connectionState == "notResponding")
            { return (HOST_NOTRESPONDING); }
            else
            { return (-1); }

        }

        /// <summary>
        /// Maps runtime.powerState to a code: poweredOn gives 2 and suspended gives 1.
        /// </summary>
        private static int virtualMachineConnectionState(VimApi.ManagedObjectReference _virtualMachine)
        {

            string powerState = ESXTool.cb.getServiceUtil().GetDynamicProperty(_virtualMachine, "runtime.powerState").ToString();

            if (powerState == "poweredOff")
            { return (VM_POWEREDOFF); }
            else if (powerState == "poweredOn")
            { return (VM_POWEREDON); }
            else if (powerState == "suspended")
            { return (VM_SUSPENDED); }
            else
            { return (-1); }

        }

        public static void listbackup()
        {
            // Elenco delle VM disponibili
            ArrayList hostsystems_DS = new ArrayList();
            VimApi.ManagedObjectReference[] virtualmachinesS4H = null;
            ArrayList itemsHS = new ArrayList();
            ArrayList itemsDS_S4DC = new ArrayList();

            Log.log_operation("Connessione al server vSphere " + ESXTool.cli_url.Host + " in corso...");

            // The catch logs OER with ERR_CONNECTION and sets iErrorType, which Main copies into
            // the final status.
            try { ESXTool.cb.connect(); }
            catch (Exception e)
            { Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.ERR_CONNECTION); ESXTool.iErrorType = ESXTool.ERR_CONNECTION; return; }
            Log.log_operation("Connesso al server vSphere " + ESXTool.cli_url.Host + "!");

            Log.log_operation("Ricerca degli Hostsystem in corso...");
            // Build a list of all the hostsystems in a DC
            hostsystems_DS = ESXTool.cb.getServiceUtil().GetDecendentMoRefs((VimApi.ManagedObjectReference)null, "HostSystem");

            // Per ogni HS ottengo le VM e il loro stato
            foreach (var i in hostsystems_DS)
            {
                // Each entry is an IList whose [0] is the host reference and [1] its name, as used
                // when writing the key below.
                virtualmachinesS4H = (VimApi.ManagedObjectReference[])ESXTool.cb.getServiceUtil().GetDynamicProperty((VimApi.ManagedObjectReference)((IList)i)[0], "vm");
                // A host with no VMs leaves its vm property unset; its row stays empty.
                foreach (VimApi.ManagedObjectReference virtualmachine in virtualmachinesS4H ?? new VimApi.ManagedObjectReference[0])
                {
                    // Each VM adds two items, name then power-state code. A host with web on and
                    // db off therefore yields web,2,db,0.
                    itemsHS.Add(ESXTool.cb.getServiceUtil().GetDynamicProperty(virtualmachine, "config.name"));
                    itemsHS.Add(virtualMachineConnectionState(virtualmachine));
                }
                // ToArray copies the items, so clearing itemsHS afterwards does not empty the
                // stored row.
                itemsDS_S4DC.Add(itemsHS.ToArray().Clone());
                itemsHS.Clear();
            }

            // Ottenimento nomi Datacenter
            for (int j = 0; j <= (hostsystems_DS.Count - 1); j += 1)
            {
                // The section is the datacenter name and reference value joined by '|'. The key is
                // host name|host reference value|connection code, and the value is the row.
                VimApi.ManagedObjectReference hsmor = (VimApi.ManagedObjectReference)((IList)hostsystems_DS[j])[0];
                // Three parent hops, assuming the host sits in a compute resource directly under
                // the datacenter's host folder.
                VimApi.ManagedObjectReference dcmor = ESXTool.cb.getServiceUtil().GetMoRefProp(ESXTool.cb.getServiceUtil().GetMoRefProp(ESXTool.cb.getServiceUtil().GetMoRefProp(hsmor, "parent"), "parent"), "parent");

                // Aggiunta delle VM nella linea
                string RowLine = string.Empty;
                // Row j belongs to host j because both loops walk hostsystems_DS in the same
                // order.
                object[] items = (object[])itemsDS_S4DC[j];
                for (int i = 0; i <= (items.Length - 1); i += 1)
                {
                    // Adds a trailing '|' that the Trim below removes, so web,2,db,0 becomes
                    // web|2|db|0.
                    RowLine = RowLine + items[i] + "|";
                }
                // Scrittura record nel file di lista
                File_IO.WriteIniData(Common.formatString2TXT(ESXTool.cb.getServiceUtil().GetDynamicProperty(dcmor, "name").ToString() + "|" + Common.formatString2TXT(dcmor.Value)), Common.formatString2TXT(Convert.ToString(((IList)hostsystems_DS[j])[1])) + "|" + Common.formatString2TXT(hsmor.Value) + "|" + Common.formatString2TXT(hostsystemConnectionState(hsmor).ToString()), Common.formatString2TXT(RowLine.Trim('|')));
            }

        }

        public static void listrestore()
        {
            // Connessione ai Datastore Disponibili
            ArrayList hostsystems_DS;
            ArrayList itemsHS = new ArrayList();
            ArrayList itemsDS_S4DC = new ArrayList();
            hostsystems_DS = new ArrayList();
            VimApi.ManagedObjectReference[] datastoresS4H = null;

            Log.log_operation("Connessione al server vSphere " + ESXTool.cli_url.Host + " in corso...");

            try { ESXTool.cb.connect(); }
            catch (Exception e)
            { Log.log_operation(ESXTool.ESX_OP_OER + "|" + ESXTool.ERR_CONNECTION); ESXTool.iErrorType = ESXTool.ERR_CONNECTION; return; }
            Log.log_operation("Connesso al server vSphere " + ESXTool.cli_url.Host + "!");

            Log.log_operation("Ricerca degli Hostsystem in corso...");
            // Build a list of all the hostsystems in a DC
            hostsystems_DS = ESXTool.cb.getServiceUtil().GetDecendentMoRefs((VimApi.ManagedObjectReference)null, "HostSystem");

            // Per ogni HS ottengo i DS
            foreach (var i in hostsystems_DS)
            {
                // Each datastore reference contributes only its info.name, so rows hold plain
                // names such as ds1|ds2.
                datastoresS4H = (VimApi.ManagedObjectReference[])ESXTool.cb.getServiceUtil().GetDynamicProperty((VimApi.ManagedObjectReference)((IList)i)[0], "datastore");
                foreach (VimApi.ManagedObjectReference datastore in datastoresS4H)
                {
                    itemsHS.Add(ESXTool.cb.getServiceUtil().GetDynamicProperty(datastore, "info.name"));
                }
                // Same row handling as listbackup: one copied array per host, kept in host order.
                itemsDS_S4DC.Add(itemsHS.ToArray().Clone());
                itemsHS.Clear();
            }

            // Ottenimento nomi Datacenter
            for (int j = 0; j <= (hostsystems_DS.Count - 1); j += 1)
            {
                VimApi.ManagedObjectReference hsmor = (VimApi.ManagedObjectReference)((IList)hostsystems_DS[j])[0];
                // The datacenter and entry layout are resolved exactly as in listbackup; only the
                // row content differs.
                VimApi.ManagedObjectReference dcmor = ESXTool.cb.getServiceUtil().GetMoRefProp(ESXTool.cb.getServiceUtil().GetMoRefProp(ESXTool.cb.getServiceUtil().GetMoRefProp(hsmor, "parent"), "parent"), "parent");

                // Aggiunta dei Datastore nella linea
                string RowLine = string.Empty;
                object[] items = (object[])itemsDS_S4DC[j];
                for (int i = 0; i <= (items.Length - 1); i += 1)
                {
                    RowLine = RowLine + items[i] + "|";
                }
                // Scrittura record nel file di lista
                File_IO.WriteIniData(Common.formatString2TXT(ESXTool.cb.getServiceUtil().GetDynamicProperty(dcmor, "name").ToString() + "|" + Common.formatString2TXT(dcmor.Value)), Common.formatString2TXT(Convert.ToString(((IList)hostsystems_DS[j])[1])) + "|" + Common.formatString2TXT(hsmor.Value) + "|" + Common.formatString2TXT(hostsystemConnectionState(hsmor).ToString()), Common.formatString2TXT(RowLine.Trim('|')));
            }

        }
    }
}
