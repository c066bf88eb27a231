/*
 * Copies the six GXT language files from the game folder's Text subfolder into one backup file,
 * and writes them back from it. Backup and Recover each first make Path end in a backslash and
 * check that gta3.exe is in that folder, so Path and FileName must be set before either is called.
 * The backup file starts with a GB_Header holding a marker, a timestamp and each file's length,
 * followed by the six file contents in a fixed order. Recover reads the header back, then uses
 * those lengths to split the data that follows into the separate files in the same order.
 */
using System;
using System.IO;
using Microsoft.VisualBasic;

namespace GBak
{
    public class clsBackup
    {
        /// <summary>
        /// Game folder. MakePath adds a trailing backslash if it is missing, because every path is
        /// built by plain concatenation.
        /// </summary>
        public string Path;
        /// <summary>
        /// Full path of the backup file: the write target for Backup and the source for Recover.
        /// </summary>
        public string FileName;
        public frmMain Window;
        /// <summary>
        /// Record written at the head of the backup. The six ints are the character counts of the
        /// language files, in the order their contents follow, and Recover uses them to tell where
        /// each file ends.
        /// </summary>
        struct GB_Header
        {
            public string Identification;
            public DateTime Datum;
            public int American;
            public int English;
            public int French;
            public int German;
            public int Italien;
            public int Spanish;
            public string Info;
        }
        GB_Header Header;
        /// <summary>
        /// Contents of the six files, slots 0 to 5, in the same order as the header counts.
        /// </summary>
        private string[] Data;
        public clsBackup()
        {
            Data = new string[6];
        }
        private bool CheckPath()
        {
            // Only checks for the game executable. Path must already end in a backslash.
            return File.Exists(Path + "gta3.exe");
        }
        private string ReadFile(string FileName)
        {
            // A buffer of spaces as long as the file makes FileGet read the whole file into one
            // string. For example, a 1200-byte file gives a 1200-character string.
            string stReturn;
            int tFile = FileSystem.FreeFile();
            FileSystem.FileOpen(tFile, FileName, OpenMode.Binary, OpenAccess.Read, OpenShare.Shared, -1);
            stReturn = Strings.Space((int)FileSystem.FileLen(FileName));
            FileSystem.FileGet(tFile, ref stReturn);
            FileSystem.FileClose(tFile);
            return stReturn;
        }
        private void MakePath()
        {
            // For example, "C:\Games" becomes "C:\Games\", while "C:\Games\" is left as it is.
            if (Strings.StrComp(Strings.Right(Path, 1), "\\") != 0)
            {
                Path += "\\";
            }
        }
        private void ShowError()
        {
            Interaction.MsgBox(modFunctions.LoadLang(7, "Bitte wählen Sie den GTA III Pfad!"), MsgBoxStyle.Exclamation, null);
        }
        /// <summary>
        /// Reads Size characters from the current position of the already open file ID, so calls
        /// must come in the order the data was written. Any existing target file is deleted first,
        /// so a shorter new content leaves no old bytes behind.
        /// </summary>
        private void ReadAndPut(int ID, int Size, string FileName)
        {
            string sData = Strings.Space(Size);
            FileSystem.FileGet(ID, ref sData);
            if (File.Exists(Path + "Text\\" + FileName))
            {
                FileSystem.Kill(Path + "Text\\" + FileName);
            }
            int tFile = FileSystem.FreeFile();
            FileSystem.FileOpen(tFile, Path + "Text\\" + FileName, OpenMode.Binary, OpenAccess.Write, OpenShare.Default);
            FileSystem.FilePut(tFile, sData);
            FileSystem.FileClose(tFile);
        }
        public void Backup()
        {
            MakePath();
            if (!CheckPath())
            {
                ShowError();
                return;
            }
            // Marker that Recover checks before it relies on the stored lengths.
            Header.Identification = "GBAK2";
            // The timestamp is round-tripped through a formatted string, so sub-second precision
            // is dropped.
            Header.Datum = DateTime.ParseExact(Strings.Format(DateAndTime.Now, "dd.MM.yyyy HH:mm:ss"), "dd.MM.yyyy HH:mm:ss", null);
            Header.Info = "\r\n\r\n\r\nDiese Datei ist ein von GBak 2.0 erstelltes GXT Backup!\r\nSie finden GBak im Paket GPad auf http://www.gpad-tools.example\r\n\r\nDieses Format ist nicht mit älteren Sicherungskopien kompatibel!\r\n\r\n\r\n";
            Data[0] = ReadFile(Path + "Text\\" + "American.gxt");
            Header.American = Strings.Len(Data[0]);
            Data[1] = ReadFile(Path + "Text\\" + "English.gxt");
            Header.English = Strings.Len(Data[1]);
            Data[2] = ReadFile(Path + "Text\\" + "French.gxt");
            Header.French = Strings.Len(Data[2]);
            Data[3] = ReadFile(Path + "Text\\" + "German.gxt");
            Header.German = Strings.Len(Data[3]);
            Data[4] = ReadFile(Path + "Text\\" + "Italien.gxt");
            Header.Italien = Strings.Len(Data[4]);
            Data[5] = ReadFile(Path + "Text\\" + "Spanish.gxt");
            Header.Spanish = Strings.Len(Data[5]);
            // The header is written first and each content string directly after it, and Recover
            // reads them back in that same sequence.
            int tFile = FileSystem.FreeFile();
            FileSystem.FileOpen(tFile, FileName, OpenMode.Binary, OpenAccess.Write, OpenShare.LockReadWrite);
            FileSystem.FilePut(tFile, Header);
            // This order of slots must match the order of the ReadAndPut calls in Recover.
            for (int iLoop = 0; iLoop <= 5; iLoop++)
            {
                FileSystem.FilePut(tFile, Data[iLoop]);
            }
            FileSystem.FileClose(tFile);
            Interaction.MsgBox(modFunctions.LoadLang(8, "Sicherungskopie erstellt: ") + "\r\n" + FileName, MsgBoxStyle.Information, null);
        }

        public void Recover()
        {
            MakePath();
            if (!CheckPath())
            {
                ShowError();
                return;
            }
            int tFile = FileSystem.FreeFile();
            FileSystem.FileOpen(tFile, FileName, OpenMode.Binary, OpenAccess.Read);
            try
            {
                // FileGet fills a boxed ValueType by reference, so the header is boxed, read into
                // and then unboxed back into the field.
                ValueType H = Header;
                FileSystem.FileGet(tFile, ref H);
                Header = (GB_Header)H;
                if (Strings.StrComp(Header.Identification, "GBAK2") != 0)
                {
                    Interaction.MsgBox("Diese Datei ist keine Sicherungskopie von GBak 2.0!", MsgBoxStyle.Exclamation, null);
                    return;
                }
                // The header counts drive sequential reads: American's characters come first, then
                // English, French, German, Italien and Spanish.
                ReadAndPut(tFile, Header.American, "American.gxt");
                ReadAndPut(tFile, Header.English, "English.gxt");
                ReadAndPut(tFile, Header.French, "French.gxt");
                ReadAndPut(tFile, Header.German, "German.gxt");
                ReadAndPut(tFile, Header.Italien, "Italien.gxt");
                ReadAndPut(tFile, Header.Spanish, "Spanish.gxt");
            }
            finally
            {
                // Also runs when the marker check returns early, so the backup file is closed on
                // that path too.
                FileSystem.FileClose(tFile);
            }
            Interaction.MsgBox(modFunctions.LoadLang(9, "Sicherungskopie wiederhergestellt: ") + Header.Datum, MsgBoxStyle.Information, null);
        }
    }
}
