// Stand-in for the obfuscator's string decryptors, whose classes are not in the first commit.
// Each returns a placeholder token made from its argument ("#" and the number): it decodes
// nothing, and no plain text takes the place of a hidden string.

namespace OJZVkWTk3hafWeRoPK
{
    /// <summary>Decryptor called by the control-point files (003).</summary>
    public static class NyFjhnlPZrdsEJTOBm
    {
        public static string N2C8J3mwUl(int id)
        {
            return "#" + id;
        }
    }
}

namespace WM1J7HNk2gf1h1P8F2
{
    /// <summary>Decryptor called by the system helpers (007).</summary>
    public static class RkV1FKfitZxGXU0n5f
    {
        public static string HK30rpMkBv(int id)
        {
            return "#" + id;
        }
    }
}
