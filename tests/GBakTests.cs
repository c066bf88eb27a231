/*
 * Drives the real form through its buttons against a throwaway folder holding a fake gta3.exe and
 * six .gxt files. The tests check that a backup round-trips all six files byte for byte and that
 * no backup is written without gta3.exe. A third test builds a language file by hand and checks
 * LoadLang against it. Each test gets its own folder, and Dispose undoes the current-directory and
 * culture changes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GBak;
using Xunit;

public class GBakTests : IDisposable
{
    static readonly string[] GxtFiles = { "American.gxt", "English.gxt", "French.gxt", "German.gxt", "Italien.gxt", "Spanish.gxt" };
    /// <summary>
    /// A random name under the temp path keeps parallel or leftover runs from sharing files.
    /// </summary>
    readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    readonly string OldFolder = Environment.CurrentDirectory;
    readonly CultureInfo OldCulture = CultureInfo.CurrentCulture;

    public GBakTests()
    {
        // The .gxt files are written into this Text subfolder of the game path.
        Directory.CreateDirectory(Path.Combine(Folder, "Text"));
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = OldFolder;
        CultureInfo.CurrentCulture = OldCulture;
        Directory.Delete(Folder, true);
    }

    /// <summary>
    /// PerformClick runs the handler synchronously, so a modal message box would block the test.
    /// The Windows Forms timer ticks through the message loop that the box pumps, and after 300 ms
    /// it closes every open form except the main window.
    /// </summary>
    static void Click(frmMain Window, string Name, string Path, string FileName)
    {
        Window.Show();
        Window.Controls["txtPath"].Text = Path;
        Window.Controls["txtFileName"].Text = FileName;
        Timer tmrClose = new Timer();
        tmrClose.Interval = 300;
        tmrClose.Tick += (sender, e) =>
        {
            foreach (Form Open in Application.OpenForms.Cast<Form>().ToList())
            {
                if (Open != Window) { Open.Close(); }
            }
        };
        tmrClose.Start();
        ((Button)Window.Controls[Name]).PerformClick();
        tmrClose.Stop();
    }

    [Fact]
    public void BackupAndRecoverRestoreAllSixFiles()
    {
        File.WriteAllBytes(Path.Combine(Folder, "gta3.exe"), new byte[0]);
        byte[][] Original = new byte[6][];
        for (int i = 0; i < 6; i++)
        {
            // Lengths run 256, 293, 330 and so on, and each byte adds i, so no two files match and
            // a swapped restore would fail.
            Original[i] = new byte[256 + 37 * i];
            for (int j = 0; j < Original[i].Length; j++) { Original[i][j] = (byte)(j * 7 + i); }
            File.WriteAllBytes(Path.Combine(Folder, "Text", GxtFiles[i]), Original[i]);
        }
        string BackupFile = Path.Combine(Folder, "Backup.gbk");
        string ZeroFile = Path.Combine(Folder, "Zero.gbk");
        // A 40-byte all-zero file serves as a bad backup; recovering from it must leave file 0
        // untouched.
        File.WriteAllBytes(ZeroFile, new byte[40]);
        // Pins the culture for any culture-dependent formatting during the run; Dispose restores
        // the old one.
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        using (frmMain Window = new frmMain())
        {
            Click(Window, "cmdBackup", Folder, BackupFile);
            // The test expects an OLE Automation date stored as a double at byte offset 7, written
            // within the last minute.
            DateTime Stored = DateTime.FromOADate(BitConverter.ToDouble(File.ReadAllBytes(BackupFile), 7));
            Assert.InRange((DateTime.Now - Stored).TotalSeconds, 0, 60);
            Click(Window, "cmdRecover", Folder, ZeroFile);
            Assert.Equal(Original[0], File.ReadAllBytes(Path.Combine(Folder, "Text", GxtFiles[0])));
            // Corrupting file 1 and deleting file 4 before recovering shows that recovery both
            // overwrites and recreates files.
            File.WriteAllBytes(Path.Combine(Folder, "Text", GxtFiles[1]), new byte[] { 1, 2, 3 });
            File.Delete(Path.Combine(Folder, "Text", GxtFiles[4]));
            Click(Window, "cmdRecover", Folder, BackupFile);
        }
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(Original[i], File.ReadAllBytes(Path.Combine(Folder, "Text", GxtFiles[i])));
        }
    }

    /// <summary>
    /// With no gta3.exe in the path, backup must refuse and never create the output file.
    /// </summary>
    [Fact]
    public void BackupWithoutGta3ExeWritesNoFile()
    {
        string BackupFile = Path.Combine(Folder, "Backup.gbk");
        using (frmMain Window = new frmMain())
        {
            Click(Window, "cmdBackup", Folder, BackupFile);
        }
        Assert.False(File.Exists(BackupFile));
    }

    /// <summary>
    /// Writes a 16-bit length followed by that many ASCII bytes, the string layout the language
    /// file uses.
    /// </summary>
    static void WriteString(BinaryWriter Writer, string Text)
    {
        Writer.Write((short)Text.Length);
        Writer.Write(Encoding.ASCII.GetBytes(Text));
    }

    /// <summary>
    /// XORs each character with the key repeated cyclically, so applying it twice with the same key
    /// returns the input.
    /// </summary>
    static string Xor(string Text, string Key)
    {
        char[] Chars = Text.ToCharArray();
        for (int i = 0; i < Chars.Length; i++) { Chars[i] = (char)(Chars[i] ^ Key[i % Key.Length]); }
        return new string(Chars);
    }

    [Fact]
    public void LoadLangReadsTheLanguageFileElseTheGermanText()
    {
        // Language.xml names the language file that LoadLang should open from the current
        // directory.
        File.WriteAllText(Path.Combine(Folder, "Language.xml"), "<?xml version=\"1.0\"?><Language><FileName>English.lng</FileName></Language>");
        string Cypher = "Schluessel";
        using (BinaryWriter Writer = new BinaryWriter(File.Create(Path.Combine(Folder, "English.lng"))))
        {
            // Layout: the "LNG" marker, then four strings (the fourth is the cypher XORed with a
            // fixed key), two ints 1 and 9, then nine messages XORed with the cypher.
            Writer.Write(Encoding.ASCII.GetBytes("LNG"));
            WriteString(Writer, "English");
            WriteString(Writer, "Tester");
            WriteString(Writer, "tester@example.com");
            WriteString(Writer, Xor(Cypher, "LANGUAGE_FILE_KEY_PLACEHOLDER"));
            Writer.Write(1);
            Writer.Write(9);
            for (int i = 1; i <= 9; i++) { WriteString(Writer, Xor("Message " + i, Cypher)); }
        }
        Environment.CurrentDirectory = Folder;
        // With the ints 1 and 9, ID 8 reads the eighth message.
        Assert.Equal("Message 8", modFunctions.LoadLang(8, "Sicherungskopie erstellt: "));
        // Once Language.xml is gone, LoadLang must return the supplied default text unchanged.
        File.Delete("Language.xml");
        Assert.Equal("Sicherungskopie erstellt: ", modFunctions.LoadLang(8, "Sicherungskopie erstellt: "));
    }
}
