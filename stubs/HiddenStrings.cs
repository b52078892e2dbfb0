// Stand-in for the obfuscator's string decryptors, whose classes are not in the first commit.
// Each returns a placeholder token made from its argument ("#" and the number): it decodes
// nothing, and no plain text takes the place of a hidden string. The communication library's
// decryptors write the number in three hex digits ("#E06" for 3590): many of their strings are
// 4-character command heads, and a 4-character token keeps such a frame's layout.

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

namespace QYCtskYYTMUnv6kFkx
{
    /// <summary>Decryptor called by the UI controls' resources (006).</summary>
    public static class zknZTFfbrmMUcYYSbg
    {
        public static string T7G3EJEXGC(int id)
        {
            return "#" + id;
        }
    }
}

namespace f8bf2iLxBppysLEKFN
{
    /// <summary>Decryptor called by the communication library (005).</summary>
    public static class jW8XtS3q2d5eI99jS6
    {
        public static string iFpIm0uilC(int id)
        {
            return "#" + id.ToString("X3");
        }
    }
}

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>The same decryptor under the name the connection-settings form uses (005).</summary>
    public static class StringTable
    {
        public static string Get(int id)
        {
            return "#" + id.ToString("X3");
        }
    }

    /// <summary>The same decryptor under the name the own-brand receiver commands use (005).</summary>
    public static class StringStore
    {
        public static string Get(int id)
        {
            return "#" + id.ToString("X3");
        }
    }
}
