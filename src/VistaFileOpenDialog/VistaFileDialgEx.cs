using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;

namespace VistaFileOpenDialog
{
    /// <summary>
    /// vista文件打开类。
    /// </summary>
    public partial class VistaFileDialgEx
    {
        /// <summary>
        /// Lazily created on the first GetInstance call, then shared by every caller for the life
        /// of the process.
        /// </summary>
        private static VistaFileDialgEx m_instance=null;
        /// <summary>
        /// 创建一个文件打开类的实例
        /// </summary>
        /// <returns>如果成功，返回创建的实例，否则，返回空值</returns>
        public static VistaFileDialgEx GetInstance()
        {
            if (null == m_instance)
            {
                m_instance = new VistaFileDialgEx();
            }
            return m_instance;
        }
        private VistaFileDialgEx()
        {
        }
        /// <summary>
        /// 打开文件
        /// </summary>
        /// <param name="option"></param>
        /// <returns>返回 IList 值，其中包含由用户打开的文件。</returns>
        public IList OpenFileDialog(FileDialogOption option)
        {
            return OpenFileDialog(option, true);
        }
        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="option">保存对话框的选项。</param>
        /// <returns>返回保存文件的名字。</returns>
        public string SaveFileDialog(FileDialogOption option)
        {
            string strResult = null;
            
            // Passing false selects the save path of the shared worker; only the first name is
            // returned because a save yields at most one.
            IList list = this.OpenFileDialog(option, false);
            if(null != list)
                strResult = (string)list[0];

            return strResult;
        }
        /// <summary>
        /// The shared worker: with bOpen true it shows the open dialog, else the save dialog.
        /// Returns the chosen names, or null when the user cancels.
        /// </summary>
        unsafe private IList OpenFileDialog(FileDialogOption option, bool bOpen)
        {
            IList lst = null;
            if (bOpen)
            {
                using (VistaDialog dlg = new VistaDialog())
                {
                    if (!dlg.Init())
                        return lst;
                    dlg.SetTitle(option.Title);
                    dlg.SetInitFolder(option.m_strInitDir);
                    if (!String.IsNullOrEmpty(option.m_strFilter))
                        dlg.SetFileType(option.m_strFilter);
                    dlg.SetOptions(option.m_bMutiSelect ? FILEOPENDIALOGOPTIONS.FOS_ALLOWMULTISELECT : 0);
                    if (dlg.DoModal(option.m_hWnd))
                        lst = dlg.GetFileName();
                }
                return lst;
            }

            const int MAX_PATH = 260;
            tagOFNW ofn = new tagOFNW();
            ofn.hwndOwner = option.m_hWnd;
            // The extra null closes the filter list; StringToHGlobalUni adds the last one.
            if (!String.IsNullOrEmpty(option.m_strFilter))
                ofn.lpstrFilter = Marshal.StringToHGlobalUni(option.m_strFilter + "\0");
            ofn.nFilterIndex = 1;
            ofn.lpstrFile = Marshal.StringToHGlobalUni(option.m_FileName.PadRight(MAX_PATH, '\0'));
            ofn.nMaxFile = MAX_PATH;
            ofn.lpstrInitialDir = Marshal.StringToHGlobalUni(option.m_strInitDir);
            ofn.lpstrTitle = Marshal.StringToHGlobalUni(option.Title);
            try
            {
                if (Module1.GetSaveFileNameW(&ofn))
                    lst = SaveFileResult(&ofn);
            }
            finally
            {
                // FreeHGlobal ignores the zero pointers of the texts that were not set.
                Marshal.FreeHGlobal(ofn.lpstrFilter);
                Marshal.FreeHGlobal(ofn.lpstrFile);
                Marshal.FreeHGlobal(ofn.lpstrInitialDir);
                Marshal.FreeHGlobal(ofn.lpstrTitle);
            }
            return lst;
        }
        unsafe private IList SaveFileResult(tagOFNW* SaveResult)
        {
            char* pFileName;
            uint nEntries;
            IList arrName = null;
            // A zero file offset means no file name came back, so null is returned instead of an
            // empty list.
            if (0 == SaveResult->nFileOffset)
                return arrName;
            // Without a filter there is no file type, so the name is returned as it came back.
            if (IntPtr.Zero == SaveResult->lpstrFilter)
            {
                arrName = new ArrayList();
                arrName.Add(new String((char*)SaveResult->lpstrFile.ToPointer()));
                return arrName;
            }

            // Skips one null-terminated entry of the filter buffer per step: the display name and
            // pattern of each type before the selected one, then its display name, so the pointer
            // ends at the pattern of the selected file type.
            nEntries = SaveResult->nFilterIndex;
            pFileName = (char*)(SaveResult->lpstrFilter.ToPointer());
            if (0 != nEntries)
            {
                nEntries = nEntries * 2 - 1;
                do
                {
                    if (0 != *pFileName)
                    {
                        do
                        {
                            pFileName++;
                        }
                        while (0 != *pFileName);
                    }

                    pFileName++;
                }
                while (--nEntries != 0);
            }

            // Moves the pointer to the extension part of the selected pattern, so only that
            // suffix is appended.
            if ('.' != *pFileName)
                while('*' != *(pFileName - 1))
                {
                    pFileName++;
                    if('.' == *pFileName)
                        break;
                }

            string strTemp;
            char* pExt = Module1.acn((char*)SaveResult->lpstrFile.ToPointer(), '.');
            // The extension is appended unless the typed name already ends in the same one,
            // compared case-insensitively; for example "report.TXT" with a ".txt" type is kept
            // unchanged.
            if(null != pExt)
                if (0 == Module1._wcsicmp(pExt, pFileName))
                    strTemp = new String((char*)SaveResult->lpstrFile.ToPointer());
                else
                    strTemp = new String((char*)SaveResult->lpstrFile.ToPointer()) 
                        + new String(pFileName);
            else
                strTemp = new String((char*)SaveResult->lpstrFile.ToPointer()) 
                    + new String(pFileName);

            // The single result is wrapped in a list so open and save share one return type.
            arrName = new ArrayList();
            arrName.Add(strTemp);
            return arrName;
        }
    }
}
