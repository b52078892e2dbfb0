// Stand-in for the protector's halves of the partial classes Resources and ChartScale (006):
// their per-instance start-up hooks, which do nothing here. Compiled into the library.

namespace QUADATIA.UI.Properties
{
    internal partial class Resources
    {
        internal static void C3vAIZj25bSW81PGhox(object instance)
        {
        }
    }
}

namespace QUADATIA.UI.ChartHelper
{
    internal partial class ChartScale
    {
        internal static void WO8FQ7RQPdSyraU1clp(object instance)
        {
        }
    }
}
