// Stand-in for the maker's Tecgraf.Utils library: hands files and addresses to the desktop's opener.
using System.ComponentModel;
using System.Diagnostics;

namespace Tecgraf.Utils
{
    public static class TecgrafIO
    {
        public static void OpenFileOrFolder(string path, string args)
        {
            Open(path);
        }

        public static void OpenURL(string url)
        {
            Open(url);
        }

        static void Open(string target)
        {
            try { Process.Start("xdg-open", "\"" + target + "\""); }
            catch (Win32Exception) { } // no opener on this machine
        }
    }
}
