// Stand-in for the protector's hidden string table, which is not in the source. Nothing is decoded: every
// lookup answers with the key's own decimal digits, so code that rests on a hidden string works on that
// placeholder (see README.md, "Hidden strings").
namespace ResourceStrings
{
    public static class StringLookup
    {
        public static string Get(int key)
        {
            return key.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string GetString(int key)
        {
            return Get(key);
        }

        public static string R8Cb3r2Forv(int key)
        {
            return Get(key);
        }
    }
}
