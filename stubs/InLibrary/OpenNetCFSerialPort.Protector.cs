// Stand-in for the protector's half of the partial class OpenNetCFSerialPort (005): the
// per-instance hook its constructor calls, which does nothing here. Compiled into the library, as
// a partial half must be.

namespace QUADATIA.CommunicationLibrary.SerialPorts
{
    public partial class OpenNetCFSerialPort
    {
        internal static void XnwruKT4EoUGs7xHxGj(object instance)
        {
        }
    }
}
