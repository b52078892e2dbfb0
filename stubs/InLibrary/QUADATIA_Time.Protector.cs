// Stand-in for the protector's half of the partial class QUADATIA_Time (007): its per-instance
// start-up hook, which does nothing here. Compiled into the library, as a partial half must be.

namespace QUADATIA.StaticMethod
{
    public sealed partial class QUADATIA_Time
    {
        internal static void mvm2eCqwpTfu1qHkdni(object instance)
        {
        }
    }
}
