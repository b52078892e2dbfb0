/*
 * Holds one set of connection settings in fixed-size char, byte and int buffers, with string
 * properties that convert between those buffers and plain text. Text getters cut a buffer at its
 * first NUL. Setters clear the buffer and then copy in at most its length, so longer input is cut
 * short. The credential pair is stored as Base64 in one buffer: UserAndPassword writes it, and
 * UserName and Password split the decoded text at the first colon. The constructor must run first
 * because the setters write into arrays it allocates, and Clone and Equals both go through the
 * string properties rather than the raw fields.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary.Properties;
#pragma warning disable
namespace QUADATIA.CommunicationLibrary {
    public class WirelessSetting: ICloneable {
        
        /// <summary>
        /// The enum is byte-backed with explicit values, and 2 is not assigned, so a stored byte of
        /// 2 cast to this type matches no named member.
        /// </summary>
        public enum ServerType: byte {
            
            CORS = 0,
            
            QUADATIA = 1,
            
            PPP = 3,
        }
        public enum WirelessType: byte {
            
            GPRS = 0,

            GSM = 1,
            
            CDMA = 2,
        }
        /// <summary>
        /// Chooses whether IPString reads _url or the IP bytes; the IPString setter sets it
        /// according to whether the text parses as an address.
        /// </summary>
        public bool UseUrl;
        public char[] _url;
        public ServerType Server;
        public WirelessType Wireless;
        public char[] _Apn;
        /// <summary>
        /// Four address bytes, written by the IPString setter and formatted back by its getter.
        /// </summary>
        public byte[] IP;
        public int Port;
        /// <summary>
        /// Two parts: [0] holds the first four digits and [1] the last three digits of
        /// CityNumberString.
        /// </summary>
        public int[] CityNumber;
        public int WorkGroup;
        public char[] CallNumber;
        public bool ThisIsBase;
        /// <summary>
        /// Holds Base64 text of "user:password" up to the first NUL; the UserAndPassword setter
        /// replaces it with a 29- or 58-char array, and PPPTempPassword writes raw characters into
        /// it.
        /// </summary>
        public char[] UserNameAndPassword;
        public char[] CorsNode;
        public char[] NetUserName;
        public char[] NetPassword;
        public string ISP {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // An index above zero cuts the text at the terminator, zero means an empty buffer,
                // and -1 means no NUL, so a completely filled 30-char buffer is returned whole.
                string _tISP = new string(_Apn);
                int _index = _tISP.IndexOf('\0');
                if (_index > 0) {
                    _tISP = _tISP.Substring(0, _index);
                }
                else if (_index == 0) {
                    _tISP = string.Empty;
                }
                return _tISP;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                char[] _tApn;
                _tApn = value.ToCharArray();
                // Clearing first leaves the tail NUL-filled, so a shorter new value does not keep
                // characters from the old one.
                Array.Clear(_Apn, 0, _Apn.Length);
                Array.Copy(_tApn, _Apn, Math.Min(_Apn.Length, _tApn.Length));
            }
        }
        public string Url {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                string _tISP = new string(_url);
                int _index = _tISP.IndexOf('\0');
                if (_index > 0) {
                    _tISP = _tISP.Substring(0, _index);
                }
                else if (_index == 0) {
                    _tISP = string.Empty;
                }
                return _tISP;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                char[] aa;
                aa = value.ToCharArray();
                Array.Clear(_url, 0, _url.Length);
                Array.Copy(aa, _url, Math.Min(_url.Length, aa.Length));
            }
        }
        public string VPNUserName {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                string bb = new string(NetUserName);
                int _index = bb.IndexOf('\0');
                if (_index > 0) {
                    bb = bb.Substring(0, _index);
                } else if (_index == 0) {
                    bb = string.Empty;
                }
                return bb;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                try {
                    // The buffer is cleared before ToCharArray, so a null value throws into the
                    // catch with the 50-char buffer already empty.
                    Array.Clear(NetUserName, 0, NetUserName.Length);
                    char[] _tmp = value.ToCharArray();
                    Array.Copy(_tmp, NetUserName, Math.Min(NetUserName.Length, value.Length));
                } catch {
                    Array.Clear(NetUserName, 0, NetUserName.Length);
                }
            }
        }
        public string VPNPassword {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                string cc = new string(NetPassword);
                int _index = cc.IndexOf('\0');
                if (_index > 0) {
                    cc = cc.Substring(0, _index);
                } else if (_index == 0) {
                    cc = string.Empty;
                }
                return cc;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                try {
                    Array.Clear(NetPassword, 0, NetPassword.Length);
                    char[] _tmp = value.ToCharArray();
                    Array.Copy(_tmp, NetPassword, Math.Min(NetPassword.Length, value.Length));
                } catch {
                    Array.Clear(NetPassword, 0, NetUserName.Length);
                }
            }
        }
        public string UserAndPassword {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                string dd = new string(UserNameAndPassword);
                int _index = dd.IndexOf('\0');
                if (_index > 0) {
                    dd = dd.Substring(0, _index);
            }
                else if (_index == 0) {
                    dd = string.Empty;
            }
                // An empty buffer returns early, so FromBase64String is not called on blank text;
                // invalid Base64 also yields an empty string through the catch.
                if (dd == string.Empty) {
                    return string.Empty;
            }
                try {
                    byte[] bytes = Convert.FromBase64String(dd);
                    dd = Encoding.ASCII.GetString(bytes, 0, bytes.Length);
                    return dd;
            }
                catch {
                    return string.Empty;
            }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                string vv;
                char[] bytes;
                try {
                    // Example: "user:pass" encodes to "dXNlcjpwYXNz", which has 12 chars, so it
                    // goes into a 29-char buffer. Base64 lengths are multiples of 4, so the
                    // 58-char case starts at 32 chars, which is 22 input bytes, and anything over
                    // 58 chars is cut short.
                    byte[] bytes2 = Encoding.ASCII.GetBytes(value);
                    vv = Convert.ToBase64String(bytes2);
                    bytes = vv.ToCharArray();
                    Array.Clear(UserNameAndPassword, 0, UserNameAndPassword.Length);
                    if (bytes.Length >= 30) {
                        UserNameAndPassword = new char[58];
                } else {
                        UserNameAndPassword = new char[29];
                }
                    Array.Copy(bytes, UserNameAndPassword, Math.Min(UserNameAndPassword.Length, bytes.Length));
                } catch {
                    Array.Clear(UserNameAndPassword, 0, UserNameAndPassword.Length);
                }
            }
        }
        public string UserName {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                string ee = new string(UserNameAndPassword);
                int _index = ee.IndexOf('\0');
                if (_index > 0) {
                    ee = ee.Substring(0, _index);
            }
                else if (_index == 0) {
                    ee = string.Empty;
            }
                if (ee == string.Empty) {
                    return string.Empty;
            }
                // Starting from an empty array means invalid Base64 decodes to an empty string,
                // which has no colon and so returns empty.
                byte[] bytes = new byte[0];
                try {
                    bytes = Convert.FromBase64String(ee);
            }
                catch {
            }
                ee = Encoding.ASCII.GetString(bytes, 0, bytes.Length);
                // Only the first colon splits the text, so "a:b:c" gives user name "a".
                _index = ee.IndexOf(':');
                if (_index == -1) {
                    return string.Empty;
            }
                return ee.Substring(0, _index);
            }
        }
        public string Password {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                string ff = new string(UserNameAndPassword);
                int _index = ff.IndexOf('\0');
                if (_index > 0) {
                    ff = ff.Substring(0, _index);
            }
                else if (_index == 0) {
                    ff = string.Empty;
            }
                if (ff == string.Empty) {
                    return string.Empty;
            }
                byte[] bytes = new byte[0];
                try {
                    bytes = Convert.FromBase64String(ff);
            }
                catch {
            }
                ff = Encoding.ASCII.GetString(bytes, 0, bytes.Length);
                _index = ff.IndexOf(':');
                if (_index == -1) {
                    return string.Empty;
            }
                // A colon as the last character, as in "user:", means an empty password rather
                // than a Substring past the end.
                if (_index + 1 >= ff.Length) {
                    return string.Empty;
            }
                return ff.Substring(_index + 1);
            }
        }
        public string PPPTempPassword {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // Returns the raw buffer, including any NUL and padding, so it is not cut at the
                // terminator the way the other getters are.
                return new string(UserNameAndPassword);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                // Example with a 29-char buffer and "abc": slots 0-2 get the text, slot 3 gets
                // NUL, and slots 4-28 get spaces. A value of 29 or more chars fills every slot and
                // gets no NUL.
                for (int i = 0; i < UserNameAndPassword.Length; i++) {
                    if (i < value.Length) {
                        UserNameAndPassword[i] = value[i];
                    }
                    else if (i != value.Length) {
                        UserNameAndPassword[i] = ' ';
                    }
                    else {
                        UserNameAndPassword[i] = '\0';
                    }
                }
            }
        }
        public string CityNumberString {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // The 7-char form the setter accepts: 4 digits, then 3, so 10 and 123 read back as
                // "0010123".
                return string.Format("{0:0000}{1:000}", CityNumber[0], CityNumber[1]);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                string ss, cc;
                // Any length other than 7 shows the message and returns, leaving both parts
                // unchanged.
                if (value.Length != 7) {
                    MessageBox.Show(Resources.MSG_WIRELESSSETTING_ERROR_SET_CITYNUM);
                    return;
                }
                ss = value.Substring(0, 4);
                cc = value.Substring(4, 3);
                try {
                    // GetSafeDouble returns 0 instead of throwing on unparsable text, and the cast
                    // to int drops any fraction.
                    CityNumber[0] = (int)GetSafeDouble(ss);
                } catch {
                    MessageBox.Show(Resources.MSG_WIRELESSSETTING_ERROR_SET_CITYNUM);
                    CityNumber[0] = 0;
                }
                try {
                    CityNumber[1] = (int)GetSafeDouble(cc);
                } catch {
                    MessageBox.Show(Resources.MSG_WIRELESSSETTING_ERROR_SET_CITYNUM);
                    CityNumber[1] = 0;
                }
            }
        }
        public string CallNumberString {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                string result = "";
                for (int i = 0; i < CallNumber.Length; i++) {
                    // NUL slots are skipped wherever they appear, not only at the end, so
                    // characters after a gap are still appended.
                    if (CallNumber[i] == 0)
                        continue;
                    result += CallNumber[i].ToString();
                }
                return result;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                char[] aa = value.ToCharArray();
                Array.Clear(CallNumber, 0, CallNumber.Length);
                Array.Copy(aa, 0, CallNumber, 0, Math.Min(CallNumber.Length, aa.Length));
            }
        }
        public string CorsNodeString {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                string ss = new string(CorsNode);
                // Every occurrence of the resource string is removed from the full 30-char text,
                // not just a trailing one.
                return ss.Replace(Resources.STR_WIRELESSSETTING_CORSNODE_ESCAPE, "");
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                char[] ss;
                ss = value.ToCharArray();
                Array.Clear(CorsNode, 0, CorsNode.Length);
                Array.Copy(ss, 0, CorsNode, 0, Math.Min(CorsNode.Length, ss.Length));
            }
        }
        public string IPString {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // When UseUrl is set, the URL text is returned in place of the four address bytes.
                if (UseUrl) {
                    return Url;
                }
                object[] parts = new object[4];
                parts[0] = IP[0];
                parts[1] = IP[1];
                parts[2] = IP[2];
                parts[3] = IP[3];
                return string.Format(Resources.STR_WIRELESSSETTING_IP_FORMAT, parts);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                try {
                    System.Net.IPAddress address = System.Net.IPAddress.Parse(value);
                    // Only the first four address bytes are copied into IP.
                    byte[] bytes = address.GetAddressBytes();
                    IP[0] = bytes[0];
                    IP[1] = bytes[1];
                    IP[2] = bytes[2];
                    IP[3] = bytes[3];
                    UseUrl = false;
                } catch {
                    // Text that does not parse as an address is stored as a URL and switches the
                    // getter to Url.
                    UseUrl = true;
                    Url = value;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Clone() {
            // The new object gets its own buffers from the constructor, and the property setters
            // copy text into them, so no array is shared except through the two explicit array
            // clones.
            WirelessSetting ret = new WirelessSetting();
            ret.Server = Server;
            ret.Wireless = Wireless;
            ret.ISP = ISP;
            ret.CorsNodeString = this.CorsNodeString;
            ret.Port = Port;
            // The copy's UseUrl comes from whether the source's IPString text parses as an
            // address, not from the source's flag directly.
            ret.IPString = IPString;
            ret.CallNumberString = this.CallNumberString;
            ret.CityNumberString = this.CityNumberString;
            // These two assignments copy the source arrays, so each object keeps its own
            // buffer for VPNUserName and VPNPassword.
            ret.NetUserName = (char[])this.NetUserName.Clone();
            ret.WorkGroup = WorkGroup;
            ret.UserAndPassword = UserAndPassword;
            ret.NetPassword = (char[])NetPassword.Clone();
            ret.ThisIsBase = ThisIsBase;
            // Runs after UserAndPassword, so the source's raw buffer characters, NUL and padding
            // included, overwrite the re-encoded text in the buffer that setter sized.
            ret.PPPTempPassword = PPPTempPassword;
            return ret;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj) {
            WirelessSetting oai;

            // A null or non-WirelessSetting argument is unequal. The fields are compared through
            // their property text, so characters after a buffer's first NUL take no part;
            // NetUserName and NetPassword are not compared.
            oai = obj as WirelessSetting;
            if (oai == null)
                return false;
            if (oai.ISP != ISP)
                return false;
            if (oai.IPString != IPString)
                return false;
            if (oai.Port != Port)
                return false;
            if (oai.Wireless != Wireless)
                return false;
            if (oai.Server != Server)
                return false;
            // CityNumberString is compared as its formatted text, so values that format the same
            // compare equal.
            if (oai.CityNumberString != CityNumberString)
                return false;
            if (oai.CallNumberString != CallNumberString)
                return false;
            if (oai.UserAndPassword != UserAndPassword)
                return false;
            if (oai.CorsNodeString != CorsNodeString)
                return false;
            if (oai.ThisIsBase != ThisIsBase)
                return false;
            if (oai.WorkGroup != WorkGroup)
                return false;

            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode() {
            return base.GetHashCode();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        double GetSafeDouble(string str) {
            // Null, empty and any parse exception all map to 0.0, so callers receive a number
            // rather than an error.
            if (str == null)
                return 0.0;
            if (str == string.Empty)
                return 0.0;
            try {
                return Trans.ParseDouble(str);
            } catch {
                return 0.0;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WirelessSetting() {
            // Defaults are Server QUADATIA, port 9000 and ThisIsBase true; the array sizes set
            // here are the lengths every setter truncates to, apart from the credential buffer
            // that UserAndPassword reallocates.
            Server = ServerType.QUADATIA;
            CorsNode = new char[30];
            _Apn = new char[30];
            _url = new char[40];
            Port = 9000;
            IP = new byte[4];
            this.CityNumber = new int[2];
            CallNumber = new char[16];
            ThisIsBase = true;
            UserNameAndPassword = new char[29];
            NetUserName = new char[50];
            NetPassword = new char[50];
        }
}
}
#pragma warning restore
