// Stand-in for the maker's AGK_Translation_Loader library. The texts behind the keys are not part
// of this repository, so TXT gives the key back unchanged.
namespace AGK_Translation_Loader
{
    public static class I18n
    {
        public static string TXT(string key)
        {
            return key;
        }
    }
}
