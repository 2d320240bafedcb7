// Stand-in for the Windows common file dialogs, which these machines lack: the Shell's
// IFileOpenDialog and IFileSaveDialog objects, comdlg32's GetSaveFileNameW and its OPENFILENAMEW
// record (tagOFNW). Instead of a window it asks on the console: it prints the title, the folder
// and the file types numbered from 1, then reads the chosen names from standard input.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Stands for the Shell's open dialog object; Module1.CreateFileOpenDialog makes it and Release
/// frees it. The texts it is handed stay owned by the caller until Show returns.
/// </summary>
internal unsafe struct IFileOpenDialog
{
    uint m_dwOptions;
    char* m_pszTitle, m_pszFolder, m_pszFileTypes;
    // The chosen full paths, each null-terminated, closed by an empty string.
    char* m_pResults;

    public void SetOptions(uint dwOptions)
    {
        m_dwOptions = dwOptions;
    }
    public void SetTitle(char* pszTitle)
    {
        m_pszTitle = pszTitle;
    }
    public void SetFolder(char* pszFolder)
    {
        m_pszFolder = pszFolder;
    }
    public void SetFileTypes(char* pszFileTypes)
    {
        m_pszFileTypes = pszFileTypes;
    }
    /// <summary>
    /// Reads one name a line, or with FOS_ALLOWMULTISELECT until an empty line or the end of
    /// input; each name is resolved against the folder. No name means cancelled.
    /// </summary>
    public int Show(IntPtr hwndOwner)
    {
        string strFolder = Module1.ShowDialogHeader(m_pszTitle, "Open", m_pszFolder, m_pszFileTypes, out _);
        bool bMulti = 0 != (m_dwOptions & (uint)VistaFileOpenDialog.FILEOPENDIALOGOPTIONS.FOS_ALLOWMULTISELECT);
        Console.WriteLine(bMulti ? "File names, one a line, an empty line to finish:" : "File name:");
        StringBuilder sbResults = new StringBuilder();
        string strName;
        while (!String.IsNullOrEmpty(strName = Console.ReadLine()))
        {
            sbResults.Append(Path.GetFullPath(Path.Combine(strFolder, strName))).Append('\0');
            if (!bMulti)
                break;
        }
        if (0 == sbResults.Length)
            return unchecked((int)0x800704C7); // HRESULT_FROM_WIN32(ERROR_CANCELLED)

        Marshal.FreeHGlobal((IntPtr)m_pResults);
        // StringToHGlobalUni adds the null that closes the list.
        m_pResults = (char*)Marshal.StringToHGlobalUni(sbResults.ToString());
        return 0;
    }
    /// <summary>
    /// The paths chosen by the last successful Show, as a double-null list.
    /// </summary>
    public char* GetResults()
    {
        return m_pResults;
    }
    public void Release()
    {
        Marshal.FreeHGlobal((IntPtr)m_pResults);
        NativeMemory.Free(Unsafe.AsPointer(ref this));
    }
}

/// <summary>
/// Stands for the Shell's save dialog object.
/// </summary>
internal unsafe struct IFileSaveDialog
{
    public void Release()
    {
        NativeMemory.Free(Unsafe.AsPointer(ref this));
    }
}

/// <summary>
/// Stands for comdlg32's OPENFILENAMEW record: the fields the library sets and reads.
/// </summary>
internal struct tagOFNW
{
    public IntPtr hwndOwner;
    public IntPtr lpstrFilter;
    public uint nFilterIndex;
    public IntPtr lpstrFile;
    public uint nMaxFile;
    public IntPtr lpstrInitialDir;
    public IntPtr lpstrTitle;
    public ushort nFileOffset;
}

internal static unsafe partial class Module1
{
    /// <summary>
    /// Stands for CoCreateInstance of the Shell's open dialog.
    /// </summary>
    internal static IFileOpenDialog* CreateFileOpenDialog()
    {
        return (IFileOpenDialog*)NativeMemory.AllocZeroed((nuint)sizeof(IFileOpenDialog));
    }
    /// <summary>
    /// Stands for comdlg32's save dialog: reads the name (an empty line keeps the one in
    /// lpstrFile) and the type number (an empty line keeps nFilterIndex), then writes the full
    /// path into lpstrFile. No name, or the end of input, means cancelled.
    /// </summary>
    internal static bool GetSaveFileNameW(tagOFNW* pOfn)
    {
        uint nTypes, nType;
        string strFolder = ShowDialogHeader((char*)pOfn->lpstrTitle, "Save As", (char*)pOfn->lpstrInitialDir, (char*)pOfn->lpstrFilter, out nTypes);
        string strName = new String((char*)pOfn->lpstrFile);
        Console.WriteLine("File name (an empty line keeps \"{0}\"):", strName);
        string strLine = Console.ReadLine();
        if (null == strLine)
            return false;
        if (0 != strLine.Length)
            strName = strLine;
        if (0 == strName.Length)
            return false;

        Console.WriteLine("File type (an empty line keeps {0}):", pOfn->nFilterIndex);
        if (uint.TryParse(Console.ReadLine(), out nType) && 0 < nType && nType <= nTypes)
            pOfn->nFilterIndex = nType;

        string strPath = Path.GetFullPath(Path.Combine(strFolder, strName));
        if (strPath.Length >= pOfn->nMaxFile)
            return false;
        fixed (char* pPath = strPath)
        {
            // Copies the terminating null too.
            Buffer.MemoryCopy(pPath, (void*)pOfn->lpstrFile, pOfn->nMaxFile * sizeof(char), (strPath.Length + 1) * sizeof(char));
        }
        pOfn->nFileOffset = (ushort)(strPath.Length - Path.GetFileName(strPath).Length);
        return true;
    }
    /// <summary>
    /// Prints the title (or strDefaultTitle), the folder (or the current directory) and the
    /// display names of the filter's file types numbered from 1; returns the folder.
    /// </summary>
    internal static string ShowDialogHeader(char* pszTitle, string strDefaultTitle, char* pszFolder, char* pszFilter, out uint nTypes)
    {
        string strFolder = null != pszFolder ? new String(pszFolder) : Directory.GetCurrentDirectory();
        Console.WriteLine(null != pszTitle ? new String(pszTitle) : strDefaultTitle);
        Console.WriteLine("Folder: " + strFolder);
        nTypes = 0;
        // The filter holds pairs of display name and pattern, each null-terminated, closed by an
        // empty string.
        for (char* p = pszFilter; null != p && 0 != *p; )
        {
            string strType = new String(p);
            Console.WriteLine("  {0}. {1}", ++nTypes, strType);
            p += strType.Length + 1;
            if (0 != *p)
                p += new String(p).Length + 1;
        }
        return strFolder;
    }
}
