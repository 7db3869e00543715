namespace CommonUtility
{
    /// <summary>
    /// 네이티브 인스턴스 핸들을 보관하는 래퍼
    /// </summary>
    public class CHINSTANCEWrapper
    {
        /// <summary>
        /// Holds an opaque native pointer; this class never frees or validates it.
        /// </summary>
        private unsafe void* m_hInstance;

        public unsafe CHINSTANCEWrapper()
        {
            m_hInstance = null;
        }

        public unsafe void* GetInstance()
        {
            void* hInstance = m_hInstance;
            return hInstance;
        }

        /// <summary>
        /// Always returns 0; the pointer is stored as given, null included.
        /// </summary>
        public unsafe int SetInstance(void* hInstance)
        {
            m_hInstance = hInstance;
            int nReturn = 0;
            return nReturn;
        }
    }
}
