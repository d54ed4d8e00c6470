/*
 * Holds fixed version strings and the help, forum and download addresses for the add-in as
 * compile-time constants, with no behaviour or state.
 */
namespace PribeDex.Interop
{
    public static class ProgramData
    {
        /// <summary>
        /// File and product versions are identical literal strings and should be changed together.
        /// </summary>
        public const string FileVersion = "2.0.008";
        public const string ProductVersion = "2.0.008";
        public const string WhatsNew = "https://wiki.vendor.example/xwiki/bin/view/BIM%20Integration/StruXML%20Revit%20%20Add-In/Revit%202023%20and%20newer/Release%20notes/";
        public const string ManualLink = "https://wiki.vendor.example/xwiki/bin/view/BIM%20Integration/StruXML%20Revit%20%20Add-In/Revit%202023%20and%20newer/";
        public const string ForumLink = "http://www.vendor.example/forum/viewforum.php?f=38";
        public const string DownloadLink = "https://wiki.vendor.example/xwiki/bin/view/BIM%20Integration/StruXML%20Revit%20%20Add-In/Revit%202023%20and%20newer/Getting%20started/";
    }
}
