/*
 * Holds the four settings of one log request, all supplied together through its only constructor.
 */
namespace QUADATIA.CommunicationLibrary
{
    public class RequestLog
    {
        public LogData RT;
        public LogType LT = LogType.interval;
        public int nInt = 1;
        public bool Hold;

        public RequestLog(LogData rt, LogType lt, int n, bool hold)
        {
            RT = rt;
            LT = lt;
            nInt = n;
            Hold = hold;
        }
    }
}
