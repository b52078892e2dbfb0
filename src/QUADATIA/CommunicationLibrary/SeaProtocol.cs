/*
 * Keeps a process-wide list of frame-format definitions, which the static constructor loads once
 * from Protocols.ini and SaveIni writes back. TryParse turns each file line into an instance,
 * pulling each field out with its own regular expression keyed on labels such as ':L1=' or
 * ':mark=0x'. ToString writes the same labelled layout, so saving and reloading gives back the
 * parsable entries in order. The main constructor splits the mark bytes at the first '*' into a
 * prefix and suffix, which GetMarkBytes later wraps around an ASCII depth string. Lines whose name
 * contains 360ET04DW become SeaProtocol360 instances.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace QUADATIA.CommunicationLibrary
{
    public class SeaProtocol : ICloneable
    {
        private string name = string.Empty;
        private double depthParameter;
        private byte[] head;
        private byte[] end;
        /// <summary>
        /// Template bytes that the main constructor splits at the first '*' into markPrefix and
        /// markSuffix.
        /// </summary>
        private byte[] mark;
        private int s1;
        private int s2;
        private int l1;
        private int l2;
        private int errorIndex;
        private byte errorCode;

        /// <summary>
        /// Filled by the static constructor and written back by SaveIni; it stays empty if the file
        /// is absent.
        /// </summary>
        public static List<SeaProtocol> Protocols;

        /// <summary>
        /// Both stay null after the parameterless constructor; markPrefix also stays null when mark
        /// holds no '*'.
        /// </summary>
        private byte[] markPrefix;
        private byte[] markSuffix;

        public string Name
        {
            get { return name; }
        }

        public byte[] Head
        {
            get { return head; }
        }

        public byte[] End
        {
            get { return end; }
        }

        public byte[] Mark
        {
            get { return mark; }
        }

        public int S1
        {
            get { return s1; }
        }

        public int L1
        {
            get { return l1; }
        }

        public int S2
        {
            get { return s2; }
        }

        public int L2
        {
            get { return l2; }
        }

        public int L_ALL
        {
            get
            {
                // An S2 of -1 means only the first pair counts: S1=4, L1=2, S2=-1 gives 6, while
                // S2=10, L2=3 gives 13.
                if (S2 != -1) return S2 + L2;
                return S1 + L1;
            }
        }

        public byte ErrorCode
        {
            get { return errorCode; }
        }

        public int ErrorIndex
        {
            get { return errorIndex; }
        }

        public double DeepPar
        {
            get { return depthParameter; }
        }

        static SeaProtocol()
        {
            Protocols = new List<SeaProtocol>();

            string ini_file = QUADATIA_IO.CurrentPath + "Protocols.ini";

            if (!File.Exists(ini_file)) return;

            var sr = File.OpenText(ini_file);

            while (sr.Peek() != -1)
            {
                string line = sr.ReadLine();

                SeaProtocol sp;
                // Lines that TryParse rejects are skipped, so one bad line does not stop the rest
                // from loading.
                if (TryParse(line, out sp) && sp != null) Protocols.Add(sp);
            }

            sr.Close();
        }


        /// <returns>初始化协议</returns>
        public SeaProtocol(string bytes_name, byte[] bytes_head, byte[] bytes_end, byte[] bytes_mark,
            int int_s1, int int_l1, int int_s2, int int_l2, int int_error_index, char byte_error_char, double double_depth_parameter)
        {
            name = bytes_name;
            head = bytes_head;
            end = bytes_end;
            mark = bytes_mark;
            s1 = int_s1;
            l1 = int_l1;
            s2 = int_s2;
            l2 = int_l2;
            // The explicit char-to-byte cast keeps only the low eight bits of the char.
            errorCode = (byte)byte_error_char;
            errorIndex = int_error_index;
            depthParameter = double_depth_parameter;

            List<byte> lists = new List<byte>();

            // A null mark becomes empty so that the split loop and Clone can read its Length.
            if (mark == null) mark = new byte[0];

            for (int i = 0; i < mark.Length; i++)
            {
                var b = mark[i];
                // Only the first '*' splits; later ones stay in the suffix. Mark bytes 'A','*','B'
                // give prefix {'A'} and suffix {'B'}; with no '*', the prefix stays null and the
                // suffix holds the whole mark.
                if (markPrefix == null && b == '*')
                {
                    markPrefix = lists.ToArray();
                    lists.Clear();
                    continue;
                }
                lists.Add(b);
            }
            markSuffix = lists.ToArray();
        }

        public SeaProtocol()
        {
        }

        /// <returns>克隆信息</returns>
        public object Clone()
        {
            // The arrays are copied so the clone shares no buffer, and calling the main
            // constructor again rebuilds markPrefix and markSuffix from the copied mark.
            byte[] new_head = new byte[head.Length];
            byte[] new_end = new byte[end.Length];
            byte[] new_mark = new byte[mark.Length];

            Array.Copy(head, new_head, head.Length);
            Array.Copy(end, new_end, end.Length);
            Array.Copy(mark, new_mark, mark.Length);

            return new SeaProtocol(name, new_head, new_end, new_mark,
                S1, L1, S2, L2, ErrorIndex, (char)ErrorCode, DeepPar);
        }



        /// <summary>
        /// Fields are written in the order and with the labels TryParse reads, as in Protocols.ini,
        /// with bytes in two-digit uppercase hex. A null byte array writes neither its label nor
        /// its value.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(FormatText("", name));                      //Save Type
            sb.Append(FormatInt(":S1=", s1));                     //Save S1
            sb.Append(FormatInt(":L1=", l1));                     //Save L1
            sb.Append(FormatInt(":S2=", s2));                     //Save S2
            sb.Append(FormatInt(":L2=", l2));                     //Save L2
            sb.Append(FormatBytes(":mark=0x", mark));             //Save Mark
            sb.Append(FormatBytes(":end=0x", end));               //Save End
            sb.Append(FormatBytes(":head=0x", head));             //Save Head
            sb.Append(FormatInt(":error index=", errorIndex));    //Save ErrorIndex
            // TryParse reads the error index as the digits just before ':index=', so the text
            // reads ':error index=3:index=:error=0x..' and 3 is what comes back.
            sb.Append(":index=");
            sb.Append(FormatByte(":error=0x", errorCode));        //Save Error Char
            sb.Append(FormatDouble(":param=", depthParameter));   //Save Depth Parameter

            return sb.ToString();
        }

        private static string FormatText(string label, object value)
        {
            return string.Format("{0}{1}", label, value);
        }

        private static string FormatInt(string label, int value)
        {
            return string.Format("{0}{1}", label, value.ToString());
        }

        private static string FormatDouble(string label, double value)
        {
            return string.Format("{0}{1}", label, Trans.DoubleToString(value, "0.00"));
        }

        private static string FormatByte(string label, byte value)
        {
            return string.Format("{0}{1}", label, value.ToString("X2"));
        }

        private static string FormatBytes(string label, byte[] values)
        {
            // Dropping the label too means TryParse finds no match and reads back an empty array,
            // not null.
            if (values == null) return string.Empty;

            string str = string.Empty;
            foreach (var item in values)
                str = str + item.ToString("X2");

            return string.Format("{0}{1}", label, str);
        }

        private static string Extract(string line, string pattern)
        {
            // Only the first match is used; no match gives an empty string, which the int and
            // hex-byte parsers reject with an exception.
            Regex reg = new Regex(pattern);
            if (reg.IsMatch(line))
                return reg.Match(line).Value;
            else
                return string.Empty;
        }

        private static byte[] ParseHexBytes(string text)
        {
            List<byte> lists = new List<byte>();

            // Uppercase hex is read as consecutive two-digit pairs, so '0D0A' gives {0x0D, 0x0A}.
            Regex reg = new Regex("[0-9A-F]{2}");

            MatchCollection ms = reg.Matches(text);

            foreach (Match m in ms) lists.Add(byte.Parse(m.Value, NumberStyles.HexNumber));

            return lists.ToArray();
        }

        private static byte ParseHexByte(string text)
        {
            return byte.Parse(text, NumberStyles.HexNumber);
        }

        private static int ParseInt(string text)
        {
            return int.Parse(text);
        }

        private static double ParseDouble(string text)
        {
            return Trans.ParseDouble(text);
        }

        public static bool TryParse(string line, out SeaProtocol sp)
        {
            double depth_coefficient;

            int index;
            int s1, l1, s2, l2;
            byte[] mark, end, head;

            sp = null;

            try
            {
                // The name is the first run of letters, digits and spaces, so it ends at the first
                // other character, such as the ':' before S1.
                string name = Extract(line, "[a-zA-Z0-9 ]+");

                // Each number is located by the label that follows it rather than its own, e.g. S1
                // is the digits right before ':L1='. Only S2 may carry a minus sign.
                s1 = ParseInt(Extract(line, "\\d+(?=:L1=)"));
                l1 = ParseInt(Extract(line, "\\d+(?=:S2=)"));
                s2 = ParseInt(Extract(line, "-?\\d+(?=:L2=)"));
                l2 = ParseInt(Extract(line, "\\d+(?=:mark=)"));

                // A missing byte field yields an empty array rather than a failure.
                mark = ParseHexBytes(Extract(line, "(?<=:mark=0x)([0-9A-F]{2})+"));
                end = ParseHexBytes(Extract(line, "(?<=:end=0x)([0-9A-F]{2})+"));
                head = ParseHexBytes(Extract(line, "(?<=:head=0x)([0-9A-F]{2})+"));

                index = ParseInt(Extract(line, "\\d+(?=:index=)"));
                int error = ParseHexByte(Extract(line, "(?<=:error=0x)[0-9A-F]{2}"));


                depth_coefficient = ParseDouble(Extract(line, "(?<=:param=)-?[0-9]+(.[0-9]+)?"));


                // The match ignores case and may occur anywhere in the name.
                if (name.Trim().ToUpper().IndexOf("360ET04DW") != -1)
                {
                    sp = new SeaProtocol360(null, name, head, end, mark, s1, l1, s2, l2, index, (char)error, depth_coefficient);
                }
                else
                {
                    sp = new SeaProtocol(name, head, end, mark, s1, l1, s2, l2, index, (char)error, depth_coefficient);
                }

                return true;
            }
            catch
            {
                // Any missing or malformed numeric field lands here, leaving sp null.
                return false;
            }
        }

        /// <returns>保存协议参数文件</returns>
        public static void SaveIni()
        {
            string ini_file = QUADATIA_IO.CurrentPath + "Protocols.ini";

            // CreateText replaces any existing file, so afterwards the file holds exactly the
            // current list.
            StreamWriter sw = File.CreateText(ini_file);

            // Each protocol is written on its own line, as the loader reads them.
            foreach (SeaProtocol p in Protocols) sw.WriteLine(p.ToString());

            sw.Close();
        }

        /// <returns>获取标记字节码</returns>
        public byte[] GetMarkBytes(string string_depth)
        {
            // A mark without '*' leaves markPrefix null, so no mark can be built.
            if (null == markPrefix)
                return null;

            if (null == markSuffix)
                return null;

            // With prefix {'A'} and suffix {'B'}, "12.5" yields the ASCII bytes of "A12.5B".
            byte[] bytes = Encoding.ASCII.GetBytes(string_depth);

            List<byte> lists = new List<byte>(markPrefix.Length + bytes.Length + markSuffix.Length);

            lists.AddRange(markPrefix);
            lists.AddRange(bytes);
            lists.AddRange(markSuffix);

            return lists.ToArray();
        }
    }
}
