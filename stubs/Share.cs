// Stand-in for the main program's text table (Share), which is not in the first commit: with no
// table to look in, every lookup gives the default text its caller passes.

namespace QUADATIA
{
    public class Share
    {
        public static readonly Share Instance = new Share();

        public string GetStringtxt(string key, string defaultText)
        {
            return defaultText;
        }
    }
}
