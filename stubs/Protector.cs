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

namespace g1ehZDuSwymkg2CkjP
{
    /// <summary>Runtime start-up called by the communication library (005).</summary>
    public static class DcEsj98ufARAXcNrWl
    {
        public static void PLFJmLtRudK3x()
        {
        }
    }
}

namespace QfiN5FT7E4NUcVPTDV
{
    /// <summary>Runtime start-up called by the UI controls and geometry classes (006).</summary>
    public static class OYUtqNw3mq803Jskbx
    {
        public static void m7YRIpdYPgJeX()
        {
        }
    }
}

namespace QUADATIA.UI.Optimizations
{
    /// <summary>The same kind of start-up hook, called by GroupBox (006).</summary>
    public static class Optimizator
    {
        public static void init()
        {
        }
    }
}

namespace RuntimeSupport
{
    /// <summary>The same start-up under another name, called by handheld model files (005).</summary>
    public static class Loader
    {
        public static void Initialize()
        {
        }
    }
}
