using System;
using System.Runtime.InteropServices;
namespace VistaFileOpenDialog
{
    /// <summary>
    /// 打开文件的选项类
    /// </summary>
    public class FileDialogOption:IDisposable
    {
        /// <summary>
        /// 父窗口
        /// </summary>
        public IntPtr m_hWnd;
        /// <summary>
        /// 文件类型过滤器
        /// </summary>
        public string m_strFilter;
        /// <summary>
        /// 对话框的标题
        /// </summary>
        public string Title;
        /// <summary>
        /// 初始文件路径
        /// </summary>
        public string m_strInitDir;
        /// <summary>
        /// 初始文件名
        /// </summary>
        public string m_FileName;
        /// <summary>
        /// 是否允许多选
        /// </summary>
        public bool m_bMutiSelect;
        /// <summary>
        /// 是否以只读方式打开
        /// </summary>
        public bool m_bReadOnly;
        /// <summary>
        /// 构造函数
        /// </summary>
        public FileDialogOption()
        {
            // The file name starts as an empty string rather than null, so readers can use it
            // without a null check; filter, title and folder stay null until the caller sets them.
            m_FileName = "";
            m_bMutiSelect = false;
            m_bReadOnly = false;
        }
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
        }
        #region IDisposable 成员

        /// <summary>
        /// Nothing here holds unmanaged memory, so Dispose only suppresses finalization; the
        /// pattern lets subclasses add cleanup by overriding the virtual overload.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
