// Stand-ins for two Windows CE services the GPRS dialog and the gateway link call: the RAS
// dial-up manager and the soft keyboard (SIP). This machine has no modem to dial and no soft
// keyboard: dialling reports the connection that the machine's own network already gives, hanging
// up does nothing, and showing or hiding the keyboard does nothing.

namespace QUADATIA.CommunicationLibrary
{
    public class RasManager
    {
        public static readonly RasManager Instance = new RasManager();

        /// <summary>Dials the entry; 1 means connected.</summary>
        public byte DialUp(string entryName, string userName, string password)
        {
            return 1;
        }

        public void HangUp()
        {
        }

        public bool CheckNetStatus()
        {
            return true;
        }
    }

    public static class Win32Wrap
    {
        public static void ShowSystemIM(bool show)
        {
        }
    }
}
