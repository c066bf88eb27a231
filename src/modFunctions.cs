/*
 * Holds one shared language loader and returns, for a message number, either the translated text
 * or the built-in default text passed in.
 */
using System.Reflection;
using Microsoft.VisualBasic;

namespace GBak
{
    static class modFunctions
    {
        /// <summary>
        /// One loader shared by the whole program.
        /// </summary>
        public static clsLanguage LangLoader = new clsLanguage();
        public static string AppPath()
        {
            string FullPfad = Assembly.GetExecutingAssembly().Location;
            int LetztesZeichen = Strings.InStrRev(FullPfad, "\\", -1, CompareMethod.Binary);
            return Strings.Left(FullPfad, LetztesZeichen);
        }
        public static string LoadLang(int ID, string Original)
        {
            // GetFile returns null when no language file exists, and StrComp treats null like an
            // empty string, so in that case the default text is returned.
            if (Strings.StrComp(LangLoader.GetFile(), "", CompareMethod.Binary) != 0)
            {
                return LangLoader.GetString(ID);
            }
            else
            {
                return Original;
            }
        }
    }
}
