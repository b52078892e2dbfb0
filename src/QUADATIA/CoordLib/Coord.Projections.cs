/*
 * Map projection formulas on an ellipsoid given by semi-major axis a and inverse flattening f. The
 * _Btox methods turn latitude B and longitude L into plane x and y, and the _xtoB methods turn x
 * and y back. Covered are transverse Mercator series with a south variant, Lambert conformal conic
 * with one or two standard parallels, and oblique stereographic through a conformal sphere. There
 * is also a spherical Mercator forward, an ellipsoidal Mercator inverse and a further transverse
 * Mercator inverse that can expand the ellipsoid. Angles go straight into Math trigonometric
 * calls, so they are radians. Results come back through ref parameters, and class members such as
 * sj_sjX and e steer edge cases and log bases.
 */
using System;
using Microsoft.Win32;
using System.Security.Permissions;
using System.Windows.Forms;
namespace QUADATIA
{
    namespace CoordLib
    {
        public partial class Coord
        {
            /// <summary>
            /// UTM投影正算
            /// </summary>
            /// <param name="a">椭球体长半轴</param>
            /// <param name="f">椭球体扁率倒数</param>
            /// <param name="h">高程</param>
            /// <param name="Bc">基础纬度</param>
            /// <param name="B">纬度</param>
            /// <param name="L">经度</param>
            /// <param name="L0">中央子午线经度</param>
            /// <param name="m_x">x坐标值</param>
            /// <param name="m_y">y坐标值</param>


            public static void UTM_Btox(double a, double f, double h, double Bc, double B, double L, double L0, ref double m_x, ref double m_y)
            {
                // x first holds the bracketed longitude series and is then overwritten with the
                // final along-meridian value. xss keeps the series value in between.
                double x, y, xss, xyd;
                // With f as inverse flattening this is e² = 2/f − 1/f²; for f = 298.257223563 it
                // is about 0.0066944.
                double yh = 1 - (Math.Pow((1 - 1 / f), 2));
                // Second eccentricity squared e'² = e²/(1 − e²), about 0.0067395 for the same f; p
                // is then e'²·cos²B.
                double yu = yh / (1 - yh);
                double p = yu * Math.Pow(Math.Cos(B), 2);
                
                // Vs is tan²B and Lz is the longitude difference scaled by cos B, the small
                // quantity in which both series below are expanded; at L = L0, Lz is 0.
                double Vs = Math.Pow(Math.Tan(B), 2);
                double Lz = (L - L0) * Math.Cos(B);
                double XLs, XLd;
                // Coefficients of the meridian arc series in powers of e². They are shared by the
                // arc to B and the arc to Bc below, and the inverse methods use the same four.
                double X1 = 1 - yh / 4 - (Math.Pow(yh, 2) * 3) / 64 - (Math.Pow(yh, 3) * 5) / 256;
                double X2 = yh / 8 * 3 + (Math.Pow(yh, 2) * 3) / 32 + (Math.Pow(yh, 3) * 45) / 1024;
                double X4 = (Math.Pow(yh, 2) * 15) / 256 + (Math.Pow(yh, 3) * 45) / 1024;
                double X6 = (Math.Pow(yh, 3) * 35) / 3072;
                // XLs and XLd are meridian arc lengths from the equator to B and to Bc, so their
                // difference measures x from the parallel Bc rather than from the equator; Bc = 0
                // measures x from the equator.
                XLs = a * (X1 * B - X2 * Math.Sin(2 * B) + X4 * Math.Sin(4 * B) - X6 * Math.Sin(6 * B));
                XLd = a * (X1 * Bc - X2 * Math.Sin(2 * Bc) + X4 * Math.Sin(4 * Bc) - X6 * Math.Sin(6 * Bc));
                // Prime vertical radius of curvature N at B; it scales both the cross-meridian y
                // series and the x correction.
                double V = a / (Math.Sqrt(1 - yh * Math.Pow(Math.Sin(B),2)));
                y = V * (Lz + (1 - Vs + p) * Math.Pow(Lz, 3) / 6 + (5 - 18 * Vs + Math.Pow(Vs, 2) + 72 * p - 58 * yu) * Math.Pow(Lz, 5) / 120);
                // Series for the along-meridian offset, still without the N·tan B factor that is
                // applied when xyd is formed.
                x = Math.Pow(Lz, 2) / 2 + (5 - Vs + 9 * p + 4 * Math.Pow(p, 2)) * Math.Pow(Lz, 4) / 24 + (61 - 58 * Vs + Math.Pow(Vs, 2) + 600 * p - 330 * yu) * Math.Pow(Lz, 6) / 720;
                xss = x;
                // Example: B = Bc and L = L0 give Lz = 0, so xss = 0 and XLs − XLd = 0, and the
                // point maps to x = 0, y = 0.
                xyd = XLs - XLd + V * Math.Tan(B) * xss;

                m_x = x = xyd;
                m_y = y;
            }

            /// <summary>
            /// Same series as UTM_Btox; only the signs of both results differ, and UTM_South_xtoB
            /// undoes them.
            /// </summary>
            public static void UTM_South_Btox(double a, double f, double h, double Bc, double B, double L, double L0, ref double m_x, ref double m_y)
            {
                double x, y, xss, xyd;
                double yh = 1 - (Math.Pow((1 - 1 / f), 2));
                double yu = yh / (1 - yh);
                double p = yu * Math.Pow(Math.Cos(B), 2);

                double Vs = Math.Pow(Math.Tan(B), 2);
                double Lz = (L - L0) * Math.Cos(B);
                double XLs, XLd;
                double X1 = 1 - yh / 4 - (Math.Pow(yh, 2) * 3) / 64 - (Math.Pow(yh, 3) * 5) / 256;
                double X2 = yh / 8 * 3 + (Math.Pow(yh, 2) * 3) / 32 + (Math.Pow(yh, 3) * 45) / 1024;
                double X4 = (Math.Pow(yh, 2) * 15) / 256 + (Math.Pow(yh, 3) * 45) / 1024;
                double X6 = (Math.Pow(yh, 3) * 35) / 3072;
                XLs = a * (X1 * B - X2 * Math.Sin(2 * B) + X4 * Math.Sin(4 * B) - X6 * Math.Sin(6 * B));
                XLd = a * (X1 * Bc - X2 * Math.Sin(2 * Bc) + X4 * Math.Sin(4 * Bc) - X6 * Math.Sin(6 * Bc));
                double V = a / (Math.Sqrt(1 - yh * Math.Pow(Math.Sin(B), 2)));
                // y is negated here, so a point east of L0 gets a negative y.
                y = -(V * (Lz + (1 - Vs + p) * Math.Pow(Lz, 3) / 6 + (5 - 18 * Vs + Math.Pow(Vs, 2) + 72 * p - 58 * yu) * Math.Pow(Lz, 5) / 120));
                x = Math.Pow(Lz, 2) / 2 + (5 - Vs + 9 * p + 4 * Math.Pow(p, 2)) * Math.Pow(Lz, 4) / 24 + (61 - 58 * Vs + Math.Pow(Vs, 2) + 600 * p - 330 * yu) * Math.Pow(Lz, 6) / 720;
                xss = x;
                xyd = XLs - XLd + V * Math.Tan(B) * xss;

                // x is negated too, so a point with B above Bc, positive in UTM_Btox, gets a
                // negative x.
                m_x = x = -xyd;
                m_y = y;
            }


            /// <summary>
            /// 兰伯特_单_正算
            /// </summary>
            /// <param name="a">长半径</param>
            /// <param name="f">扁率倒数</param>
            /// <param name="B0">维度原点</param>
            /// <param name="L0">中央子午线</param>
            /// <param name="k0">比例因子</param>
            /// <param name="B">给定纬度</param>
            /// <param name="L">给定经度</param>
            /// <param name="x">横坐标</param>
            /// <param name="y">纵坐标</param>
            public static void Lambert_CC1SP_Btox(double a, double f, double B0, double L0, double k0, double B, double L, ref double x, ref double y)
            {
                double ni1;
                double q0;
                double q;
                double e;
                double n;
                double F;
                double r;
                double r0;
                double Z;

                // e² from inverse flattening as in the other methods; e below is its square root,
                // the first eccentricity.
                double yh = 1 - (Math.Pow((1 - 1 / f), 2));

                e = Math.Sqrt(yh);

                // ni1 is cos B0 / sqrt(1 − e² sin²B0), the m value at the origin latitude.
                ni1 = Math.Cos(B0) / Math.Sqrt(1 - yh * Math.Pow(Math.Sin(B0), 2));

                // q0 and q apply the same function t(φ) = tan(π/4 − φ/2) / ((1 − e sinφ)/(1 + e
                // sinφ))^(e/2) to B0 and to B. It falls as latitude rises, and t(0) = 1.
                q0 = Math.Tan(Math.PI / 4 - B0 / 2) / Math.Pow((1 - e * Math.Sin(B0)) / (1 + e * Math.Sin(B0)), e / 2);

                q = Math.Tan(Math.PI / 4 - B / 2) / Math.Pow((1 - e * Math.Sin(B)) / (1 + e * Math.Sin(B)), e / 2);

                // The cone constant is sin B0, so B0 must be nonzero: B0 = 0 makes n zero and the
                // denominator of F zero.
                n = Math.Sin(B0);
                F = ni1 / (n * Math.Pow(q0, n));

                // r is the radius of the parallel B on the cone, already scaled by k0; at B = B0
                // it equals r0.
                r = a * F * Math.Pow(q, n) * k0;
                r0 = 0;


                // r0 stays 0 when B0 is within sj_sjX of the pole. In that case the origin is
                // the cone apex.
                if (Math.Abs(B0 - Math.PI / 2) > sj_sjX)
                {
                    r0 = a * F * Math.Pow(q0, n) * k0;
                }
                // Z is the angle on the cone, and x runs from r0 toward the apex while y goes
                // across. Example: B = B0 and L = L0 give r = r0 and Z = 0, so x = 0 and y = 0.
                Z = n * (L - L0);//L为经度
                x = r0 - r * Math.Cos(Z);
                y = r * Math.Sin(Z);
            }




            /// <summary>
            /// 兰伯特_双_正算
            /// </summary>
            /// <param name="a">长半径</param>
            /// <param name="f">扁率倒数</param>
            /// <param name="B0">原点纬度</param>
            /// <param name="L0">原点经度</param>
            /// <param name="B1">第一标准纬度</param>
            /// <param name="B2">第二标准纬度</param>
            /// <param name="B">给定点B</param>
            /// <param name="L">给定点L</param>
            /// <param name="x">横坐标</param>
            /// <param name="y">纵坐标</param>
            public static void Lambert_CC2SP_Btox(double a, double f, double B0, double L0, double B1, double B2, double B, double L, ref double x, ref double y)
            {
                double e;
                double ni1;
                double ni2;
                double q;
                double q0;
                double q1;
                double q2;
                double n;
                double F;
                double r;
                double r0;
                double Z;

                double yh = 1 - (Math.Pow((1 - 1 / f), 2));
                e = Math.Sqrt(yh);
                // ni1 and ni2 are the m values at the two standard latitudes, and q1 and q2 their
                // t values, computed the same way as in Lambert_CC1SP_Btox.
                ni1 = Math.Cos(B1) / Math.Sqrt(1 - yh * Math.Pow(Math.Sin(B1), 2));
                ni2 = Math.Cos(B2) / Math.Sqrt(1 - yh * Math.Pow(Math.Sin(B2), 2));
                q1 = Math.Tan(Math.PI / 4 - B1 / 2) / Math.Pow((1 - e * Math.Sin(B1)) / (1 + e * Math.Sin(B1)), e / 2);
                q2 = Math.Tan(Math.PI / 4 - B2 / 2) / Math.Pow((1 - e * Math.Sin(B2)) / (1 + e * Math.Sin(B2)), e / 2);
                q0 = Math.Tan(Math.PI / 4 - B0 / 2) / Math.Pow((1 - e * Math.Sin(B0)) / (1 + e * Math.Sin(B0)), e / 2);
                q = Math.Tan(Math.PI / 4 - B / 2) / Math.Pow((1 - e * Math.Sin(B)) / (1 + e * Math.Sin(B)), e / 2);
                // n is the ratio log(m1/m2)/log(t1/t2), and base 10 works because the base cancels
                // in the ratio. B1 equal to B2 makes both logs 0, so they must differ.
                n = Math.Log10(ni1 / ni2) / Math.Log10(q1 / q2);
                // F is fixed by the first standard latitude, and no k0 term enters, unlike the
                // one-parallel version.
                F = ni1 / (n * Math.Pow(q1, n));
                r = a * F * Math.Pow(q, n);
                r0 = 0;
                // As in the one-parallel method, r0 is left 0 when B0 is within sj_sjX of the
                // pole.
                if (Math.Abs(B0 - Math.PI / 2) > sj_sjX)
                {
                    r0 = a * F * Math.Pow(q0, n);
                }

                // Z = n·(L − L0); with L = L0 it is 0, so y = 0 and x = r0 − r.
                Z = n * (L - L0);//L为经
                y = r * Math.Sin(Z);
                x = r0 - r * Math.Cos(Z);

            }



            /// <summary>
            /// 墨卡托_正算
            /// </summary>
            /// <param name="B0">原点纬度</param>
            /// <param name="L0">原点经度</param>
            /// <param name="FN">北偏移</param>
            /// <param name="FE">东偏移</param>
            /// <param name="R">经过换算可取地球半径</param>
            /// <param name="B">给定点B</param>
            /// <param name="L">给定点L</param>
            /// <param name="x">横坐标</param>
            /// <param name="y">纵坐标</param>
            public static void Web_Mecator_Btox(double B0, double L0, double FN, double FE, double R, double B, double L, ref double x, ref double y)
            {
                // x is the northing: at B = 0, tan(π/4) = 1 and the log is 0, so x = FN. It grows
                // without bound toward B = π/2.
                x = FN + R * Math.Log((Math.Tan(Math.PI / 4 + B / 2)));
                // y is linear in longitude: one radian east of L0 adds R to FE.
                y = FE + R * (L - L0);
            }


            /// <summary>
            /// 斜坐标_正算 
            /// </summary>
            /// <param name="a">长半径</param>
            /// <param name="f">扁率倒数</param>
            /// <param name="B0">基准点B坐标</param>
            /// <param name="L0">基准点L坐标</param>
            /// <param name="k0">比例因子</param>
            /// <param name="B">给定点B</param>
            /// <param name="L">给定点L</param>
            /// <param name="m_x">横坐标</param>
            /// <param name="m_y">纵坐标</param>
            public static void Stereo_Oblique_Btox(double a, double f, double B0, double L0, double k0, double B, double L, ref double m_x, ref double m_y)//斜坐标方程正算
            {
                double m_h;
                // m_e2 is e² and m_h is e, the eccentricity, not a height.
                double m_e2 = 1 - (Math.Pow((1 - 1 / f), 2));
                m_h = Math.Sqrt(m_e2);
                double m_R1, m_R2, m_R0, m_R;
                // m_R1 is the meridian radius and m_R2 the prime vertical radius at B0; their
                // geometric mean m_R0 is the radius of the conformal sphere.
                m_R1 = (a * (1 - m_e2)) / Math.Pow((1 - m_e2 * (Math.Pow(Math.Sin(B0), 2))), 1.5);
                m_R2 = a / (Math.Sqrt(1 - m_e2 * (Math.Pow(Math.Sin(B0), 2))));
                m_R0 = Math.Sqrt(m_R1 * m_R2);//球半径
                // m_R is the exponent that carries longitude and the latitude term onto the
                // sphere; it is 1 when e² = 0.
                m_R = Math.Sqrt(1 + (m_e2 * (Math.Pow(Math.Cos(B0), 4)) / (1 - m_e2)));

                double m_c1, m_c2, m_c3, m_c, m_c0;
                // m_c3 is the origin's w value and m_c0 the sine of an intermediate latitude from
                // it. m_c combines them into the constant c, which the point formula below
                // multiplies in as well.
                m_c1 = (1 + (Math.Sin(B0))) / (1 - (Math.Sin(B0)));
                m_c2 = (1 - m_h * (Math.Sin(B0))) / (1 + m_h * (Math.Sin(B0)));
                m_c3 = Math.Pow((m_c1 * (Math.Pow(m_c2, m_h))), m_R);
                m_c0 = (m_c3 - 1) / (m_c3 + 1);
                m_c = (m_R + (Math.Sin(B0))) * (1 - m_c0) / ((m_R - (Math.Sin(B0))) * (1 + m_c0));
                double m_k0, m_k;
                // m_B0 is the origin's latitude on the conformal sphere: asin((w − 1)/(w + 1))
                // with w = c·m_c3.
                m_k0 = m_c * m_c3;
                m_k = (m_k0 - 1) / (m_k0 + 1);
                double m_B0 = Math.Asin(m_k);
                double m_L0 = L0;
                double S1;

                double o, k, h;
                // h is the point's w value, built like m_k0 but from B, and C = asin((h − 1)/(h +
                // 1)) is its conformal latitude. At B = B0, h equals m_k0, so C equals m_B0.
                o = (1 + (Math.Sin(B))) / (1 - (Math.Sin(B)));
                k = (1 - m_h * (Math.Sin(B))) / (1 + m_h * (Math.Sin(B)));
                h = m_c * Math.Pow((o * (Math.Pow(k, m_h))), m_R);
                double C, U0, U;
                // Longitude on the sphere is scaled by m_R around L0; since m_L0 is L0, U − m_L0
                // is (L − L0)·m_R.
                U0 = (L - m_L0) * m_R + m_L0;
                U = U0;
                C = Math.Asin((h - 1) / (h + 1));
                // S1 is 1 plus the cosine of the spherical distance from the origin. It nears 0 at
                // the point opposite the origin, where x and y grow without bound.
                S1 = 1 + (Math.Sin(C) * Math.Sin(m_B0) + Math.Cos(C) * Math.Cos(m_B0) * Math.Cos(U - m_L0));

                // Example: B = B0 and L = L0 give C = m_B0 and U − m_L0 = 0, so the x numerator is
                // sin·cos − cos·sin = 0 and y is 0.
                m_x = 2 * m_R0 * k0 * (Math.Sin(C) * Math.Cos(m_B0) - Math.Cos(C) * Math.Sin(m_B0) * Math.Cos(U - m_L0)) / S1;
                m_y = 2 * m_R0 * k0 * Math.Cos(C) * Math.Sin(U - m_L0) / S1;
            }


            /// <summary>
            /// 高斯反算
            /// </summary>
            /// <param name="a">椭球体长半轴</param>
            /// <param name="f">椭球体扁率倒数</param>
            /// <param name="H0">大地高</param>
            /// <param name="Bc">基础纬度</param>
            /// <param name="x">x坐标</param>
            /// <param name="y">y坐标</param>
            /// <param name="h">高程</param>
            /// <param name="L0">中央子午线经度</param>
            /// <param name="m_B">纬度</param>
            /// <param name="m_L">经度</param>
            /// <param name="m_H">大地高</param>


            public static void Gauss_xtoB(double a, double f, double H0, double Bc, double x, double y, double h, double L0, ref double m_B, ref double m_L, ref double m_H)
            {
                // f2 and g2 hold the ellipsoid changes, and ksi2 and dta2 hold the B and L
                // corrections; they stay 0 when H0 is 0.
                double f2 = 0, g2 = 0, ksi2 = 0, dta2 = 0;
                double yh = (1 - (Math.Pow((1 - 1 / f), 2)));
                // When e2formula is 1, e² comes from one of three fixed (a, f) pairs or from the
                // semi-minor axis. Any other value keeps the 2/f − 1/f² result above.
                if (e2formula == 1)
                {
                    // This is exact double equality, so f must match to the last digit:
                    // 298.257223563 does not select this branch and falls to the semi-minor-axis
                    // formula.
                    if (a == 6378137.0 && f == 298.2572236)
                    {
                        yh = 0.0066943799013;
                    }
                    else if (a == 6378245.0 && f == 298.3)
                    {
                        yh = 0.006693421622966;
                    }
                    else if (a == 6378140.0 && f == 298.257)
                    {
                        yh = 0.006693421622965862;
                    }
                    else
                    {
                        // z1 = a(f − 1)/f is the semi-minor axis b, and (a² − b²)/a² is
                        // algebraically the same e² as 2/f − 1/f².
                        double z1 = a * ((f - 1) / f); yh = (a * a - z1 * z1) / (a * a);
                    }
                }

                double F26, F22, F24, F28;
                double N1;
                double X;

                // With a nonzero H0 the ellipsoid is changed first, and Init must run before
                // GetDeltaA and GetDeltaF. The translation case passes −H0 where the other cases
                // pass H0.
                if (H0 != 0)
                {
                    switch (expandmethod)
                    {
                        case ExpandMethod.expand:
                            EllipsoidExpand.Init(a, f, Bc, L0, H0, ExpandMethod.expand);
                            break;
                        case ExpandMethod.translation:
                            EllipsoidExpand.Init(a, f, Bc, L0, -H0, ExpandMethod.translation);
                            break;
                        case ExpandMethod.morph:
                            EllipsoidExpand.Init(a, f, Bc, L0, H0, ExpandMethod.morph);
                            break;
                        case ExpandMethod.unknow:
                            EllipsoidExpand.Init(a, f, Bc, L0, H0, ExpandMethod.unknow);
                            break;
                    }
                    // a grows by GetDeltaA and the flattening 1/f by GetDeltaF. e² is then rebuilt
                    // from the changed a and f so the series below use the new ellipsoid.
                    f2 = EllipsoidExpand.GetDeltaA();
                    g2 = EllipsoidExpand.GetDeltaF();
                    double g = 1 / f + g2;
                    a += f2;
                    f = 1 / g;
                    double z1 = a * ((f - 1) / f); yh = (a * a - z1 * z1) / (a * a);
                }
                // Coefficients for the footpoint latitude correction, as polynomials up to e⁸;
                // they depend only on e².
                F26 = 0.5 * (0.75 * yh + 0.703125 * Math.Pow(yh, 2) + 0.68359375 * Math.Pow(yh, 3) + 0.67291259765625 * Math.Pow(yh, 4));
                F22 = -1.0 / 3 * (0.984375 * Math.Pow(yh, 2) + 2.1640625 * Math.Pow(yh, 3) + 3.55462646484375 * Math.Pow(yh, 4));
                F24 = 1.0 / 3 * (1.1796875 * Math.Pow(yh, 3) + 4.179931640625 * Math.Pow(yh, 4));
                F28 = -0.53564453125 * Math.Pow(yh, 4);


                double y1, y2, y3, e1, mNdu, mNd;
                // N1 is the leading term of the meridian arc series, 1 + 3/4 e² + 45/64 e⁴ + …, so
                // a(1 − e²)·N1 is arc length per radian. y1 is a first latitude from x measured
                // from the equator; Bc only reaches Init.
                N1 = 1 + 0.75 * yh + 0.703125 * Math.Pow(yh, 2) + 0.68359375 * Math.Pow(yh, 3) + 0.67291259765625 * Math.Pow(yh, 4);
                y1 = x / (N1 * a * (1 - yh));
                // y2 is the footpoint latitude: y1 plus a sin 2y1 term whose factor is a
                // polynomial in sin²y1.
                y2 = y1 + Math.Sin(2 * y1) * (F26 + (Math.Pow(Math.Sin(y1), 2)) * (F22 + (Math.Pow(Math.Sin(y1), 2)) * (F24 + F28 * (Math.Pow(Math.Sin(y1), 2)))));
                y3 = Math.Tan(y2);
                // e1 is η² = e'²cos²y2, y3 is the tangent of the footpoint and mNdu is N there; X²
                // below is 1 + η².
                e1 = yh / (1 - yh) * (Math.Pow(Math.Cos(y2), 2));
                mNdu = a / (Math.Sqrt(1 - yh * (Math.Pow(Math.Sin(y2), 2))));
                X = Math.Sqrt((1 + e1));
                // Latitude series in even powers of y/N. At y = 0 every term but y2 vanishes, so
                // m_B is the footpoint latitude.
                m_B = y2 - 0.5 * (Math.Pow(X, 2)) * y3 * Math.Pow((y / mNdu), 2) + (5 + 3 * (Math.Pow(y3, 2)) + e1 - 9 * e1 * Math.Pow(y3, 2)) * (Math.Pow(X, 2)) * y3 * Math.Pow((y / mNdu), 4) / 24 - (61 + 90 * (Math.Pow(y3, 2)) + 45 * (Math.Pow(y3, 4))) * (Math.Pow(X, 2)) * y3 * Math.Pow((y / mNdu), 6) / 720;
                // mNd is the longitude difference, a series in odd powers of y/N divided by the
                // cosine of the footpoint; y = 0 gives m_L = L0.
                mNd = 1 / Math.Cos(y2) * (y / mNdu) - (1 + 2 * (Math.Pow(y3, 2)) + e1) * (1 / Math.Cos(y2)) * Math.Pow((y / mNdu), 3) / 6 + (5 + 28 * (Math.Pow(y3, 2)) + 24 * (Math.Pow(y3, 4)) + 6 * e1 + 8 * e1 * (Math.Pow(y3, 2))) * (1 / Math.Cos(y2)) * (Math.Pow((y / mNdu), 5)) / 120;
                m_L = mNd + L0;
                // The corrections are subtracted after the series, use the B and L just found and
                // rely on the Init call above. m_H is written only in this branch, so with H0 = 0
                // the caller's value is left unchanged.
                if (H0 != 0)
                {
                    ksi2 = EllipsoidExpand.GetDeltaB(m_B, m_L, H0);
                    dta2 = EllipsoidExpand.GetDeltaL(m_B, m_L, H0);
                    double H2 = EllipsoidExpand.GetDeltaH(m_B, m_L, H0);
                    m_B = m_B - ksi2;
                    m_L = m_L - dta2;
                    m_H = h - H2;
                }

            }


            /// <summary>
            /// 墨卡托投影反算
            /// </summary>
            /// <param name="a">椭球体长半轴</param>
            /// <param name="f">椭球体扁率倒数</param>
            /// <param name="h">高程</param>
            /// <param name="Bc">基础纬度</param>
            /// <param name="x">x坐标值</param>
            /// <param name="y">y坐标值</param>
            /// <param name="B0">纬度值</param>
            /// <param name="L0">中央子午线经度</param>
            /// <param name="m_B">纬度</param>
            /// <param name="m_L">经度</param>
            public static void Mercator_xtoB(double a, double f, double h, double Bc, double x, double y, double B0, double L0, ref double m_B, ref double m_L)//墨卡托投影变换反解
            {
                double e1, e2, k, N, f0;
                double[] y2 = new double[2];
                double R;

                // e1 is e² here and is used only for the height term R.
                e1 = 1 - (Math.Pow((1 - 1 / f), 2));
                // R is a height-derived amount added to a, so a nonzero h enlarges the ellipsoid
                // before N is formed; h = 0 leaves a as given.
                R = h * (1 - e1 * Math.Pow(Math.Sin(Bc), 2)) / (Math.Sqrt(1 - e1));
                a += R;

                // e2 is the eccentricity e itself, not its square.
                e2 = Math.Sqrt(1 - Math.Pow(((1 - 1 / f)), 2));
                // N is the radius of the parallel B0, a·cos B0 / sqrt(1 − e² sin²B0). Both x and y
                // are divided by it, and B0 = ±π/2 makes it 0.
                N = a * (Math.Cos(B0) / Math.Sqrt(1 - Math.Pow(e2 * Math.Sin(B0), 2)));
                // Longitude is linear in y: y = N gives L0 + 1 radian.
                m_L = L0 + y / N;
                k = Math.Tan(Math.PI / 4 + B0 / 2) * (Math.Pow((1 - e2 * Math.Sin(B0)) / (1 + e2 * Math.Sin(B0)), e2 / 2));
                // This is the isometric latitude of B0 in base e. It must match the base
                // used on line 390.
                k = Math.Log10(k) / Math.Log10(e);
                // f0 is nonzero only when B0 is within sj_sjX of 0. Otherwise northings are
                // measured from the equator.
                if (Math.Abs(B0) < sj_sjX)
                {
                    f0 = -N * k;//中点纬度为零时，纵坐标为零
                }
                else
                {
                    f0 = 0;
                }
                // (x − f0)/N is the point's isometric latitude, and raising the member e to that
                // power gives the value handed to FindRoots. Example: x = f0 gives 0 and then 1.
                k = (x - f0) / N;
                k = Math.Pow(10, ((k) * Math.Log10(e)));
                // FindRoots searches −π/2 to π/2 for the latitude and writes it to y2[0].
                FindRoots(e2, k, -Math.PI / 2, Math.PI / 2, 0.2, sj_sjX, y2, 1);
                m_B = y2[0];//纬度
            }



            /// <summary>
            /// 反算UTM
            /// </summary>
            /// <param name="a">椭球体长半轴</param>
            /// <param name="f">椭球体扁率倒数</param>
            /// <param name="h">高程</param>
            /// <param name="Bc">基础纬度</param>
            /// <param name="x">x坐标值</param>
            /// <param name="y">y坐标值</param>
            /// <param name="L0">中央子午线经度</param>
            /// <param name="m_B">纬度</param>
            /// <param name="m_L">经度</param>
            public static void UTM_xtoB(double a, double f, double h, double Bc, double x, double y, double L0, ref double m_B, ref double m_L)
            {
                // Y is e², and B here is e'² = Y/(1 − Y), not a latitude. The four arc
                // coefficients match UTM_Btox.
                double Y = 1 - Math.Pow(1 - 1 / f, 2);
                double B = Y / (1 - Y);
                double ds1, ds2, k, P, P2, B1, y1, ds0, V1, V2;
                double X = 1 - Y / 4 - 3 * Math.Pow(Y, 2) / 64 - 5 * Math.Pow(Y, 3) / 256;
                double Y1 = 3 * Y / 8 + 3 * Math.Pow(Y, 2) / 32 + 45 * Math.Pow(Y, 3) / 1024;
                double Y2 = 15 * Math.Pow(Y, 2) / 256 + 45 * Math.Pow(Y, 3) / 1024;
                double Y3 = 35 * Math.Pow(Y, 3) / 3072;

                // ds0 is the meridian arc to Bc, so adding x gives the arc to the point, matching
                // how UTM_Btox measures x from Bc.
                ds0 = a * (X * Bc - Y1 * Math.Sin(2 * Bc) + Y2 * Math.Sin(4 * Bc) - Y3 * Math.Sin(6 * Bc));//y=0时
                ds1 = ds0 + x;//X是北向坐标

                // Dividing the arc by a times the first coefficient gives the rectifying latitude
                // B1.
                B1 = ds1 / (a * (1 - Y / 4 - 3 * Math.Pow(Y, 2) / 64 - 5 * Math.Pow(Y, 3) / 256));
                // k is (1 − sqrt(1 − e²))/(1 + sqrt(1 − e²)), about 0.00168 for e² ≈ 0.0066944.
                // The series in k turns B1 into the footpoint latitude y1.
                k = (1 - Math.Sqrt(1 - Y)) / (1 + Math.Sqrt(1 - Y));
                y1 = B1 + ((3 * k / 2) - 27 * Math.Pow(k, 3) / 32) * Math.Sin(2 * B1) + (21 * Math.Pow(k, 2) / 16 - 55 * Math.Pow(k, 4) / 32) * Math.Sin(4 * B1) + (151 * Math.Pow(k, 3) / 96) * Math.Sin(6 * B1) + 1097 * Math.Pow(k, 4) / 512 * Math.Sin(8 * B1);
                // P is the meridian radius and V2 the prime vertical radius at y1; V1 is tan²y1,
                // P2 is e'²cos²y1 and ds2 is y/N.
                P = a * (1 - Y) / Math.Pow(1 - Y * Math.Pow(Math.Sin(y1), 2), 1.5);
                V2 = a / Math.Sqrt(1 - Y * Math.Pow(Math.Sin(y1), 2));
                V1 = Math.Pow(Math.Tan(y1), 2);
                P2 = B * Math.Pow(Math.Cos(y1), 2);
                ds2 = y / V2;
                // m_B first holds the even-power series in ds2 and then becomes the latitude: y1
                // minus N·tan y1 / M times that series.
                m_B = Math.Pow(ds2, 2) / 2 - (5 + 3 * V1 + 10 * P2 - 4 * Math.Pow(P2, 2) - 9 * B) * Math.Pow(ds2, 4) / 24 + (61 + 90 * V1 + 298 * P2 + 45 * Math.Pow(V1, 2) - 252 * B - 3 * Math.Pow(P2, 2)) * Math.Pow(ds2, 6) / 720;
                m_B = y1 - V2 * Math.Tan(y1) / P * m_B;

                // Longitude difference series in odd powers of ds2, divided by cos y1. Example: x
                // = 0 and y = 0 give ds2 = 0, m_B = y1 near Bc and m_L = L0, the origin of
                // UTM_Btox.
                m_L = ds2 - (1 + 2 * V1 + P2) * Math.Pow(ds2, 3) / 6 + (5 - 2 * P2 + 28 * V1 - 3 * Math.Pow(P2, 2) + 8 * B + 24 * Math.Pow(V1, 2)) * Math.Pow(ds2, 5) / 120;
                m_L /= Math.Cos(y1);
                m_L = L0 + m_L;
            }



            /// <summary>
            /// 反算UTM_South
            /// </summary>
            /// <param name="a">椭球体长半轴</param>
            /// <param name="f">椭球体扁率倒数</param>
            /// <param name="h">高程</param>
            /// <param name="Bc">基础纬度</param>
            /// <param name="x">x坐标值</param>
            /// <param name="y">y坐标值</param>
            /// <param name="L0">中央子午线经度</param>
            /// <param name="m_B">纬度</param>
            /// <param name="m_L">经度</param>
            public static void UTM_South_xtoB(double a, double f, double h, double Bc, double x, double y, double L0, ref double m_B, ref double m_L)
            {
                double Y = 1 - Math.Pow(1 - 1 / f, 2);
                double B = Y / (1 - Y);
                double ds1, ds2, k, P, P2, B1, y1, ds0, V1, V2;
                double X = 1 - Y / 4 - 3 * Math.Pow(Y, 2) / 64 - 5 * Math.Pow(Y, 3) / 256;
                double Y1 = 3 * Y / 8 + 3 * Math.Pow(Y, 2) / 32 + 45 * Math.Pow(Y, 3) / 1024;
                double Y2 = 15 * Math.Pow(Y, 2) / 256 + 45 * Math.Pow(Y, 3) / 1024;
                double Y3 = 35 * Math.Pow(Y, 3) / 3072;

                ds0 = a * (X * Bc - Y1 * Math.Sin(2 * Bc) + Y2 * Math.Sin(4 * Bc) - Y3 * Math.Sin(6 * Bc));//y=0时
                // Subtracting x here and negating y below undo the sign flips of UTM_South_Btox:
                // its x = −xyd turns back into ds0 + xyd.
                ds1 = ds0 - x;//X是北向坐标

                B1 = ds1 / (a * (1 - Y / 4 - 3 * Math.Pow(Y, 2) / 64 - 5 * Math.Pow(Y, 3) / 256));
                k = (1 - Math.Sqrt(1 - Y)) / (1 + Math.Sqrt(1 - Y));
                y1 = B1 + ((3 * k / 2) - 27 * Math.Pow(k, 3) / 32) * Math.Sin(2 * B1) + (21 * Math.Pow(k, 2) / 16 - 55 * Math.Pow(k, 4) / 32) * Math.Sin(4 * B1) + (151 * Math.Pow(k, 3) / 96) * Math.Sin(6 * B1) + 1097 * Math.Pow(k, 4) / 512 * Math.Sin(8 * B1);
                P = a * (1 - Y) / Math.Pow(1 - Y * Math.Pow(Math.Sin(y1), 2), 1.5);
                V2 = a / Math.Sqrt(1 - Y * Math.Pow(Math.Sin(y1), 2));
                V1 = Math.Pow(Math.Tan(y1), 2);
                P2 = B * Math.Pow(Math.Cos(y1), 2);
                // −y/N restores the east-positive offset before the same series as UTM_xtoB.
                ds2 = -y / V2;
                m_B = Math.Pow(ds2, 2) / 2 - (5 + 3 * V1 + 10 * P2 - 4 * Math.Pow(P2, 2) - 9 * B) * Math.Pow(ds2, 4) / 24 + (61 + 90 * V1 + 298 * P2 + 45 * Math.Pow(V1, 2) - 252 * B - 3 * Math.Pow(P2, 2)) * Math.Pow(ds2, 6) / 720;
                m_B = y1 - V2 * Math.Tan(y1) / P * m_B;

                m_L = ds2 - (1 + 2 * V1 + P2) * Math.Pow(ds2, 3) / 6 + (5 - 2 * P2 + 28 * V1 - 3 * Math.Pow(P2, 2) + 8 * B + 24 * Math.Pow(V1, 2)) * Math.Pow(ds2, 5) / 120;
                m_L /= Math.Cos(y1);
                m_L = L0 + m_L;
            }


            /// <summary>
            /// 兰伯特_单_反算
            /// </summary>
            /// <param name="a">长半轴</param>
            /// <param name="f">扁率倒数</param>
            /// <param name="B0">原点纬度</param>
            /// <param name="L0">中央子午线</param>
            /// <param name="k0">比例因子</param>
            /// <param name="x">位置坐标</param>
            /// <param name="y">位置坐标</param>
            /// <param name="m_B">位置纬度</param>
            /// <param name="m_L">位置坐标</param>
            public static void Lambert_CC1SP_xtoB(double a, double f, double B0, double L0, double k0, double x, double y, ref double m_B, ref double m_L)
            {
                double ni1;
                double q0;
                double e;
                double n;
                double F;
                double r0;
                double Z, T;
                double q;
                //设置椭球体e为偏心率并计算常数
                double yh = 1 - (Math.Pow((1 - 1 / f), 2));

                e = Math.Sqrt(yh);
                // Constants are rebuilt exactly as in Lambert_CC1SP_Btox, including r0 = 0 near
                // the pole, so a point round-trips with the same a, f, B0 and k0.
                ni1 = Math.Cos(B0) / Math.Sqrt(1 - yh * Math.Pow(Math.Sin(B0), 2));
                q0 = Math.Tan(Math.PI / 4 - B0 / 2) / Math.Pow((1 - e * Math.Sin(B0)) / (1 + e * Math.Sin(B0)), e / 2);
                n = Math.Sin(B0);
                F = ni1 / (n * Math.Pow(q0, n));
                r0 = 0;
                if (Math.Abs(B0 - Math.PI / 2) > sj_sjX)
                {
                    r0 = a * F * Math.Pow(q0, n) * k0;
                }

                // Math.Atan of y/(r0 − x) returns Z only within (−π/2, π/2), and dividing by n
                // undoes Z = n(L − L0). y = 0 together with x = r0 gives NaN.
                Z = Math.Atan(y / (r0 - x));
                m_L = Z / n + L0;
                // T is the distance from the cone apex, carrying the sign of n, and inverting r =
                // aF·q^n·k0 gives q. Example: x = 0 and y = 0 give Z = 0, m_L = L0, T = r0 and q =
                // q0 when n > 0.
                T = Math.Sqrt(Math.Pow(y, 2) + Math.Pow(r0 - x, 2));
                T = Math.Abs(T) * n / Math.Abs(n);
                q = Math.Pow(T / (a * F * k0), 1 / n);
                // m_B goes in by reference together with q, e, the tolerance 1E-08 and 20, so the
                // caller's value of m_B enters IterateLatitude.
                IterateLatitude(ref m_B, 1E-08, 20, q, e);
            }



            /// <summary>
            /// 兰伯特_双_反算
            /// </summary>
            /// <param name="a">长半径</param>
            /// <param name="f">扁率倒数</param>
            /// <param name="B0">原点纬度</param>
            /// <param name="L0">原点经度</param>
            /// <param name="B1">第一标准纬度</param>
            /// <param name="B2">第二标准纬度</param>
            /// <param name="x">横坐标值</param>
            /// <param name="y">纵坐标值</param>
            /// <param name="m_B">反算后的纬度</param>
            /// <param name="m_L">反算后的经度</param>
            public static void Lambert_CC2SP_xtoB(double a, double f, double B0, double L0, double B1, double B2, double x, double y, ref double m_B, ref double m_L)
            {

                double e;
                double ni1;
                double ni2;
                double q1;
                double q2;
                double q0;
                double n;
                double F;
                double r0;
                double Z, T;
                double q;
                double yh = 1 - (Math.Pow((1 - 1 / f), 2));
                e = Math.Sqrt(yh);
                // Same constants as Lambert_CC2SP_Btox, so B1 and B2 must again differ, and there
                // is no k0 here either.
                ni1 = Math.Cos(B1) / Math.Sqrt(1 - yh * Math.Pow(Math.Sin(B1), 2));
                ni2 = Math.Cos(B2) / Math.Sqrt(1 - yh * Math.Pow(Math.Sin(B2), 2));
                q1 = Math.Tan(Math.PI / 4 - B1 / 2) / Math.Pow((1 - e * Math.Sin(B1)) / (1 + e * Math.Sin(B1)), e / 2);
                q2 = Math.Tan(Math.PI / 4 - B2 / 2) / Math.Pow((1 - e * Math.Sin(B2)) / (1 + e * Math.Sin(B2)), e / 2);
                q0 = Math.Tan(Math.PI / 4 - B0 / 2) / Math.Pow((1 - e * Math.Sin(B0)) / (1 + e * Math.Sin(B0)), e / 2);
                n = Math.Log10(ni1 / ni2) / Math.Log10(q1 / q2);
                F = ni1 / (n * Math.Pow(q1, n));
                r0 = 0;
                if (Math.Abs(B0 - Math.PI / 2) > sj_sjX)
                {
                    r0 = a * F * Math.Pow(q0, n);
                }
                // Same inversion as the one-parallel method: Z/n goes back to longitude, the apex
                // distance T gives q, then IterateLatitude takes m_B by reference.
                Z = Math.Atan(y / (r0 - x));
                m_L = Z / n + L0;
                T = Math.Sqrt(Math.Pow(y, 2) + Math.Pow(r0 - x, 2));
                T = Math.Abs(T) * n / Math.Abs(n);
                q = Math.Pow(T / (a * F), 1 / n);
                IterateLatitude(ref m_B, 1E-08, 20, q, e);
            }


            /// <summary>
            /// 斜坐标_反算
            /// </summary>
            /// <param name="a">长半径</param>
            /// <param name="f">扁率倒数</param>
            /// <param name="B0">基准点B坐标</param>
            /// <param name="L0">基准点L坐标</param>
            /// <param name="k0">比例因子</param>
            /// <param name="m_x">横坐标</param>
            /// <param name="m_y">坐纵标</param>
            /// <param name="m_B">点B坐标</param>
            /// <param name="m_L">点L坐标</param>
            public static void Stereo_Oblique_xtoB(double a, double f, double B0, double L0, double k0, double m_x, double m_y, ref double m_B, ref double m_L)//斜坐标方程反解
            {
                double m_h;
                // Constants up to m_B0 repeat Stereo_Oblique_Btox term for term, so both
                // directions share the same sphere, c and m_R.
                double m_e2 = 1 - (Math.Pow((1 - 1 / f), 2));
                m_h = Math.Sqrt(m_e2);
                double m_R1, m_R2, m_R0, m_R;//计算origin处的地球半径
                m_R1 = (a * (1 - m_e2)) / Math.Pow((1 - m_e2 * (Math.Pow(Math.Sin(B0), 2))), 1.5);
                m_R2 = a / (Math.Sqrt(1 - m_e2 * (Math.Pow(Math.Sin(B0), 2))));
                m_R0 = Math.Sqrt(m_R1 * m_R2);//球半径
                m_R = Math.Sqrt(1 + (m_e2 * (Math.Pow(Math.Cos(B0), 4)) / (1 - m_e2)));

                double m_c1, m_c2, m_c3, m_c, m_c0;//参数c
                m_c1 = (1 + (Math.Sin(B0))) / (1 - (Math.Sin(B0)));
                m_c2 = (1 - m_h * (Math.Sin(B0))) / (1 + m_h * (Math.Sin(B0)));
                m_c3 = Math.Pow((m_c1 * (Math.Pow(m_c2, m_h))), m_R);
                m_c0 = (m_c3 - 1) / (m_c3 + 1);
                m_c = (m_R + (Math.Sin(B0))) * (1 - m_c0) / ((m_R - (Math.Sin(B0))) * (1 + m_c0));
                double m_k0, m_k;//参数k
                m_k0 = m_c * m_c3;
                m_k = (m_k0 - 1) / (m_k0 + 1);
                double m_B0 = Math.Asin(m_k);
                double m_L0 = L0;

                double m_K, X1, X2;
                // m_K is 2R·k0·tan(π/4 − m_B0/2), and X1 adds 4R·k0·tan m_B0. X2 and X3 are angles
                // to the point formed from these, and they give the spherical longitude L1 and
                // latitude C0.
                m_K = 2 * m_R0 * k0 * (Math.Tan((Math.PI / 4) - (m_B0 / 2)));
                X1 = 4 * m_R0 * k0 * Math.Tan(m_B0) + m_K;
                X2 = Math.Atan(m_y / (X1 + m_x));

                double X3;
                // Example: m_x = 0 and m_y = 0 give X2 = 0 and X3 = 0, so L1 = L0 and C0 = m_B0,
                // and m_L below becomes L0.
                X3 = Math.Atan(m_y / (m_K - m_x)) - X2;
                double C0, L1;
                L1 = X3 + 2 * X2 + m_L0;
                C0 = m_B0 + 2 * Math.Atan((m_x - m_y * Math.Tan(X3 / 2)) / (2 * m_R0 * k0));

                double p;
                // Undoes the forward scaling U = (L − L0)·m_R + L0.
                m_L = (L1 - m_L0) / m_R + m_L0;
                // This computes the isometric latitude p, using a log ratio in the base e.
                // The same base is used by the Math.Pow call on line 629 and by m_W1, so all three
                // must change together.
                p = 0.5 * Math.Log10((1 + Math.Sin(C0)) / (m_c * (1 - Math.Sin(C0)))) / Math.Log10(e);
                // Dividing by m_R and removing c inside the log take the spherical value back to
                // the ellipsoid. The start latitude 2·atan(e^p) − π/2 also uses the member e as
                // its base.
                p /= m_R;

                m_B = 2 * Math.Atan(Math.Pow(e, p)) - (Math.PI / 2);
                // This is a Newton-type refinement: m_W1 is the isometric latitude of the current
                // m_B, and its difference from p, scaled by cos B·(1 − e² sin²B)/(1 − e²), is
                // removed. The body runs at least once and stops after 10 passes or when a step is
                // at most 1e-8.
                int num = 0;
                double m_W1;
                double m_W0;
                do
                {
                    m_W1 = Math.Log10(Math.Tan(m_B / 2 + Math.PI / 4) * Math.Pow((1 - m_h * Math.Sin(m_B)) / (1 + m_h * Math.Sin(m_B)), m_h / 2)) / Math.Log10(e);
                    m_W0 = (m_W1 - p) * (Math.Cos(m_B)) * (1 - m_e2 * Math.Pow((Math.Sin(m_B)), 2)) / (1 - m_e2);
                    m_B -= m_W0;
                    num++;
                } while ((Math.Abs(m_W0) > 1e-8) && (num < 10));
            }










            /// <summary>
            /// 求符号
            /// </summary>
            private static int GetSign(double a)
            {
                //这是两个判断语句
                int f = 0;
                // Returns 1 for positive and −1 for negative input. It returns 0 otherwise, which
                // covers 0, −0 and NaN because both comparisons are false.
                int fa;
                if (a > 0)
                {
                    f = 1;
                }
                else if (a < 0)
                {
                    f = -1;
                }
                fa = f;
                return fa;
            }
            /// <summary>
            /// 求算术平方根
            /// </summary>
            private static double SquareRoot(double a)
            {
                // Passes a to Math.Sqrt unchanged, so a negative argument yields NaN.
                double n = Math.Sqrt(a);
                return n;
            }
            /// <summary>
            /// 求幂
            /// </summary>
            private static double Power(double a, double b)
            {
                // Math.Pow with a negative base and a non-integer exponent gives NaN.
                double n = Math.Pow(a, b);
                return n;
            }
            /// <summary>
            /// 求出具体的正弦值
            /// </summary>
            private static double Sine(double a)
            {
                double n = Math.Sin(a);
                return n;
            }
            /// <summary>
            /// 求任意角的余弦值
            /// </summary>
            private static double Cosine(double a)
            {
                double n = Math.Cos(a);
                return n;
            }
            /// <summary>
            /// 求任意角的正切值
            /// </summary>
            private static double Tangent(double a)
            {
                double n = Math.Tan(a);
                return n;
            }
            /// <summary>
            /// 给出反正弦函数值
            /// </summary>
            private static double ArcSine(double a)
            {
                // ArcSine and InverseSine both call Math.Asin; inputs outside [−1, 1] give NaN.
                double n = Math.Asin(a);
                return n;
            }
            /// <summary>
            /// 反正切
            /// </summary>
            private static double ArcTangent(double a)
            {
                // ArcTangent and InverseTangent both call Math.Atan and return values in (−π/2,
                // π/2).
                double n = Math.Atan(a);
                return n;
            }
            /// <summary>
            /// 求绝对值
            /// </summary>
            private static double Absolute(double a)
            {
                double n = Math.Abs(a);
                return n;
            }
            private static double LogTen(double a)
            {
                // Base-10 logarithm: 0 gives negative infinity and negative input gives NaN.
                double n = Math.Log10(a);
                return n;
            }
            /// <summary>
            /// n是反正弦函数
            /// </summary>
            private static double InverseSine(double a)
            {
                double n = Math.Asin(a);
                return n;
            }
            /// <summary>
            /// 取数的 e 次自然对数
            /// </summary>
            private static double NaturalLog(double a)
            {
                // Natural logarithm, unlike LogTen; 0 gives negative infinity.
                double n = Math.Log(a);
                return n;
            }
            private static double InverseTangent(double a)
            {
                double n = Math.Atan(a);
                return n;
            }
        }
    }
}
