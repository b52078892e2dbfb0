using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace QUADATIA.Receiver
{
    /// <summary>
    /// Stand-in NTRIP caster on 127.0.0.1 (a server the program's GPRS jobs reach through the
    /// receiver's modem). The program's source-table request is a hidden string, so nothing may
    /// arrive: a connection that sends nothing within 300 ms gets "ICY 200 OK" and the source
    /// table. A request line "NTRIP &lt;mount&gt; ..." gets "ICY 200 OK" for a known mount and the
    /// error the program checks for otherwise.
    /// </summary>
    public static class Caster
    {
        public static void Run(int port, string[] args)
        {
            List<string> mounts = new List<string>(args);
            mounts.RemoveRange(0, 2);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("127.0.0.1:" + port);
            Console.Out.Flush();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client, mounts)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client, List<string> mounts)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                stream.ReadTimeout = 300;
                StringBuilder request = new StringBuilder();
                byte[] buffer = new byte[1024];
                try
                {
                    while (request.ToString().IndexOf("\r\n\r\n") < 0)
                    {
                        int n = stream.Read(buffer, 0, buffer.Length);
                        if (n <= 0)
                            break;
                        request.Append(Encoding.ASCII.GetString(buffer, 0, n));
                    }
                }
                catch (System.IO.IOException)
                {
                }
                string reply;
                Match mount = Regex.Match(request.ToString(), @"NTRIP (\S+)");
                if (mount.Success)
                    reply = mounts.Contains(mount.Groups[1].Value.Trim('/')) ? "ICY 200 OK\r\n" : "ST0020002600550035003000\r\n";
                else
                {
                    reply = "ICY 200 OK\r\n";
                    foreach (string m in mounts)
                        reply += "STR;" + m + ";" + m + " stand-in;RTCM 3.2;1004(1),1012(1);2;GPS+GLO;SNIP;CHN;22.50;114.25;1;0;sNTRIP;none;B;N;9600;\r\n";
                    reply += "ENDSOURCETABLE\r\n";
                }
                byte[] bytes = Encoding.ASCII.GetBytes(reply);
                stream.Write(bytes, 0, bytes.Length);
                Thread.Sleep(200);
            }
        }
    }
}
