/*
 * Holds an untyped native pointer that starts null and can be read or replaced; nothing here
 * allocates or frees it.
 */
namespace CommonUtility
{
    /// <summary>
    /// Wrapper that holds a native instance handle
    /// </summary>
    public class CHINSTANCEWrapper
    {
        private unsafe void* m_hInstance;

        public unsafe CHINSTANCEWrapper()
        {
            m_hInstance = null;
        }

        public unsafe void* GetInstance()
        {
            return m_hInstance;
        }

        public unsafe int SetInstance(void* hInstance)
        {
            m_hInstance = hInstance;
            // The store cannot fail, so the result is always 0.
            return 0;
        }
    }
}
