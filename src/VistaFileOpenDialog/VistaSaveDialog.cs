/*
 * Owns a native save-dialog pointer. Explicit Dispose calls Release on it once and resets it to
 * null, so a second Dispose does nothing.
 */
using System;
using System.Runtime.InteropServices;
namespace VistaFileOpenDialog
{
    /// <summary>
    /// 保存文件的对话框类
    /// </summary>
    public partial class VistaSaveDialog:IDisposable
    {
        unsafe IFileSaveDialog* m_pfd;
        string[] m_arrStrFileExtName;
        /// <summary>
        /// 构造函数
        /// </summary>
        public unsafe VistaSaveDialog()
        {
            m_pfd = null;
        }
        protected unsafe virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // Explicit disposal releases the native dialog; the finalizer path leaves it alone.
            if (bDisposing)
            {
                // The null check, together with the reset below, keeps Release from being called
                // twice on the same dialog.
                if (null != m_pfd)
                {
                    m_pfd->Release();
                    m_pfd = null;
                }
            }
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
