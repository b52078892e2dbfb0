using System;
using System.Globalization;
using System.Text;
using System.Threading;

namespace QUADATIA.Receiver
{
    /// <summary>
    /// Stand-in for a total station (a device): its angle unit and its distance unit, each on a
    /// pseudo-terminal (the angle port's path is printed first). The angle unit answers "3" with
    /// "F" + the vertical angle (DDDMMSS) + "00/" + the horizontal angle (DDDMMSS) + "/". The
    /// distance unit answers "D" with "V" + the slope distance in 0.1 mm + "/", and "Q" with its
    /// name, serial number and version between STX and ETX ("name:serial/Vx.xx/Q"); its mode,
    /// prism and laser commands are taken without an answer.
    /// Usage: QUADATIA.Receiver.exe --total-station &lt;horizontal DDDMMSS&gt; &lt;vertical DDDMMSS&gt; &lt;distance m&gt;
    /// </summary>
    public static class TotalStation
    {
        public static void Run(string[] args)
        {
            string horizontal = args[1], vertical = args[2];
            long distance = (long)Math.Round(double.Parse(args[3], CultureInfo.InvariantCulture) * 10000);
            string anglePath, distancePath;
            int angle = Receiver.OpenPty(out anglePath);
            int dist = Receiver.OpenPty(out distancePath);
            Console.WriteLine(anglePath);
            Console.WriteLine(distancePath);
            Console.Out.Flush();
            new Thread(() => Serve(dist, command =>
            {
                if (command.StartsWith("D"))
                    return "V" + distance + "/\r\n";
                if (command.StartsWith("Q"))
                    return "\x02TS602:S12345/V1.02/Q\x03";
                return null;
            })) { IsBackground = true }.Start();
            Serve(angle, command => command == "3" ? "F" + vertical + "00/" + horizontal + "/\r\n" : null);
        }

        /// <summary>Answers each command: "3" alone, or a line ending in CR LF.</summary>
        private static void Serve(int port, Func<string, string> answer)
        {
            StringBuilder input = new StringBuilder();
            byte[] buffer = new byte[256];
            while (true)
            {
                int n = Receiver.ReadWaiting(port, buffer);
                input.Append(Encoding.ASCII.GetString(buffer, 0, n));
                while (input.Length > 0)
                {
                    string command;
                    if (input[0] == '3')
                        command = "3";
                    else
                    {
                        int end = input.ToString().IndexOf('\n');
                        if (end < 0)
                            break;
                        command = input.ToString(0, end + 1);
                    }
                    input.Remove(0, command.Length);
                    string reply = answer(command.Trim());
                    if (reply != null)
                    {
                        byte[] bytes = Encoding.ASCII.GetBytes(reply);
                        Receiver.write(port, bytes, (IntPtr)bytes.Length);
                    }
                }
            }
        }
    }
}
