// Stand-in for the obfuscator/protector runtime: its start-up calls, which do nothing here.

namespace Platform
{
    /// <summary>Protector start-up called by QUADATIA_Time (007).</summary>
    public static class Bootstrap
    {
        public static void jeRhA7wgBSuom()
        {
        }
    }
}
