/*
 * Builds a per-object PowerShell runspace with the Exchange management snap-in, unlike the shared
 * singleton handler, and reports setup through Initialize's return value. Initialize must run
 * before the runspace exists; it returns 0 on success or 0xb when an ArgumentNullException is
 * caught, and other exceptions reach the caller.
 */
using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Runtime.InteropServices;

    internal class CExchCommandHandlerEx : IDisposable { 
    
        private int m_InitResult;
        private RunspaceConfiguration m_RunSpaceConfig;
        private Runspace m_RunSpace;
        private RunspaceInvoke m_runSpaceInvoker;
        private void ReleaseRunspace () {
            if (m_RunSpaceConfig != null) {
                m_RunSpace.Close();
                m_RunSpaceConfig = null;
            }
        }

        /// <summary>
        /// -1 marks a handler whose Initialize has not finished; Dispose before Initialize does
        /// nothing, since ReleaseRunspace skips a null configuration.
        /// </summary>
        public CExchCommandHandlerEx () {
            m_InitResult = -1;
            m_RunSpaceConfig = null;
            m_RunSpace = null;
            m_runSpaceInvoker = null;
        }

        public int Initialize () {
            PSSnapInException warning = null;
            try {
                m_RunSpaceConfig = RunspaceConfiguration.Create();
                m_RunSpaceConfig.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.E2010", out warning);
                if (warning != null) {
                    m_RunSpaceConfig = null;
                    m_InitResult = 0xa;
                }
                m_RunSpace = RunspaceFactory.CreateRunspace(m_RunSpaceConfig);
                m_RunSpace.Open();
                m_InitResult = 0;
            }
            catch (ArgumentNullException) {
                m_InitResult = 0xb;
            }
            return m_InitResult;
        }

        protected virtual void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                ReleaseRunspace();
            }
        }
        public void Dispose () { 
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
