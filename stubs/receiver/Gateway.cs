using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace QUADATIA.Receiver
{
    /// <summary>
    /// Stand-in GPRS gateway on 127.0.0.1 (a server that relays a receiver's data to the handheld
    /// over the network). It speaks the frames SocketStream and FrmGPRSSet send and parse: a 4-byte
    /// head, 16-bit length, data, XOR check, CR LF. "$$NR" registers the user (name at byte 27 of
    /// the data), "$$NL" logs in (name at byte 1, the password's MD5 in hex at byte 10); each reply
    /// is the same head with one status byte, 0 for accepted. After the login the receiver's data
    /// streams once a second, for the given number of seconds a connection (then the gateway
    /// falls silent on it, so the program's reconnect runs).
    /// </summary>
    public static class Gateway
    {
        public static void Run(string[] args)
        {
            int port = int.Parse(args[1]);
            string user = args[2], password = args[3];
            Receiver receiver = new Receiver(double.Parse(args[4], CultureInfo.InvariantCulture),
                double.Parse(args[5], CultureInfo.InvariantCulture), double.Parse(args[6], CultureInfo.InvariantCulture));
            int seconds = args.Length > 7 ? int.Parse(args[7]) : int.MaxValue;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("127.0.0.1:" + port);
            Console.Out.Flush();
            while (true)
            {
                Socket client = listener.AcceptSocket();
                new Thread(() => Serve(client, user, password, receiver, seconds)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(Socket client, string user, string password, Receiver receiver, int seconds)
        {
            List<byte> input = new List<byte>();
            byte[] buffer = new byte[1024];
            bool registered = false;
            try
            {
                while (true)
                {
                    int n = client.Receive(buffer);
                    if (n <= 0)
                        return;
                    for (int i = 0; i < n; i++)
                        input.Add(buffer[i]);
                    while (input.Count >= 6)
                    {
                        int length = input[4] + input[5] * 256;
                        if (input.Count < length + 9)
                            break;
                        string head = Encoding.ASCII.GetString(input.GetRange(0, 4).ToArray());
                        byte[] data = input.GetRange(6, length).ToArray();
                        input.RemoveRange(0, length + 9);
                        if (head == "$$NR")
                        {
                            registered = Text(data, 27, 9) == user;
                            client.Send(Reply(head, registered ? (byte)0 : (byte)1));
                        }
                        else if (head == "$$NL")
                        {
                            bool accepted = registered && Text(data, 1, 9) == user && Text(data, 10, 32) == Md5(password);
                            client.Send(Reply(head, accepted ? (byte)0 : (byte)1));
                            if (accepted)
                                new Thread(() => Stream(client, receiver, seconds)) { IsBackground = true }.Start();
                        }
                        else
                            input.Clear();
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private static void Stream(Socket client, Receiver receiver, int seconds)
        {
            try
            {
                for (int i = 0; i < seconds && client.Connected; i++)
                {
                    receiver.SendEpoch(bytes => client.Send(bytes));
                    Thread.Sleep(1000);
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private static string Text(byte[] data, int offset, int count)
        {
            if (data.Length <= offset)
                return string.Empty;
            return Encoding.ASCII.GetString(data, offset, Math.Min(count, data.Length - offset)).TrimEnd('\0');
        }

        /// <summary>The MD5 hex digits as the program writes them: each byte in hex, without padding.</summary>
        private static string Md5(string password)
        {
            StringBuilder text = new StringBuilder();
            foreach (byte b in MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(password)))
                text.Append(b.ToString("x"));
            return text.ToString();
        }

        private static byte[] Reply(string head, byte status)
        {
            byte[] frame = new byte[10];
            Encoding.ASCII.GetBytes(head).CopyTo(frame, 0);
            frame[4] = 1;
            frame[6] = status;
            for (int i = 2; i < 7; i++)
                frame[7] ^= frame[i];
            frame[8] = 13;
            frame[9] = 10;
            return frame;
        }
    }
}
