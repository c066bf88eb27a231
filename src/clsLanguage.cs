/*
 * Loads a table of translated strings for the program. GetFile reads the language file's name from
 * Language.xml next to the executable. OpenFile then reads that file: a three-character marker,
 * four length-prefixed strings, a lower and an upper bound, and one length-prefixed, XOR-encoded
 * string per entry. The stored cypher string is first decoded with a fixed key in Encode, and the
 * result decodes every entry into Node. IsLoaded is set once GetFile finds an existing language
 * file.
 */
using System;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace GBak
{
    public partial class clsLanguage
    {
        const string XMLFile = "Language.xml";
        struct LNG_Header
        {
            public string Identification;
            public string Language;
            public string Author;
            public string EMail;
            public string Cypher;
            public int Lower;
            public int Upper;
        }
        LNG_Header Header;
        /// <summary>
        /// Decoded entries, indexed from 0 even though the file gives a Lower and an Upper bound.
        /// </summary>
        string[] Node;
        public bool IsLoaded;
        public clsLanguage()
        {
        }
        /// <summary>
        /// Ermittlung der Dateibezeichnung aus der XML Datei Language.XML
        /// </summary>
        /// <returns>Dateiname der zu ladenden Sprache</returns>
        public string GetFile()
        {
            string Value = null;
            if (File.Exists(AppPath() + XMLFile))
            {
                // The FileName value under Language is treated as a path relative to the program
                // folder. Value stays null if the XML file or the named file is missing.
                string XmlFile = ReadXML(AppPath() + XMLFile, "Language", "FileName");
                if (File.Exists(AppPath() + XmlFile))
                {
                    Value = XmlFile;
                    IsLoaded = true;
                }
            }
            return Value;
        }
        public object OpenFile(string FileName = "")
        {
            // With no name given, the file named in Language.xml is used.
            if (Strings.StrComp(FileName, "") == 0) { FileName = GetFile(); }
            object Value = null;
            if (File.Exists(AppPath() + FileName))
            {
                int tFile = FileSystem.FreeFile();
                FileSystem.FileOpen(tFile, AppPath() + FileName, OpenMode.Binary, OpenAccess.Read);
                // A three-space buffer makes FileGet read exactly three characters for the marker.
                Header.Identification = Strings.Space(3);
                FileSystem.FileGet(tFile, ref Header.Identification);
                VB6ReadString(tFile, ref Header.Language);
                VB6ReadString(tFile, ref Header.Author);
                VB6ReadString(tFile, ref Header.EMail);
                VB6ReadString(tFile, ref Header.Cypher);
                FileSystem.FileGet(tFile, ref Header.Lower);
                FileSystem.FileGet(tFile, ref Header.Upper);
                if (Strings.StrComp(Header.Identification, "LNG") == 0)
                {
                    // For example, Lower 1 and Upper 50 give 50 entries, indexes 0 to 49.
                    Node = new string[Header.Upper - Header.Lower + 1];
                    // The stored cypher is decoded with the fixed key first, and the result is the
                    // password for every entry.
                    string PassWord = Encode(Header.Cypher);
                    for (int iLoop = Information.LBound(Node, 1); iLoop <= Information.UBound(Node, 1); iLoop++)
                    {
                        VB6ReadString(tFile, ref Node[iLoop]);
                        Node[iLoop] = Encrypt(Node[iLoop], PassWord);
                    }
                }
                FileSystem.FileClose(tFile);
            }
            return Value;
        }
        private string AppPath()
        {
            string FullPfad = Assembly.GetExecutingAssembly().Location;
            // For example, "C:\Tools\GBak.exe" gives "C:\Tools\". The result ends with the
            // separator, so file names can be appended directly.
            int LetztesZeichen = Strings.InStrRev(FullPfad, "\\", -1, CompareMethod.Binary);
            return Strings.Left(FullPfad, LetztesZeichen);
        }
        //==================================================================
        //Eine Datei einlesen
        //==================================================================
        private string ReadFile(string FileName)
        {
            string stReturn;
            int tFile = FileSystem.FreeFile();
            FileSystem.FileOpen(tFile, FileName, OpenMode.Binary, OpenAccess.Default, OpenShare.Default, -1);
            stReturn = Strings.Space((int)FileSystem.FileLen(FileName));
            FileSystem.FileGet(tFile, ref stReturn);
            FileSystem.FileClose(tFile);
            return stReturn;
        }
        //==================================================================
        //Den Text de- bzw. encrypten
        //==================================================================
        private string Encrypt(string Secret, string PassWord)
        {
            string stReturn = null;
            int lLaenge, lLaenge2;
            lLaenge = Strings.Len(PassWord);
            lLaenge2 = Strings.Len(Secret);
            // Each character code is XORed with a password character, so applying the same
            // password a second time gives the original text back. An empty Secret returns null.
            for (int iLoop = 1; iLoop <= lLaenge2; iLoop++)
            {
                // Picks password characters in a cycle starting at position 1, because a remainder
                // of 0 is turned into the full length. With a 3-character password, text positions
                // 1, 2, 3 and 4 use password characters 1, 2, 3 and 1.
                int iKey = Strings.Asc(Strings.Mid(PassWord, iLoop % lLaenge + lLaenge * Convert.ToInt32(iLoop % lLaenge == 0), 1));
                stReturn = stReturn + Strings.Chr(Strings.Asc(Strings.Mid(Secret, iLoop, 1)) ^ iKey);
                // Lets the window process its messages every 1000 characters while a long text is
                // being handled.
                if (iLoop % 1000 == 0) { Application.DoEvents(); }
            }
            return stReturn;
        }
        private string Encode(string Data)
        {
            return Encrypt(Data, "LANGUAGE_FILE_KEY_PLACEHOLDER");
        }
        public static object VB6ReadString(int FileID, ref string Value)
        {
            short Length = 0;
            // Reads a 16-bit character count, then that many characters. When the count is 0, the
            // caller's string is left as it was.
            FileSystem.FileGet(FileID, ref Length);
            if (Length != 0)
            {
                Value = Strings.Space(Length);
                FileSystem.FileGet(FileID, ref Value);
            }
            return null;
        }
    }
}
