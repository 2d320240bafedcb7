/*
 * Drives the open and save dialogs of VistaFileDialgEx by feeding typed answers through
 * Console.SetIn and checking the paths they return. Each test builds its options with Option. It
 * then sets standard input to the lines the dialog reads in order: names, and for saving a type
 * number. Last, it asserts the returned paths, or null on cancel.
 */
using System;
using System.Collections;
using System.IO;
using VistaFileOpenDialog;
using Xunit;

// The dialogs' stand-in reads standard input, so every test that redirects it stays in this one
// class, where xunit runs them one at a time.
public class DialogTests
{
    const string Filter = "Text (*.txt)\0*.txt\0Data (*.dat)\0*.dat\0";
    static readonly string Folder = Path.GetTempPath();

    static FileDialogOption Option(bool bMulti, string strFileName = "")
    {
        FileDialogOption option = new FileDialogOption();
        option.Title = "Pick";
        option.m_strFilter = Filter;
        option.m_strInitDir = Folder;
        option.m_bMutiSelect = bMulti;
        option.m_FileName = strFileName;
        return option;
    }

    [Fact]
    public void OpenReturnsTheTypedNamesInTheFolderAndNullWhenCancelled()
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // The empty line ends the multi-select list, so c.txt is never read and only two paths
        // come back.
        Console.SetIn(new StringReader("a.txt\nb.txt\n\nc.txt\n"));
        IList files = VistaFileDialgEx.GetInstance().OpenFileDialog(Option(true));
        Assert.Equal(new[] { Path.Combine(Folder, "a.txt"), Path.Combine(Folder, "b.txt") }, files);
        Assert.Contains("Pick", output.ToString());
        // File types are numbered from 1 and only display names are printed, so the second pair
        // shows as 2.
        Assert.Contains("2. Data (*.dat)", output.ToString());

        // Empty input makes the first read return null, so no name is chosen and the call is
        // expected to yield null.
        Console.SetIn(new StringReader(""));
        Assert.Null(VistaFileDialgEx.GetInstance().OpenFileDialog(Option(true)));
    }

    [Fact]
    public void OpenWithoutMultiSelectTakesOneName()
    {
        // Without multi-select the first name ends reading, leaving b.txt unread.
        Console.SetIn(new StringReader("a.txt\nb.txt\n\n"));
        IList files = VistaFileDialgEx.GetInstance().OpenFileDialog(Option(false));
        Assert.Equal(new[] { Path.Combine(Folder, "a.txt") }, files);
    }

    [Fact]
    public void SaveAppendsTheChosenTypesExtensionUnlessTheNameHasIt()
    {
        // The name comes first, then the type number; type 2 is the Data pair, so .dat is
        // expected.
        Console.SetIn(new StringReader("report\n2\n"));
        Assert.Equal(Path.Combine(Folder, "report.dat"), VistaFileDialgEx.GetInstance().SaveFileDialog(Option(false)));

        Console.SetIn(new StringReader("REPORT.TXT\n1\n"));
        Assert.Equal(Path.Combine(Folder, "REPORT.TXT"), VistaFileDialgEx.GetInstance().SaveFileDialog(Option(false)));

        // The empty name line keeps the starting name, which is empty here, so the save is
        // cancelled.
        Console.SetIn(new StringReader("\n"));
        Assert.Null(VistaFileDialgEx.GetInstance().SaveFileDialog(Option(false)));

        // Display names without parentheses, and no filter at all.
        FileDialogOption option = Option(false);
        option.m_strFilter = "Text\0*.txt\0Data\0*.dat\0";
        Console.SetIn(new StringReader("report\n2\n"));
        Assert.Equal(Path.Combine(Folder, "report.dat"), VistaFileDialgEx.GetInstance().SaveFileDialog(option));
        option.m_strFilter = null;
        // With no filter no types are listed, and the missing type line leaves the index
        // unchanged, so the name comes back as typed.
        Console.SetIn(new StringReader("report\n"));
        Assert.Equal(Path.Combine(Folder, "report"), VistaFileDialgEx.GetInstance().SaveFileDialog(option));
    }

    [Fact]
    public void SaveKeepsTheStartingNameAndTypeOnEmptyLines()
    {
        // Both empty lines keep the starting values: the name draft and the initial type, expected
        // to be the first, giving draft.txt.
        Console.SetIn(new StringReader("\n\n"));
        Assert.Equal(Path.Combine(Folder, "draft.txt"), VistaFileDialgEx.GetInstance().SaveFileDialog(Option(false, "draft")));
    }

    [Fact]
    public void SetTitleAndSetInitFolderRefuseAnEmptyString()
    {
        using (VistaDialog dlg = new VistaDialog())
        {
            Assert.False(dlg.SetTitle(""));
            Assert.False(dlg.SetInitFolder(""));
        }
    }
}
