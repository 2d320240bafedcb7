using System;
using System.Collections;
using System.IO;
using VistaFileOpenDialog;

// Asks for files to open, then for a name to save under, and prints what the dialogs returned.
FileDialogOption option = new FileDialogOption();
option.Title = "Open files";
option.m_strFilter = "Text (*.txt)\0*.txt\0Data (*.dat)\0*.dat\0";
option.m_strInitDir = 0 < args.Length ? args[0] : Directory.GetCurrentDirectory();
option.m_bMutiSelect = true;

IList files = VistaFileDialgEx.GetInstance().OpenFileDialog(option);
if (null == files)
    Console.WriteLine("Open: the dialog was cancelled.");
else
    foreach (string file in files)
        Console.WriteLine(file);

option.Title = "Save as";
option.m_FileName = "untitled";
string saved = VistaFileDialgEx.GetInstance().SaveFileDialog(option);
Console.WriteLine(null == saved ? "Save: the dialog was cancelled." : saved);
