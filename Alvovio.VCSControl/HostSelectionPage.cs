using System.Data;
using System.Drawing;
using System.Windows.Forms;
using FormContainer;

namespace Alvovio.VCSControl
{
    /// <summary>
    /// The virtual machine selection page: the machines that the vCenter discovery found, listed
    /// under their hosts. The last page made is the one that VCenterConfig fills (hostSelectionPage).
    /// </summary>
    public class HostSelectionPage : WizardPageStep
    {
        public static HostSelectionPage hostSelectionPage;

        private readonly HostSelectionPageRepository pageRepository = new HostSelectionPageRepository();
        private readonly TreeView machinesTree = new TreeView { Dock = DockStyle.Fill, CheckBoxes = true, Enabled = false };

        public HostSelectionPage()
        {
            ImageList images = new ImageList { ImageSize = new Size(16, 16) };
            images.Images.Add("VCenter", Resources.VCenter);
            images.Images.Add("VM", Resources.VM);
            images.Images.Add("OfflineVm", Resources.OfflineVm);
            images.Images.Add("VM_Bad", Resources.VM_Bad);
            machinesTree.ImageList = images;
            Controls.Add(machinesTree);
            hostSelectionPage = this;
        }

        public override int GetDataRW(ref DataSet o_pdsStepDS)
        {
            o_pdsStepDS = pageRepository;
            return 0;
        }

        /// <summary>Lists the discovered machines under their hosts and lets the user pick them.</summary>
        public void EnableControls()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(EnableControls));
                return;
            }
            machinesTree.BeginUpdate();
            machinesTree.Nodes.Clear();
            foreach (VCenterDiscoveryRepository.VirtualMachineRow vm in pageRepository.VirtualMachine)
            {
                // The discovery's tree places each VM under its host (vCenterData: Name, Parent, Type, ReferenceValue).
                string host = vm.Parent;
                foreach (DataRow item in vCenterDiscoveryHelper.ds.vCenterData.Select(string.Format("ReferenceValue = '{0}'", vm.ReferenceValue)))
                    foreach (DataRow parent in vCenterDiscoveryHelper.ds.vCenterData.Select(string.Format("ReferenceValue = '{0}'", item["Parent"])))
                        host = (string)parent["Name"];
                TreeNode hostNode = machinesTree.Nodes[host] ?? machinesTree.Nodes.Add(host, host, "VCenter", "VCenter");
                string image = vm.ErrorCode != 0 ? "VM_Bad" : vm.GuestState == "running" ? "VM" : "OfflineVm";
                string text = string.IsNullOrEmpty(vm.IP) ? vm.VMName : vm.VMName + " (" + vm.IP + ")";
                hostNode.Nodes.Add(vm.ReferenceValue, text, image, image);
            }
            machinesTree.ExpandAll();
            machinesTree.EndUpdate();
            machinesTree.Enabled = true;
        }
    }

    /// <summary>The machines that HostSelectionPage lists, as the discovery found them.</summary>
    public class HostSelectionPageRepository : DataSet
    {
        public HostSelectionPageRepository()
        {
            DataSetName = "HostSelectionPageRepository";
            Tables.Add(new VCenterDiscoveryRepository.VirtualMachineDataTable());
        }

        public VCenterDiscoveryRepository.VirtualMachineDataTable VirtualMachine
        {
            get { return (VCenterDiscoveryRepository.VirtualMachineDataTable)Tables["VirtualMachine"]; }
        }
    }
}
