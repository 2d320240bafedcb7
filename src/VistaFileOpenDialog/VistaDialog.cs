/*
 * Wraps a native file-open dialog. The setters copy the title, initial folder and filter into
 * native memory that the instance owns, and SetOptions stores the flags. DoModal creates the
 * dialog on first use, applies whatever has been set, shows it, and turns the returned names into
 * an ArrayList that GetFileName and GetFileNum read. The setters must therefore be called before
 * DoModal. UnInit frees every native resource, and explicit Dispose also drops the list.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
namespace VistaFileOpenDialog
{
    /// <summary>
    /// 文件对话框选项
    /// </summary>
    public enum FILEOPENDIALOGOPTIONS
    {
         /// <summary>开启预览.</summary>
        FOS_FORCEPREVIEWPANEON            = 0x40000000,

        /// <summary>保存对话框以展开模式打开。</summary>
        FOS_DEFAULTNOMINIMODE             = 0x20000000,

        /// <summary>强制显示隐藏和系统文件。</summary>
        FOS_FORCESHOWHIDDEN               = 0x10000000,

        /// <summary>在对话框关闭时，不要将已查看的项目添加到“最近使用的项目”文件夹。</summary>
        FOS_DONTADDTORECENT               = 0x02000000,

        /// <summary>不要进入快捷方式来查找目标。</summary>
        FOS_NODEREFERENCELINKS            = 0x00100000,

        /// <summary>不显示或者允许选择固定在常用命名空间中的项目。只有标准命名空间项目才可用。</summary>
        FOS_HIDEPINNEDPLACES              = 0x00040000,

        /// <summary>不显示或者允许选择常用的项目列表。</summary>
        FOS_HIDEMRUPLACES                 = 0x00020000,

        /// <summary>指示不创建文件。除非需要创建文件（例如，对于保存对话框），否则不要选中此标记。</summary>
        FOS_NOTESTFILECREATE              = 0x00010000,

        /// <summary>只选择不在只读文件夹中的项目。</summary>
        FOS_NOREADONLYRETURN              = 0x00008000,

        /// <summary>任何由打开对话框启动的文件活动都将被忽略。如果无此标记，文件活动可能会失败，并显示出一条错误消息。</summary>
        FOS_SHAREAWARE                    = 0x00004000,

        /// <summary>所选项目不存在时，提示是否创建。</summary>
        FOS_CREATEPROMPT                  = 0x00002000,

        /// <summary>只允许选择存在的文件。</summary>
        FOS_FILEMUSTEXIST                 = 0x00001000,

        /// <summary>只允许选择实际文件系统的容器或项目。</summary>
        FOS_PATHMUSTEXIST                 = 0x00000800,

        /// <summary>允许同时选择多个文件。如果没有这个标记，用户将只能选择一个文件。</summary>
        FOS_ALLOWMULTISELECT              = 0x00000200,

        /// <summary>不验证从用户键入的所有文件名在save或者open数据库中是否存在.</summary>
        FOS_NOVALIDATE                    = 0x00000100,

        /// <summary>允许选择命名空间中的任何项目，而不仅限于文件系统项目。</summary>
        FOS_ALLNONSTORAGEITEMS            = 0x00000080,

        /// <summary>强制使用文件系统，阻止使用除FOLDERID_ComputerFolder命名空间以外的扩展命名空间.</summary>
        FOS_FORCEFILESYSTEM               = 0x00000040,

        /// <summary>强制模式为文件夹代替文件选项切换。FileNameLabel将改为文件夹。</summary>
        FOS_PICKFOLDERS                   = 0x00000020,

        /// <summary>不要在用户完成时返回到当前目录，该标记用来防止应用程序改变进程工作目录.</summary>
        FOS_NOCHANGEDIR                   = 0x00000008,

        /// <summary>如果与文件类型一起使用，用户只能选择文件类型。否则，文件对话框只强制为typefilespec指定的文件类型添加扩展名。</summary>
        FOS_STRICTFILETYPES               = 0x00000004,

        /// <summary>保存时若文件已存在，提示是否覆盖。</summary>
        FOS_OVERWRITEPROMPT               = 0x00000002,
    }
    public partial class VistaDialog : IDisposable
    {
        /// <summary>
        /// Created lazily by the first DoModal, reused by later calls, and released and reset to
        /// null by UnInit.
        /// </summary>
        unsafe IFileOpenDialog* m_pfd;
        /// <summary>
        /// Both are null until their setter succeeds. Each setter releases the old object through
        /// Module1.abt and Module1.@delete before storing a new one.
        /// </summary>
        unsafe std.basic_string* initDir, dlgtitle;
        /// <summary>
        /// A block from StringToHGlobalUni holding the filter list. It is freed and replaced by
        /// each SetFileType call and freed again in UnInit.
        /// </summary>
        unsafe char* m_pFileTypes;
        /// <summary>
        /// Holds FILEOPENDIALOGOPTIONS bits as an unsigned value. It is sent to the dialog on every
        /// DoModal.
        /// </summary>
        UInt32 m_dwOptions;
        /// <summary>
        /// Null until a DoModal returns true. Each successful DoModal replaces it with a new list.
        /// </summary>
        ArrayList arrFileName;
        /// <summary>
        /// 构造
        /// </summary>
        public unsafe VistaDialog()
        {
            m_pfd = null;
            m_pFileTypes = null;
            arrFileName = null;
            m_dwOptions = 0;
        }
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // Explicit disposal calls Close; the finalizer path calls UnInit instead.
            if(bDisposing)
                Close();
            else
            {
                UnInit();
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns>如果成功，返回TRUE，否则，返回FALSE。</returns>
        [return: MarshalAs(UnmanagedType.U1)] 
        public bool Init()
        {
            // Does no work and always reports success, so callers may skip it or call it any
            // number of times.
            return true;
        }
        /// <summary>
        /// 设置对话框的标题文本
        /// </summary>
        /// <param name="strTitle">标题文本</param>
        /// <returns>如果成功，返回TRUE，否则，返回FALSE</returns>        
        [return: MarshalAs(UnmanagedType.U1)] 
        unsafe public bool SetTitle(string strTitle)
        {
            // A null or empty title returns false and leaves any earlier title in place.
            if (String.IsNullOrEmpty(strTitle))
                return false;

            std.basic_string* pResult,pTemp3;
            // Makes a null-terminated UTF-16 copy in unmanaged memory for Module1.abs to read. It
            // is freed only after dlgtitle has been rebuilt from it.
            IntPtr pStr = Marshal.StringToHGlobalUni(strTitle);
            char* lpStr = (char*)pStr.ToPointer();

            if(null != dlgtitle)
            {
                Module1.abt(dlgtitle);
                Module1.@delete(dlgtitle);
            }

            // If Module1.@new returns null, pResult becomes null, so dlgtitle ends up null and
            // DoModal sets no title, yet the method still returns true.
            pTemp3 = (std.basic_string*)Module1.@new(28u);
            try
            {
                if (null != pTemp3)
                {
                    pResult = Module1.abs(pTemp3, lpStr);
                }
                else
                {
                    pResult = null;
                }
            }
            catch
            {
                Module1.@delete((void*)pTemp3);
                throw;
            }

            dlgtitle = pResult;

            Marshal.FreeHGlobal(new IntPtr((void*)lpStr));

            return true;
        }
        /// <summary>
        /// 设置对话框的选项
        /// </summary>
        /// <param name="dwOpt">选项</param>
        /// <returns>如果成功，返回TRUE，否则，返回FALSE。</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetOptions(FILEOPENDIALOGOPTIONS dwOpt)
        {
            // Replaces the stored flags instead of combining them. For example,
            // SetOptions(FOS_ALLOWMULTISELECT) stores 0x200, and a later SetOptions(0) clears
            // multi-select again.
            this.m_dwOptions = (UInt32)dwOpt;
            return true;
        }
        /// <summary>
        /// 设置对话框中要显示的初始文件夹
        /// </summary>
        /// <param name="strFld">文件夹路径</param>
        /// <returns>如果成功，返回TRUE，否则，返回FALSE。</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool SetInitFolder(string strFld)
        {
            // Same steps as SetTitle, applied to initDir: an empty path is refused, the old folder
            // is released, and the new one is rebuilt from a temporary HGlobal copy.
            if (String.IsNullOrEmpty(strFld))
                return false;

            std.basic_string* pResult,p1;
            IntPtr pStr = Marshal.StringToHGlobalUni(strFld);
            char* lpStr = (char*)pStr.ToPointer();

            if(null != initDir)
            {
                Module1.abt(initDir);
                Module1.@delete(initDir);
            }
            
            p1 = (std.basic_string*)Module1.@new(28u);
            try
            {
                if (null != p1)
                {
                    pResult = Module1.abs(p1,lpStr);
                }
                else
                {
                    pResult = null;
                }
            }
            catch
            {
                Module1.@delete((void*)p1);
                throw;
            }

            initDir = pResult;

            Marshal.FreeHGlobal(new IntPtr((void*)lpStr));

            return true;
        }
        /// <summary>
        /// 设置对话框的文件类型
        /// </summary>
        /// <param name="strOpenTypes">文件类型</param>
        /// <returns>如果成功，返回TRUE，否则，返回FALSE。</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool SetFileType(string strOpenTypes)
        {
            // Ensures the list ends in two nulls, and StringToHGlobalUni adds one more. For
            // example, "Text\0*.txt" is stored as "Text\0*.txt\0\0" plus a terminator. A null
            // argument throws at EndsWith.
            if(!strOpenTypes.EndsWith("\0\0"))
            {
                strOpenTypes = String.Format("{0}{1}",strOpenTypes,"\0\0");
            }

            // The old filter block is freed before the new one is allocated, so only one is held
            // at a time.
            if (null != m_pFileTypes)
                Marshal.FreeHGlobal(new IntPtr(m_pFileTypes));

            IntPtr pStr = Marshal.StringToHGlobalUni(strOpenTypes);
            m_pFileTypes = (char*)pStr.ToPointer();
            return true;
        }
        /// <summary>
        /// 获取对话框返回的文件列表
        /// </summary>
        /// <returns>返回获取的文件列表</returns>
        public ArrayList GetFileName()
        {
            // Hands out the stored list itself. It is null before any successful DoModal and after
            // Dispose.
            return arrFileName;
        }
        /// <summary>
        /// 获取对话框返回的文件列表的文件数
        /// </summary>
        /// <returns>返回获取的文件列表文件数</returns>
        public UInt32 GetFileNum()
        {
            // Reports 0 instead of failing when no list exists yet.
            if (null == arrFileName)
                return 0;
            return (UInt32)arrFileName.Count;
        }
        /// <summary>
        /// 显示对话框
        /// </summary>
        /// <param name="hWnd">父窗口</param>
        /// <returns>如果用户选择了文件，返回TRUE，否则，返回FALSE。</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public bool DoModal(IntPtr hWnd)
        {
            // The dialog is made only once per instance. Options, title, folder and types are
            // reapplied on every call.
            if (null == m_pfd)
                m_pfd = Module1.CreateFileOpenDialog();

            // The dialog reads the title, folder and file types that this instance owns.
            m_pfd->SetOptions(m_dwOptions);
            if (null != dlgtitle)
                m_pfd->SetTitle(dlgtitle->m_pText);
            if (null != initDir)
                m_pfd->SetFolder(initDir->m_pText);
            if (null != m_pFileTypes)
                m_pfd->SetFileTypes(m_pFileTypes);
            // Any negative result from Show, such as a cancel, returns false and keeps the list
            // from the previous successful call.
            if (m_pfd->Show(hWnd) < 0)
                return false;

            // A new list each time, so a list already handed to a caller is never changed.
            ArrayList arrName = new ArrayList();
            // GetResults yields consecutive null-terminated names ended by an empty one. Advancing
            // by Length + 1 skips each name and its terminator, so "a\0b\0\0" gives "a" and "b".
            for (char* pName = m_pfd->GetResults(); 0 != *pName; )
            {
                string strName = new String(pName);
                arrName.Add(strName);
                pName += strName.Length + 1;
            }
            arrFileName = arrName;
            return true;
        }
        /// <summary>
        /// Releases what Init, the setters and the dialog made, and drops the file list without
        /// emptying it.
        /// </summary>
        private void Close()
        {
            UnInit();
            arrFileName = null;
        }
        /// <summary>
        /// Each resource is freed and its field reset to null, so repeated calls are harmless and
        /// later setters or DoModal start fresh.
        /// </summary>
        unsafe private void UnInit()
        {
            if (null != m_pfd)
            {
                // Drops this instance's reference to the native dialog. The next DoModal would
                // create a new one.
                m_pfd->Release();
                m_pfd = null;
            }
            if (null != dlgtitle)
            {
                Module1.abt(dlgtitle);
                Module1.@delete(dlgtitle);
                dlgtitle = null;
            }
            if (null != initDir)
            {
                Module1.abt(initDir);
                Module1.@delete(initDir);
                initDir = null;
            }
            if (null != m_pFileTypes)
            {
                Marshal.FreeHGlobal(new IntPtr(m_pFileTypes));
                m_pFileTypes = null;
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
