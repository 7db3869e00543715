/*
 * Hands every caller one shared handler that opens a PowerShell runspace with the Exchange admin
 * snap-in loaded, and reports setup through a status code written to the caller's int. All fields
 * are static, so the lock, the status code and the runspace are shared by every caller.
 * GetInstance takes the lock, runs Initialize once and publishes the handler only when the status
 * is 0; Dispose closes the shared runspace through ReleaseRunspace.
 */
using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Runtime.InteropServices;
using System.Threading;

    internal class CExchCommandHandler : IDisposable { 
    // Methods 
        public static unsafe CExchCommandHandler GetInstance (int* initRes) {
            if (m_Instance == null) {
                try {
                    Monitor.Enter(m_SynchObj);
                    // -1 means no attempt has finished. After success (0) or a caught
                    // ArgumentNullException (0xb) this block is skipped for good, so a failed
                    // setup is not retried and later calls get null with status 0xb.
                    if (m_InitResult == -1) {
                        // Published only once initialized, so the unlocked check above never
                        // hands out a half-built instance.
                        CExchCommandHandler handler = new CExchCommandHandler();
                        handler.Initialize();
                        m_Instance = handler;
                    }
                }
                catch (ArgumentNullException) {
                    m_InitResult = 0xb;
                }
                finally {
                    // Any status but 0 clears the instance, so callers never receive a handler
                    // whose setup failed.
                    if (m_InitResult != 0) {
                        m_Instance = null;
                    }
                    Monitor.Exit(m_SynchObj);
                }
            }
            *initRes = m_InitResult;
            return m_Instance;
        }
        private void ReleaseRunspace () {
            if (m_RunSpaceConfig != null) {
                m_RunSpace.Close();
                m_RunSpaceConfig = null;
            }
        }

        private CExchCommandHandler () {
        }

        private void Initialize () {
            PSSnapInException warning = null;
            m_RunSpaceConfig = RunspaceConfiguration.Create();
            m_RunSpaceConfig.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.Admin", out warning);
            if (warning != null) {
                m_RunSpaceConfig = null;
                m_InitResult = 0xa;
            }
            m_RunSpace = RunspaceFactory.CreateRunspace(m_RunSpaceConfig);
            m_RunSpace.Open();
            m_InitResult = 0;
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
        // Fields 
        private static int m_InitResult = -1;
        private static CExchCommandHandler m_Instance = null;
        private static object m_SynchObj = new object();
        private static RunspaceConfiguration m_RunSpaceConfig = null;
        private static Runspace m_RunSpace = null;
        private static RunspaceInvoke m_runSpaceInvoker = null;
    }
