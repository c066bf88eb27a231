/*
 * Reads one XPath-selected value from an XML file and returns language strings by numeric ID,
 * opening the language file on first request.
 */
using System.Xml;

namespace GBak
{
    public partial class clsLanguage
    {
        private string ReadXML(string FileName, string Section, string Key)
        {
            XmlDocument Document = new XmlDocument();
            Document.Load(FileName);
            // Loads the whole file on every call and builds the path "//Section/Key", so the first
            // matching element anywhere in the document supplies the text.
            return Document.SelectSingleNode("//" + Section + "/" + Key).InnerText;
        }
        public string GetString(int ID)
        {
            if (Node == null)
            {
                OpenFile();
            }
            // IDs are offset by Header.Lower, so if that were 1, ID 8 would read Node[7].
            return Node[ID - Header.Lower];
        }
    }
}
