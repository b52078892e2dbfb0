using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace QUADATIA.CoordLib
{
    /// <summary>
    /// 坐标系统参数: one datum as kept in a .dam file: ellipsoids, projection, datum shift, plane
    /// and height corrections, grid files, global switches and the licence fields.
    /// </summary>
    public class QUADATIADatumPar
    {
        public int SouceEllips;
        public int LocalEllips;
        public int ProjModel;
        public int ConvertModel;
        public int PaneModel;
        public int HeightModel;
        public int HFixModel;

        public QUADATIAProjPars PPs = new QUADATIAProjPars();
        public QUADATIASevenPar SPs = new QUADATIASevenPar();
        public QUADATIAFourPar FPs = new QUADATIAFourPar();
        public ZHDTGOFourPar TFPs = new ZHDTGOFourPar();
        public QUADATIAFreeFourPar FFPs = new QUADATIAFreeFourPar();
        public ZHDHFixPar HPs = new ZHDHFixPar();
        public ZHDTGOHFixPar THPs = new ZHDTGOHFixPar();
        public QUADATIAFreeHFixPar FHPs = new QUADATIAFreeHFixPar();
        public QUADATIAPolyRegression PolyRegression = new QUADATIAPolyRegression();
        public QUADATIAPolyFit PolyFit = new QUADATIAPolyFit();

        /// <summary>格网改正开关与文件</summary>
        public int IsEnableBGrid;
        public int IsEnableLGrid;
        public int IsEnable2ndXYGrid;
        public string BGridFile = "";
        public string LGridFile = "";
        public string XYGridFile = "";
        public string XYGridFile2 = "";
        public string HGridFile = "";
        public QUADATIAGridPar pBFixGrid = new QUADATIAGridPar();
        public QUADATIAGridPar pLFixGrid = new QUADATIAGridPar();
        public QUADATIAGridPar pXYGrid = new QUADATIAGridPar();
        public QUADATIAGridPar pXYGrid2 = new QUADATIAGridPar();
        public QUADATIAGridPar pHFixGrid = new QUADATIAGridPar();

        /// <summary>全局开关 (copied to Coord's statics by the editor)</summary>
        public int helmertformula;
        public int e2formula;
        public int processingmode;
        public ExpandMethod expandmethod = ExpandMethod.unknow;

        /// <summary>加密与授权: encrypted parameters, device lock and expiry date.</summary>
        public int IsEncrypted;
        public bool IsLimitDevice;
        public string LimitedDeviceID = "";
        public int expirDateYear;
        public int expirDateMonth;
        public int expirDateDay;
        /// <summary>用户类型: 3 and above is mobile GIS (no heights); height grids need 1 or below.</summary>
        public int UserType;

        private double encryptionPWD;

        /// <summary>
        /// .dam 文件读写: with write, every field (and those of the parameter sets, prefixed with
        /// their name) goes to w as "Name=value"; otherwise the lines of r are read back.
        /// </summary>
        public void DataTextOut(StreamWriter w, StreamReader r, bool write)
        {
            if (write)
            {
                w.WriteLine("[QUADATIADatumPar]");
                w.WriteLine("EncryptionPWD=" + EncryptionPWD.ToString("R", CultureInfo.InvariantCulture));
                WriteFields(w, this, "");
                return;
            }
            string line;
            while ((line = r.ReadLine()) != null)
            {
                int eq = line.IndexOf('=');
                if (eq <= 0)
                    continue;
                string name = line.Substring(0, eq), value = line.Substring(eq + 1);
                if (name == "EncryptionPWD")
                {
                    EncryptionPWD = double.Parse(value, CultureInfo.InvariantCulture);
                    continue;
                }
                object target = this;
                string[] path = name.Split('.');
                for (int i = 0; i < path.Length - 1 && target != null; i++)
                {
                    FieldInfo sub = target.GetType().GetField(path[i]);
                    target = sub != null ? sub.GetValue(target) : null;
                }
                FieldInfo f = target != null ? target.GetType().GetField(path[path.Length - 1]) : null;
                if (f == null)
                    continue;
                if (f.FieldType.IsEnum)
                    f.SetValue(target, Enum.Parse(f.FieldType, value));
                else
                    f.SetValue(target, Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture));
            }
        }

        private static void WriteFields(StreamWriter w, object o, string prefix)
        {
            foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object v = f.GetValue(o);
                if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string))
                    w.WriteLine(prefix + f.Name + "=" + (v is double ? ((double)v).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture)));
                else if (v != null)
                    WriteFields(w, v, prefix + f.Name + ".");
            }
        }

        /// <summary>
        /// 加密密码, handed to the parameter sets that are kept encrypted.
        /// </summary>
        public double EncryptionPWD
        {
            get { return encryptionPWD; }
            set
            {
                encryptionPWD = value;
                PPs.EncryptionPWD = value;
                SPs.EncryptionPWD = value;
                HPs.EncryptionPWD = value;
            }
        }
    }

    /// <summary>
    /// 临时参数: the ellipsoid table (Ellipse.csv).
    /// </summary>
    public class QUADATIATempPar
    {
        public QUADATIAEllipse[] pEllipser;
    }

    /// <summary>
    /// 椭球: semi-major axis A (m) and inverse flattening F.
    /// </summary>
    public struct QUADATIAEllipse
    {
        public string Name;
        public double A;
        public double F;
    }

    /// <summary>
    /// Masks the mantissa bits of a parameter with a key made from the password and the
    /// parameter's index; applying it twice gives the value back.
    /// </summary>
    internal static class ParCipher
    {
        internal static double Mask(double pwd, int index, double value)
        {
            ulong k = (ulong)BitConverter.DoubleToInt64Bits(pwd) * 6364136223846793005UL + (ulong)(index + 1) * 1442695040888963407UL;
            k ^= k >> 33;
            k *= 0xff51afd7ed558ccdUL;
            k ^= k >> 33;
            return BitConverter.Int64BitsToDouble(BitConverter.DoubleToInt64Bits(value) ^ (long)(k & 0x000FFFFFFFFFFFFFUL));
        }
    }

    /// <summary>
    /// 投影参数 (angles in radians). FN/FE are the false origin under the names Web Mercator uses.
    /// </summary>
    public class QUADATIAProjPars
    {
        public double Lo;
        public double Bc;
        public double Bo;
        public double B1;
        public double B2;
        public double NF;
        public double EF;
        public double Ko = 1;
        public double PH;
        public int Add;
        public bool bAdd;
        public bool North = true;
        public bool Eath = true;
        public double EncryptionPWD;

        public double FN { get { return NF; } set { NF = value; } }
        public double FE { get { return EF; } set { EF = value; } }

        /// <summary>角度文本 (ddd:mm:ss.sssss)</summary>
        public string szLo { get { return Coord.Radian2DMS(1, Lo, false, false); } set { Lo = Coord.DMSParser(1, value); } }
        public string szBc { get { return Coord.Radian2DMS(1, Bc, false, true); } set { Bc = Coord.DMSParser(1, value); } }
        public string szBo { get { return Coord.Radian2DMS(1, Bo, false, true); } set { Bo = Coord.DMSParser(1, value); } }
        public string szB1 { get { return Coord.Radian2DMS(1, B1, false, true); } set { B1 = Coord.DMSParser(1, value); } }
        public string szB2 { get { return Coord.Radian2DMS(1, B2, false, true); } set { B2 = Coord.DMSParser(1, value); } }

        public void Encrypt(double pwd)
        {
            EncryptionPWD = pwd;
            Lo = ParCipher.Mask(pwd, 0, Lo); Bc = ParCipher.Mask(pwd, 1, Bc); Bo = ParCipher.Mask(pwd, 2, Bo);
            B1 = ParCipher.Mask(pwd, 3, B1); B2 = ParCipher.Mask(pwd, 4, B2); NF = ParCipher.Mask(pwd, 5, NF);
            EF = ParCipher.Mask(pwd, 6, EF); Ko = ParCipher.Mask(pwd, 7, Ko); PH = ParCipher.Mask(pwd, 8, PH);
        }

        public void Decrypt(double pwd)
        {
            Encrypt(pwd);
        }
    }

    /// <summary>
    /// 七参数 (Bursa): DX/DY/DZ in m, WX/WY/WZ in radians, K in ppm.
    /// </summary>
    public class QUADATIASevenPar
    {
        public double DX;
        public double DY;
        public double DZ;
        public double WX;
        public double WY;
        public double WZ;
        public double K;
        public double EncryptionPWD;

        public void Encrypt(double pwd)
        {
            EncryptionPWD = pwd;
            DX = ParCipher.Mask(pwd, 0, DX); DY = ParCipher.Mask(pwd, 1, DY); DZ = ParCipher.Mask(pwd, 2, DZ);
            WX = ParCipher.Mask(pwd, 3, WX); WY = ParCipher.Mask(pwd, 4, WY); WZ = ParCipher.Mask(pwd, 5, WZ);
            K = ParCipher.Mask(pwd, 6, K);
        }

        public void Decrypt(double pwd)
        {
            Encrypt(pwd);
        }

        public QUADATIASevenPar Clone()
        {
            return (QUADATIASevenPar)MemberwiseClone();
        }
    }

    /// <summary>
    /// 四参数: x' = DX + K(x·cosT − y·sinT), y' = DY + K(x·sinT + y·cosT).
    /// </summary>
    public class QUADATIAFourPar
    {
        public double DX;
        public double DY;
        public double T;
        public double K = 1;

        public string szT { get { return Coord.Radian2DMS(1, T, false, false); } set { T = Coord.DMSParser(1, value); } }
    }

    /// <summary>
    /// TGO 平面参数: the four-parameter fit about the centroid (X0, Y0) of the source points.
    /// </summary>
    public class ZHDTGOFourPar
    {
        public double DX;
        public double DY;
        public double T;
        public double K = 1;
        public double X0;
        public double Y0;

        public string szT { get { return Coord.Radian2DMS(1, T, false, false); } set { T = Coord.DMSParser(1, value); } }
    }

    /// <summary>
    /// 自由设站平面参数: DX/DY the target centroid, X0/Y0 the negated source centroid.
    /// </summary>
    public class QUADATIAFreeFourPar
    {
        public double DX;
        public double DY;
        public double X0;
        public double Y0;
        public double T;
        public double K = 1;

        public string szT { get { return Coord.Radian2DMS(1, T, false, false); } set { T = Coord.DMSParser(1, value); } }
    }

    /// <summary>
    /// 高程拟合参数: anomaly = A + B·x + C·y + D·x² + E·y² + F·x·y about (X0, Y0).
    /// </summary>
    public class ZHDHFixPar
    {
        public double A;
        public double B;
        public double C;
        public double D;
        public double E;
        public double F;
        public double X0;
        public double Y0;
        public double EncryptionPWD;

        public void Encrypt(double pwd)
        {
            EncryptionPWD = pwd;
            A = ParCipher.Mask(pwd, 0, A); B = ParCipher.Mask(pwd, 1, B); C = ParCipher.Mask(pwd, 2, C);
            D = ParCipher.Mask(pwd, 3, D); E = ParCipher.Mask(pwd, 4, E); F = ParCipher.Mask(pwd, 5, F);
            X0 = ParCipher.Mask(pwd, 6, X0); Y0 = ParCipher.Mask(pwd, 7, Y0);
        }

        public void Decrypt(double pwd)
        {
            Encrypt(pwd);
        }
    }

    /// <summary>
    /// TGO 高程参数: H − Z = H0 + (Kb·(x − N0) + Kl·(y − E0))·1e-6.
    /// </summary>
    public class ZHDTGOHFixPar
    {
        public double H0;
        public double Kb;
        public double Kl;
        public double N0;
        public double E0;
    }

    /// <summary>
    /// 自由设站高程参数: anomaly = H0 + Kb·(B − B0) + Kl·(L − L0), B/L in radians.
    /// </summary>
    public class QUADATIAFreeHFixPar
    {
        public double B0;
        public double L0;
        public double H0;
        public double Kb;
        public double Kl;

        public string szB0 { get { return Coord.Radian2DMS(1, B0, false, true); } set { B0 = Coord.DMSParser(1, value); } }
        public string szL0 { get { return Coord.Radian2DMS(1, L0, false, false); } set { L0 = Coord.DMSParser(1, value); } }
    }

    /// <summary>
    /// 多项式回归 (datum shift): ΔN and ΔE in arc-seconds, ΔU in metres, each
    /// a00 + a10·φ + a01·λ + a11·φ·λ with φ, λ in degrees.
    /// </summary>
    public class QUADATIAPolyRegression
    {
        public double Na00, Na01, Na10, Na11;
        public double Ea00, Ea01, Ea10, Ea11;
        public double Ua00, Ua01, Ua10, Ua11;

        public QUADATIAPolyRegression Clone()
        {
            return (QUADATIAPolyRegression)MemberwiseClone();
        }
    }

    /// <summary>
    /// 多项式拟合 (plane): Δx and Δy in metres, each a00 + a10·u + a01·v + a11·u·v with
    /// u = (x − X0) and v = (y − Y0) in kilometres.
    /// </summary>
    public class QUADATIAPolyFit
    {
        public double X0, Y0;
        public double Xa00, Xa01, Xa10, Xa11;
        public double Ya00, Ya01, Ya10, Ya11;

        public QUADATIAPolyFit Clone()
        {
            return (QUADATIAPolyFit)MemberwiseClone();
        }
    }

    /// <summary>
    /// 格网文件参数: the file, its model (Grid.FileModel) and its header in degrees.
    /// </summary>
    public class QUADATIAGridPar
    {
        public int Model;
        public string FilePath = "";
        public string Name = "";
        public double GLAMN;
        public double GLAMX;
        public double GLOMN;
        public double GLOMX;
        public double DLA;
        public double DLO;
        public int NLA;
        public int NLO;

        public string szGLAMN { get { return Coord.Radian2DMS(1, GLAMN * Math.PI / 180, false, true); } }
        public string szGLAMX { get { return Coord.Radian2DMS(1, GLAMX * Math.PI / 180, false, true); } }
        public string szGLOMN { get { return Coord.Radian2DMS(1, GLOMN * Math.PI / 180, false, false); } }
        public string szGLOMX { get { return Coord.Radian2DMS(1, GLOMX * Math.PI / 180, false, false); } }
        public string szDLA { get { return Coord.Radian2DMS(1, DLA * Math.PI / 180, false, true); } }
        public string szDLO { get { return Coord.Radian2DMS(1, DLO * Math.PI / 180, false, false); } }
    }

    /// <summary>空间直角坐标</summary>
    public struct ZHDPT
    {
        public double X;
        public double Y;
        public double Z;
    }

    /// <summary>高程拟合点: plane X/Y, ellipsoidal height Z, normal height H (anomaly Z − H).</summary>
    public struct QUADATIACalusH
    {
        public double X;
        public double Y;
        public double Z;
        public double H;
    }

    /// <summary>四参数点对: source SX/SY, target DX/DY.</summary>
    public struct QUADATIACalusFour
    {
        public double SX;
        public double SY;
        public double DX;
        public double DY;
    }

    /// <summary>七参数点对: source geodetic B/L (radians)/H, target grid x/y/h.</summary>
    public struct QUADATIACalusSeven
    {
        public double B;
        public double L;
        public double H;
        public double x;
        public double y;
        public double h;
    }

    /// <summary>
    /// 投影高椭球变换方法 (names of both parts of the program).
    /// </summary>
    public enum ExpandMethod
    {
        unknow = -1,
        expand = 0,
        translation = 1,
        morph = 2,
        ExpandMethodOf_Unknow = unknow,
        ExpandMethodOf_Default = expand,
        ExpandMethodOf_Translation = translation,
        ExpandMethodOf_Morph = morph
    }

    /// <summary>格网文件格式</summary>
    public enum GridModel
    {
        QUADATIA_Format = 1,
        GHD_Format = 2,
        BIN_Format = 3,
        GRD_Format = 4
    }

    /// <summary>高程改正模型 (HeightModel of the datum)</summary>
    public enum HeightModel
    {
        SaHeightFitMo = 3
    }

    /// <summary>坐标配置</summary>
    public class CoordConfig
    {
        /// <summary>角度文本格式</summary>
        public enum DMSTypeEnum
        {
            Radian,
            DDD_MM_SS,
            DDD_MM,
            DDD_MMMM,
            DDD_MM_SS_SS,
            DD特MM分SS秒,
            XY值
        }
    }
}
