/*
 * Holds a managed string together with an optional native character pointer. Disposing explicitly
 * frees that pointer with Marshal.FreeHGlobal and resets it to null, so a second Dispose frees
 * nothing. The finalizer path (bDisposing false) frees nothing.
 */
using System;
using System.Runtime.InteropServices;
namespace VistaFileOpenDialog
{
    /// <summary>
    /// 字符串托管类
    /// </summary>
    public partial class ManagedString:IDisposable
    {
        private string m_str = null;
        /// <summary>
        /// When not null, this must point to memory from the HGlobal heap, because
        /// FreeUnManagedString releases it with Marshal.FreeHGlobal.
        /// </summary>
        unsafe private char* m_pTStr = null;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="str">由调用方分配的 string 值，函数是一个指针，调用方可以对返回值使用 System.Runtime.InteropServices.Marshal 类进行访问。</param>
        unsafe public ManagedString(string str)
        {
            m_str = str;
            m_pTStr = null;
        }
        unsafe private void FreeUnManagedString()
        {
            // The null check and the reset after freeing let this run any number of times without
            // freeing the same block twice.
            if (null != m_pTStr)
            {
                Marshal.FreeHGlobal(new IntPtr(m_pTStr));
                m_pTStr = null;
            }
        }
        private void DestroyString()
        {
            FreeUnManagedString();
        }
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
                FreeUnManagedString();
        }
        #region IDisposable 成员

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
