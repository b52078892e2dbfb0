/*
 * Converts geodetic latitude B and longitude L, both in radians, to plane x/y and back for several
 * oblique projection variants, and drives a full datum conversion in BLHtoxyh. Each
 * forward/inverse pair shares one setup: the eccentricity from inverse flattening f, then K1, N0,
 * A1, B3, C1, T1, R1, a skew angle and a shifted longitude L1, all derived from B0, L0 and B1. The
 * forward methods rotate their result by B2, and the inverse methods rotate back by B2 before
 * solving. BLHtoxyh first checks the device list and expiry date of an encrypted datum, then
 * projects, converts between ellipsoids by ConvertModel, and applies plane and height corrections.
 * It reads and writes shared static members such as IsEncrypted, IsMsgBoxShowed, processingmode
 * and e2formula, and it sets the file paths of grid objects held in datumPar.
 */
using System;

namespace QUADATIA.CoordLib
{

    public partial class Coord
    {
        //Mecator坐标正算
        public static void Mecator_Oblique_Btox(double a, double f, double B0, double L0, double Kc, double B1, double B2, double B, double L, ref double x, ref double y)
        {
            double e1;
            // e2 is 1-(1-1/f)^2 = 2/f-1/f^2, the squared eccentricity from inverse flattening;
            // f=300 gives e2 ≈ 0.0066556, and e1 is its square root, ≈ 0.08158.
            double e2 = 1 - Math.Pow(1 - (1 / f), 2);
            e1 = Math.Sqrt(e2);
            double K1, N0, A1, B3, C1, T1, R1, G0, L1, R2, A2, Q, S, T, V, U, Am1, Am2;

            // Uses exact floating-point equality, so only this literal pair of a and f swaps in
            // the fixed e1/e2 values; every other ellipsoid keeps the computed ones.
            if ((a == 6377298.556) && (f == 300.8017))
            {
                e1 = 0.081472981;
                e2 = 0.006637847;
            }

            // K1 is never below 1 because the added term is non-negative; at B0=0 it reduces to
            // 1/sqrt(1-e2), ≈ 1.00334 for e2=0.0066556.
            K1 = Math.Sqrt(1 + e2 * Math.Pow(Math.Cos(B0), 4) / (1 - e2));

            // N0 carries both K1 and Kc; every plane distance below (Am1, Am2, R2) is proportional
            // to N0.
            N0 = a * K1 * Kc * Math.Sqrt(1 - e2) / (1 - e2 * Math.Pow(Math.Sin(B0), 2));

            // A1 is the eccentricity-corrected tan(π/4-B0/2); the same expression evaluated at B
            // gives A2, and Q compares the two through T1.
            A1 = Math.Tan(Math.PI / 4 - B0 / 2) / Math.Pow((1 - e1 * Math.Sin(B0)) / (1 + e1 * Math.Sin(B0)), e1 / 2);

            // At B0=0, B3 = K1*sqrt(1-e2) = 1 exactly, so the else branch gives C1 = 1 + 0*Sign(0)
            // = 1.
            B3 = K1 * Math.Sqrt(1 - e2) / (Math.Cos(B0) * Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(B0), 2)));

            // The branch keeps Sqrt off a negative argument; for B3≥1 the sign of B0 chooses
            // B3+sqrt or B3-sqrt, so southern centres get the smaller root.
            if (B3 < 1)
                C1 = B3;
            else
                C1 = B3 + Math.Sqrt(B3 * B3 - 1) * Math.Sign(B0);

            // T1 must be computed while A1 still holds the B0 value.
            T1 = C1 * Math.Pow(A1, K1);

            // R1 is (C1-1/C1)/2, so C1=1 (e.g. B0=0) gives R1=0, and then L1 equals L0.
            R1 = (C1 - 1 / C1) / 2;

            // If |sin B1| exceeds B3, Asin returns NaN and the NaN carries through to x and y.
            G0 = Math.Asin(Math.Sin(B1) / B3);

            L1 = L0 - Math.Asin(R1 * Math.Tan(G0)) / K1;

            // R2 is zero when B3<1, and also when B0=0 because Math.Sign(0) is 0.
            if (B3 < 1)
                R2 = 0;
            else
                R2 = N0 / K1 * Math.Atan(Math.Sqrt(B3 * B3 - 1) / Math.Cos(B1)) * Math.Sign(B0);

            A2 = Math.Tan(Math.PI / 4 - B / 2) / Math.Pow((1 - e1 * Math.Sin(B)) / (1 + e1 * Math.Sin(B)), e1 / 2);
            // S and T are (Q∓1/Q)/2, the hyperbolic sine and cosine of ln Q, so T≥1 for positive Q
            // and the division in U cannot hit zero.
            Q = T1 / Math.Pow(A2, K1);
            S = (Q - 1 / Q) / 2;
            T = (Q + 1 / Q) / 2;
            V = Math.Sin(K1 * (L - L1));
            // For ordinary points U stays inside (-1,1); at U=±1 the log below becomes infinite.
            U = (-1 * V * Math.Cos(G0) + S * Math.Sin(G0)) / T;

            // U is folded into a natural log whose result is divided by Math.Log(e); the
            // inverse raises e to a power at the matching step, so the two members have to
            // be changed together.
            Am1 = N0 * Math.Log((1 - U) / (1 + U)) / (2 * K1) / Math.Log(e);

            // Math.Atan limits the angle to (-π/2, π/2) before it is scaled by N0/K1 and shifted
            // by the signed magnitude of R2.
            Am2 = N0 * Math.Atan((S * Math.Cos(G0) + V * Math.Sin(G0)) / Math.Cos(K1 * (L - L1))) / K1 - Math.Abs(R2) * Math.Sign(B0);

            // Rotates the (Am1, Am2) pair by B2; with B2=0, y=Am1 and x=Am2.
            y = Am1 * Math.Cos(B2) + Am2 * Math.Sin(B2);
            x = Am2 * Math.Cos(B2) - Am1 * Math.Sin(B2);
            // Every term above is proportional to N0, which contains Kc, so these divisions cancel
            // Kc and the returned x/y do not depend on it.
            x = x / Kc;
            y = y / Kc;
        }



        //Mecator坐标反算
        public static void Mecator_Oblique_xtoB(double a, double f, double B0, double L0, double Kc, double B1, double B2, double x, double y, ref double B, ref double L)
        {
            // The setup through R2 must stay identical to Mecator_Oblique_Btox so that this method
            // reverses it; D here plays the role of G0 there.
            double e2 = 1 - Math.Pow((1 - 1 / f), 2);
            double e1;
            e1 = Math.Sqrt(e2);
            double K1, N0, A1, B3, C1, T1, R1, R2, L1, D, N1, N2, N3, N4, S, T, V, Up;
            double D1, D2_1, D2_2, D2_3, B__;

            if ((a == 6377298.556) && (f == 300.8017))
            {
                e1 = 0.081472981;
                e2 = 0.006637847;
            }

            K1 = Math.Sqrt(1 + e2 * Math.Pow(Math.Cos(B0), 4) / (1 - e2));

            N0 = a * K1 * Kc * Math.Sqrt(1 - e2) / (1 - e2 * Math.Pow(Math.Sin(B0), 2));

            A1 = Math.Tan(Math.PI / 4 - B0 / 2) / Math.Pow((1 - e1 * Math.Sin(B0)) / (1 + e1 * Math.Sin(B0)), e1 / 2);

            B3 = K1 * Math.Sqrt(1 - e2) / (Math.Cos(B0) * Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(B0), 2)));

            if (B3 < 1)
                C1 = B3;
            else
                C1 = B3 + Math.Sqrt(B3 * B3 - 1) * Math.Sign(B0);

            T1 = C1 * Math.Pow(A1, K1);

            R1 = (C1 - 1 / C1) / 2;

            D = Math.Asin(Math.Sin(B1) / B3);

            L1 = L0 - Math.Asin(R1 * Math.Tan(D)) / K1;

            if (B3 < 1)
                R2 = 0;
            else
                R2 = N0 / K1 * Math.Atan(Math.Sqrt(B3 * B3 - 1) / Math.Cos(B1)) * Math.Sign(B0);

            // Restoring the Kc factor makes N1 and N2 below comparable with N0; because both are
            // later divided by N0, Kc cancels again.
            x *= Kc;
            y *= Kc;

            // N1/N2 apply the rotation by -B2, and N2 adds back the R2 offset that the forward
            // method subtracted.
            N1 = y * Math.Cos(B2) - x * Math.Sin(B2);
            N2 = x * Math.Cos(B2) + y * Math.Sin(B2) + Math.Abs(R2) * Math.Sign(B0);
            // Undoes the forward Am1 step: the base and the -K1*N1/N0 exponent pair with the
            // Math.Log(e) divisor used in Mecator_Oblique_Btox.
            N3 = Math.Pow(e, -1 * K1 * N1 / N0);
            S = (N3 - 1 / N3) / 2;
            T = (N3 + 1 / N3) / 2;
            V = Math.Sin(K1 * N2 / N0);
            // N4 must lie inside (-1,1) for the square root in Up to be real; otherwise B becomes
            // NaN.
            N4 = (V * Math.Cos(D) + S * Math.Sin(D)) / T;
            Up = Math.Pow(T1 / Math.Sqrt((1 + N4) / (1 - N4)), 1 / K1);
            // Gives the uncorrected latitude, for example Up=1 yields 0.
            B__ = Math.PI / 2 - 2 * Math.Atan(Up);
            // D1..D2_3 are series in e2 up to e2^4 that convert B__ to latitude through sin 2B,
            // 4B, 6B and 8B terms; with e2=0 they all vanish and B = B__.
            D1 = 0.5 * e2 + 0.20833333333333334 * Math.Pow(e2, 2) + 0.08333333333333333 * Math.Pow(e2, 3) + 0.03611111111111111 * Math.Pow(e2, 4);
            D2_1 = 0.14583333333333334 * Math.Pow(e2, 2) + 0.12083333333333333 * Math.Pow(e2, 3) + 0.07039930555555556 * Math.Pow(e2, 4);
            D2_2 = 0.058333333333333334 * Math.Pow(e2, 3) + 0.07232142857142858 * Math.Pow(e2, 4);
            D2_3 = 0.026531498015873015 * Math.Pow(e2, 4);
            B = B__ + Math.Sin(2 * B__) * (D1) + Math.Sin(4 * B__) * (D2_1) + Math.Sin(6 * B__) * (D2_2) + Math.Sin(8 * B__) * (D2_3);
            // Rebuilds longitude from L1 using the same S, V and D, divided by K1 to undo the
            // forward K1*(L-L1) scaling.
            L = L1 - Math.Atan((S * Math.Cos(D) - V * Math.Sin(D)) / Math.Cos(K1 * N2 / N0)) / K1;
        }


        public static void Mecator_HotineOblique_Btox(double a, double f, double B0, double L0, double Kc,
                double B1, double B2, double B, double L, ref double x, ref double y)
        {
            double e1;
            double e2 = 1 - Math.Pow(1 - (1 / f), 2);
            e1 = Math.Sqrt(e2);
            double N0, K1, A1, B3, C1, T1, R1, D, F, L1, S;
            double b2, b3, b4, b5, b6, b7, U2;
            double U, A6, A7, U1, V, V1;

            // e2formula is a shared static; when it is 1 and the ellipsoid is not the literal
            // pair, e2 is recomputed from b = a(f-1)/f, which equals 1-(1-1/f)^2 algebraically,
            // and e1 keeps its earlier value.
            if (e2formula == 1)
            {
                if ((a == 6377298.556) && (f == 300.8017))
                {
                    e1 = 0.081472981;
                    e2 = 0.006637847;
                }
                else
                {
                    double b = a * ((f - 1) / f);
                    e2 = (a * a - b * b) / (a * a);//第一偏心率e^2
                }
            }
            // When B1 is within 1e-6 rad of π/2, a separate formulation runs; it uses neither Kc
            // nor B2.
            if (Math.Abs(B1 - Math.PI / 2) < 0.000001)
            {
                e1 = Math.Sqrt(e2);
                N0 = a * Math.Sqrt(1 - e2) / (1 - e2 * Math.Pow(Math.Sin(B0), 2));
                K1 = Math.Sqrt(1 + e2 * Math.Pow(Math.Cos(B0), 4) / (1 - e2));
                // In this branch B3 is an angle, asin(sin B0 / K1), not the ratio used in the
                // other branch.
                B3 = Math.Asin(Math.Sin(B0) / K1);
                // U2 is chosen so that at B=B0, U equals ln tan(π/4+B3/2); V below then evaluates
                // to B3.
                U2 = Math.Log(Math.Tan(Math.PI / 4 + B3 / 2)) - K1 * Math.Log(Math.Tan(Math.PI / 4 + B0 / 2)) +
                        K1 * e1 / 2 * Math.Log((1 + e1 * Math.Sin(B0)) / (1 - e1 * Math.Sin(B0)));
                U = K1 * Math.Log(Math.Tan(Math.PI / 4 + B / 2)) - K1 * e1 / 2 * Math.Log((1 + e1 * Math.Sin(B)) / (1 - e1 * Math.Sin(B))) + U2;
                // Converts the isometric value U back to an angle: U=0 gives V=0.
                V = 2 * (Math.Atan(Math.Pow(Math.E, U)) - Math.PI / 4);
                V1 = K1 * (L - L0);
                // A7 and A6 are the point's coordinates after rotating through B3 about the
                // longitude difference V1; A7 becomes y via N0*A7.
                A7 = Math.Atan(Math.Sin(V1) / (Math.Sin(B3) * Math.Tan(V) + Math.Cos(B3) * Math.Cos(V1)));
                A6 = Math.Asin(Math.Cos(B3) * Math.Sin(V) - Math.Sin(B3) * Math.Cos(V) * Math.Cos(V1));
                U1 = N0 * A7;
                // Stretches A6 isometrically: A6=0 gives F=0, and F grows without bound as A6
                // approaches ±π/2.
                F = N0 / 2 * Math.Log((1 + Math.Sin(A6)) / (1 - Math.Sin(A6)));

                y = U1;
                x = F;
            }
            else
            {
                // Repeats the Mecator_Oblique_Btox formulas but has no R2 offset, no Math.Log(e)
                // divisor and no final division by Kc, so x/y keep the Kc scale carried by N0.
                K1 = Math.Sqrt(1 + e2 * Math.Pow(Math.Cos(B0), 4) / (1 - e2));

                N0 = a * K1 * Kc * Math.Sqrt(1 - e2) / (1 - e2 * Math.Pow(Math.Sin(B0), 2));

                A1 = Math.Tan(Math.PI / 4 - B0 / 2) / Math.Pow((1 - e1 * Math.Sin(B0)) / (1 + e1 * Math.Sin(B0)), e1 / 2);

                B3 = K1 * Math.Sqrt(1 - e2) / (Math.Cos(B0) * Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(B0), 2)));

                if (B3 < 1)
                    C1 = B3;
                else
                    C1 = B3 + Math.Sqrt(B3 * B3 - 1) * Math.Sign(B0);

                T1 = C1 * Math.Pow(A1, K1);

                R1 = (C1 - 1 / C1) / 2;

                D = Math.Asin(Math.Sin(B1) / B3);

                L1 = L0 - Math.Asin(R1 * Math.Tan(D)) / K1;

                // Overwrites A1 with its value at B; T1 above has already consumed the B0 value,
                // so this order must be kept.
                A1 = Math.Tan(Math.PI / 4 - B / 2) / Math.Pow((1 - e1 * Math.Sin(B)) / (1 + e1 * Math.Sin(B)), e1 / 2);

                S = T1 / Math.Pow(A1, K1);
                b2 = (S - 1 / S) / 2;
                b3 = (S + 1 / S) / 2;
                b4 = Math.Sin(K1 * (L - L1));
                b5 = (-1 * b4 * Math.Cos(D) + b2 * Math.Sin(D)) / b3;
                b6 = N0 * Math.Log((1 - b5) / (1 + b5)) / (2 * K1);
                b7 = N0 / K1 * Math.Atan((b2 * Math.Cos(D) + b4 * Math.Sin(D)) / Math.Cos(K1 * (L - L1)));

                y = b6 * Math.Cos(B2) + b7 * Math.Sin(B2);
                x = b7 * Math.Cos(B2) - b6 * Math.Sin(B2);
            }
        }

        public static void Mecator_HotineOblique_xtoB(double a, double f, double B0, double L0, double Kc,
                double B1, double B2, double x, double y, ref double B, ref double L)
        {
            double e1;
            double e2 = 1 - Math.Pow(1 - (1 / f), 2);
            e1 = Math.Sqrt(e2);
            double N0, N1, K1, A1, B3, C1, T1, R1, L1, D, N;
            double E, S, b2, b3, b4, b5, U2;
            double A, tU, U, V, V1, U1;
            double A6, A7, F_;

            // Only the literal-pair override applies here; there is no b-based recomputation of e2
            // as in the forward method.
            if (e2formula == 1)
            {
                if ((a == 6377298.556) && (f == 300.8017))
                {
                    e1 = 0.081472981;
                    e2 = 0.006637847;
                }
            }
            // Reverses the forward polar branch: y gives the angle A = U1/N0, and x gives V
            // through exp(V1/N0).
            if (Math.Abs(B1 - Math.PI / 2) < 0.000001)
            {
                N0 = a * Math.Sqrt(1 - e2) / (1 - e2 * Math.Pow(Math.Sin(B0), 2));
                K1 = Math.Sqrt(1 + e2 * Math.Pow(Math.Cos(B0), 4) / (1 - e2));
                B3 = Math.Asin(Math.Sin(B0) / K1);
                U2 = Math.Log(Math.Tan(Math.PI / 4 + B3 / 2)) - K1 * Math.Log(Math.Tan(Math.PI / 4 + B0 / 2)) +
                        K1 * e1 / 2 * Math.Log((1 + e1 * Math.Sin(B0)) / (1 - e1 * Math.Sin(B0)));
                U1 = y;
                V1 = x;
                A = U1 / N0;
                V = 2 * (Math.Atan(Math.Exp(V1 / N0)) - Math.PI / 4);
                // A6 and A7 rotate back through B3; A6 is the latitude on the sphere used to seed
                // B.
                A6 = Math.Asin(Math.Cos(B3) * Math.Sin(V) + Math.Sin(B3) * Math.Cos(V) * Math.Cos(A));
                A7 = Math.Atan(Math.Sin(A) / (Math.Cos(B3) * Math.Cos(A) - Math.Sin(B3) * Math.Tan(V)));
                // L comes straight from A7 with no iteration.
                L = L0 + A7 / K1;
                B = A6;
                // Fixed-point iteration: each pass plugs the previous B into e1*ln tan(π/4+asin(e1
                // sin B)/2) and recomputes B; the loop only exits when two successive values
                // differ by at most 1e-14 rad.
                do
                {
                    tU = B;
                    U = (Math.Log(Math.Tan(Math.PI / 4 + A6 / 2)) - U2) / K1 + e1 * Math.Log(Math.Tan(Math.PI / 4 + Math.Asin(e1 * Math.Sin(tU)) / 2));
                    B = 2 * Math.Atan(Math.Exp(U)) - Math.PI / 2;
                }
                while (Math.Abs(B - tU) > 0.00000000000001); //迭代求B
            }
            else
            {
                // Mirrors the else branch of Mecator_Oblique_xtoB without the R2 term and without
                // rescaling x/y by Kc, matching the omissions in Mecator_HotineOblique_Btox.
                K1 = Math.Sqrt(1 + e2 * Math.Pow(Math.Cos(B0), 4) / (1 - e2));

                N0 = a * K1 * Kc * Math.Sqrt(1 - e2) / (1 - e2 * Math.Pow(Math.Sin(B0), 2));

                A1 = Math.Tan(Math.PI / 4 - B0 / 2) / Math.Pow((1 - e1 * Math.Sin(B0)) / (1 + e1 * Math.Sin(B0)), e1 / 2);

                B3 = K1 * Math.Sqrt(1 - e2) / (Math.Cos(B0) * Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(B0), 2)));

                if (B3 < 1)
                    C1 = B3;
                else
                    C1 = B3 + Math.Sqrt(B3 * B3 - 1) * Math.Sign(B0);

                T1 = C1 * Math.Pow(A1, K1);

                R1 = (C1 - 1 / C1) / 2;

                D = Math.Asin(Math.Sin(B1) / B3);

                L1 = L0 - Math.Asin(R1 * Math.Tan(D)) / K1;

                E = y * Math.Cos(B2) - x * Math.Sin(B2);
                F_ = x * Math.Cos(B2) + y * Math.Sin(B2);

                // Uses the same e member as Mecator_Oblique_xtoB, so the two inverses stay
                // consistent with their forward log steps.
                N1 = Math.Pow(e, -1 * K1 * E / N0);
                N = (N1 - 1 / N1) / 2;
                S = (N1 + 1 / N1) / 2;
                b2 = Math.Sin(K1 * F_ / N0);
                b3 = (b2 * Math.Cos(D) + N * Math.Sin(D)) / S;
                b4 = Math.Pow(T1 / Math.Sqrt((1 + b3) / (1 - b3)), 1 / K1);
                b5 = Math.PI / 2 - 2 * Math.Atan(b4);

                double D1 = 0.5 * e2 + 0.20833333333333334 * Math.Pow(e2, 2) + 0.08333333333333333 * Math.Pow(e2, 3) + 0.03611111111111111 * Math.Pow(e2, 4);
                double D2_1 = 0.14583333333333334 * Math.Pow(e2, 2) + 0.12083333333333333 * Math.Pow(e2, 3) + 0.07039930555555556 * Math.Pow(e2, 4);
                double D2_2 = 0.058333333333333334 * Math.Pow(e2, 3) + 0.07232142857142858 * Math.Pow(e2, 4);
                double D2_3 = 0.026531498015873015 * Math.Pow(e2, 4);
                B = b5 + Math.Sin(2 * b5) * (D1) + Math.Sin(4 * b5) * (D2_1) + Math.Sin(6 * b5) * (D2_2) + Math.Sin(8 * b5) * (D2_3);

                L = L1 - Math.Atan((N * Math.Cos(D) - b2 * Math.Sin(D)) / Math.Cos(K1 * F_ / N0)) / K1;
            }
        }



        //Web_Mecator Inverse
        public static void Web_Mecator_xtoB(double B0, double L0, double FN, double FE, double R,
                double x, double y, ref double B, ref double L)
        {
            // x is paired with the false northing FN and y with the false easting FE; x=FN gives
            // u=0 and B=0, and y=FE gives L=L0.
            double u = (FN - x) / R;
            B = Math.PI / 2 - 2 * Math.Atan(Math.Exp(u));
            L = (y - FE) / R + L0;
        }

        /// <summary>
        /// 椭球坐标转换至平面直角坐标
        /// </summary>
        /// <param name="datumPar">基准参数</param>
        /// <param name="tempPar">椭球参数</param>
        /// <param name="B">大地纬度（弧度）</param>
        /// <param name="L">大地经度（弧度）</param>
        /// <param name="H">大地高程</param>
        /// <param name="x">输出X（未处理比例尺）</param>
        /// <param name="y">输出Y（未处理比例尺）</param>
        /// <param name="h">输出高程值</param>
        public static void BLHtoxyh(QUADATIADatumPar datumPar, QUADATIATempPar tempPar, double B, double L, double H, ref double x, ref double y, ref double h)
        {
            #region 变量定义
            // pass is set when the grid-corrected branch has already produced x/y; the whole
            // ellipsoid conversion block is then skipped.
            bool pass = false;
            IsEncrypted = datumPar.IsEncrypted;
            #endregion
            if (IsEncrypted == 1)
            {
                // Each comma-separated entry must equal ReceiverID exactly with no trimming, so
                // "A, B" does not match "B"; on no match, x/y/h get -9999 and the method returns.
                if (datumPar.IsLimitDevice)
                {
                    string[] deviceSN = datumPar.LimitedDeviceID.Split(',');
                    bool hasIdentity = false;
                    for (int j = 0; j < deviceSN.Length; j++)
                    {
                        if (deviceSN[j] == ReceiverID)
                        {
                            hasIdentity = true;
                            break;
                        }
                    }
                    if (!hasIdentity)
                    {
                        x = -9999;
                        y = -9999;
                        h = -9999;
                        return;
                    }
                }

                //基准过期时间
                DateTime expirdate = new DateTime(datumPar.expirDateYear, datumPar.expirDateMonth, datumPar.expirDateDay);
                // The comparison is strict, so the expiry day itself still counts as valid; the
                // message box appears only while IsMsgBoxShowed is false, and the -9999 outputs
                // are returned on every expired call.
                DateTime todaydate = new DateTime(Now_Year, Now_Month, Now_Day);
                if (expirdate < todaydate)
                {
                    if (IsMsgBoxShowed == false)
                    {
                        System.Windows.Forms.MessageBox.Show("参数文件已过期!");
                        IsMsgBoxShowed = true;
                    }
                    x = -9999;
                    y = -9999;
                    h = -9999;
                    return;
                }

            }

            // HSource, BSource and LSource keep the inputs because later ref calls overwrite B, L
            // and H; the final height grid uses these saved values.
            double tmp = 0.0, tmpPlaneAlt = 0.0, tmpPlaneAlti = 0.0;
            double HSource = H;
            h = H;
            double xPlaneAlt = 0.0, yPlaneAlt = 0.0;
            double BSource = B, LSource = L;
            double antiHeight;
            #region 网格区域内固定改正
            double xFix = 0.0, yFix = 0.0;
            double BGridFixHeight = -9999.0, LGridFixHeight = -9999.0;
            // Runs only when both grid flags are non-zero and both file names are non-empty.
            if ((datumPar.IsEnableBGrid != 0) && (datumPar.IsEnableLGrid != 0) && (datumPar.BGridFile != "") && (datumPar.LGridFile != ""))
            {
                string currentPath1 = GetAppPath();

                datumPar.pBFixGrid.Model = Grid.FileModel.GrdGrid;
                // Looks under GeoPath first, then data; if neither holds the file, FilePath keeps
                // whatever value it had before.
                if (System.IO.File.Exists(currentPath1 + "\\GeoPath\\" + datumPar.BGridFile))
                {
                    datumPar.pBFixGrid.FilePath = currentPath1 + "\\GeoPath\\" + datumPar.BGridFile;
                }
                else if (System.IO.File.Exists(currentPath1 + "\\data\\" + datumPar.BGridFile))
                {
                    datumPar.pBFixGrid.FilePath = currentPath1 + "\\data\\" + datumPar.BGridFile;
                }
                BGridFixHeight = Grid.GridFixHeight(datumPar.pBFixGrid, B, L);
                // Converts the grid value to radians: 36,000,000 units (10000*3600) equal one
                // degree, which becomes π/180.
                BGridFixHeight = BGridFixHeight / 10000.0 / 3600.0 / 180.0 * Math.PI;
                // xFix and yFix are the corrected latitude and longitude, which are then projected
                // on the local ellipsoid.
                xFix = B - BGridFixHeight;

                datumPar.pLFixGrid.Model = Grid.FileModel.GrdGrid;
                if (System.IO.File.Exists(currentPath1 + "\\GeoPath\\" + datumPar.LGridFile))
                {
                    datumPar.pLFixGrid.FilePath = currentPath1 + "\\GeoPath\\" + datumPar.LGridFile;
                }
                else if (System.IO.File.Exists(currentPath1 + "\\data\\" + datumPar.LGridFile))
                {
                    datumPar.pLFixGrid.FilePath = currentPath1 + "\\data\\" + datumPar.LGridFile;
                }
                LGridFixHeight = Grid.GridFixHeight(datumPar.pLFixGrid, B, L);
                LGridFixHeight = LGridFixHeight / 10000.0 / 3600.0 / 180.0 * Math.PI;
                yFix = L - LGridFixHeight;
                Btox((ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.LocalEllips].A,
                    tempPar.pEllipser[datumPar.LocalEllips].F, datumPar.PPs, xFix, yFix, ref H, ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);
                pass = true;
            }
            #endregion
            // This projection runs on every call; its xPlaneAlt/yPlaneAlt feed HFixCalus when
            // processingmode is 0, and h is passed by ref.
            Btox((ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.SouceEllips].A,
                tempPar.pEllipser[datumPar.SouceEllips].F, datumPar.PPs, B, L, ref h, ref xPlaneAlt, ref yPlaneAlt, datumPar.PPs.North, datumPar.PPs.Eath);

            if (!pass)
            {
                // ConvertModel 3 instead projects first and then applies XtoX to the plane x, y,
                // h.
                if (datumPar.ConvertModel != 3)//在Local椭球域中作转换计算
                {
                    // tx/ty hold the unconverted source-ellipsoid projection, used by PaneModel 1
                    // (in some cases) and by PaneModel 4.
                    antiHeight = H;
                    double ty = 0, tx = 0;
                    Btox((ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.SouceEllips].A,
                        tempPar.pEllipser[datumPar.SouceEllips].F, datumPar.PPs, B, L, ref antiHeight, ref tx, ref ty, datumPar.PPs.North, datumPar.PPs.Eath);

                    // Models 1 and 2 go from geodetic to Cartesian on the source ellipsoid,
                    // convert, return to geodetic on the local ellipsoid, then project; UserType 3
                    // and above forces h to 0.
                    if ((datumPar.ConvertModel == 1) || (datumPar.ConvertModel == 2))
                    {
                        BtoX(tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F, B, L, H, ref tmp, ref tmpPlaneAlt, ref tmpPlaneAlti);
                        XtoX((ConvertEnum)datumPar.ConvertModel, datumPar.SPs, ref tmp, ref tmpPlaneAlt, ref tmpPlaneAlti);
                        XtoB(tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F, tmp, tmpPlaneAlt, tmpPlaneAlti, ref B, ref L, ref H);
                        h = H;
                        Btox((ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.LocalEllips].A,
                            tempPar.pEllipser[datumPar.LocalEllips].F, datumPar.PPs, B, L, ref H, ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);
                        if (datumPar.UserType >= 3)
                        {
                            h = 0;
                        }
                    }
                    else if (datumPar.ConvertModel == 4)//多项式计算
                    {
                        // Replaces B, L and H in place with the polynomial-regression result
                        // before the local projection.
                        Malaysian.CalPolyRegForward(ref B, ref L, ref H, datumPar.PolyRegression);
                        h = H;
                        Btox((ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.LocalEllips].A,
                             tempPar.pEllipser[datumPar.LocalEllips].F, datumPar.PPs, B, L, ref H, ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);
                        if (datumPar.UserType >= 3)
                        {
                            h = 0;
                        }
                    }
                    else if (processingmode == 1)
                    {
                        // Builds an all-zero Bursa parameter set, encrypting it when the datum is
                        // encrypted, then runs the same source-to-local Cartesian round trip as
                        // models 1 and 2.
                        QUADATIASevenPar BursaPar = new QUADATIASevenPar();
                        BursaPar.DX = 0;
                        BursaPar.DY = 0;
                        BursaPar.DZ = 0;
                        BursaPar.WX = 0;
                        BursaPar.WZ = 0;
                        BursaPar.WY = 0;
                        BursaPar.K = 0;

                        if (datumPar.IsEncrypted == 1)
                        {
                            BursaPar.Encrypt(datumPar.EncryptionPWD);
                        }
                        BtoX(tempPar.pEllipser[datumPar.SouceEllips].A, tempPar.pEllipser[datumPar.SouceEllips].F, B, L, H, ref tmp, ref tmpPlaneAlt, ref tmpPlaneAlti);
                        XtoX(ConvertEnum.Bursa, BursaPar, ref tmp, ref tmpPlaneAlt, ref tmpPlaneAlti);
                        XtoB(tempPar.pEllipser[datumPar.LocalEllips].A, tempPar.pEllipser[datumPar.LocalEllips].F, tmp, tmpPlaneAlt, tmpPlaneAlti, ref B, ref L, ref H);
                        h = H;
                        Btox((ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.LocalEllips].A,
                            tempPar.pEllipser[datumPar.LocalEllips].F, datumPar.PPs, B, L, ref h, ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);

                        if (datumPar.UserType >= 3)
                        {
                            h = 0;
                        }
                    }
                    else
                    {
                        //不包括任何椭球转换，直接推算平面坐标
                        Btox((ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.SouceEllips].A,
                            tempPar.pEllipser[datumPar.SouceEllips].F, datumPar.PPs, B, L, ref H, ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);
                        h = H;
                    }

                    // PaneModel 1 is tested separately from the chain of 5, 2, 4 and 3 that
                    // follows, and model 4 starts from tx/ty, discarding the converted x/y.
                    if (datumPar.PaneModel != 0)
                    {
                        if (datumPar.PaneModel == 1)
                        {
                            if (processingmode == 1 || datumPar.ConvertModel != 0)
                            {
                                xtox(datumPar.FPs, ref x, ref y);
                            }
                            else
                            {
                                xtox(datumPar.FPs, ref tx, ref ty);
                                x = tx;
                                y = ty;
                            }
                        }
                        if (datumPar.PaneModel == 5)
                        {
                            //多项式
                            Malaysian.CalPolyFitForward(ref x, ref y, datumPar.PolyFit);
                        }
                        else if (datumPar.PaneModel == 2)
                        {
                            TGO_xtox(datumPar.TFPs, ref x, ref y);
                        }

                        else if (datumPar.PaneModel == 4)
                        {
                            Free_xtox(datumPar.FFPs, ref tx, ref ty);
                            x = tx;
                            y = ty;
                        }
                        else if (datumPar.PaneModel == 3)
                        {
                            // GridFixXY returns -1 when it gives no correction; note that the Y
                            // correction is its first ref argument.
                            if (datumPar.XYGridFile != null)
                            {
                                if (System.IO.File.Exists(datumPar.pXYGrid.FilePath))
                                {
                                    double XGD72Fix = 0.0;
                                    double YGD72Fix = 0.0;
                                    double result = Grid.GridFixXY(datumPar.pXYGrid, x, y, ref YGD72Fix, ref XGD72Fix);
                                    if (result != -1)
                                    {
                                        x = x + XGD72Fix;
                                        y = y + YGD72Fix;
                                    }
                                }
                            }
                        }
                    }
                    #region 高程异常改正
                    // In processingmode 0 the height restarts from the input HSource and is
                    // corrected at the source-ellipsoid plane position; otherwise the correction
                    // is taken at the final x/y.
                    if ((datumPar.HeightModel == 1) && (datumPar.HFixModel != 0))
                    {
                        if (processingmode == 0)
                        {
                            h = HSource;
                            h = h - HFixCalus((HFixEnum)datumPar.HFixModel, datumPar.HPs, xPlaneAlt, yPlaneAlt);
                        }
                        else
                        {
                            h = h - HFixCalus((HFixEnum)datumPar.HFixModel, datumPar.HPs, x, y);
                        }
                    }
                    else if (datumPar.HeightModel == 2)
                    {
                        h = h - TGOHFixCalus(datumPar.THPs, x, y);
                    }
                    else if (datumPar.HeightModel == 4)
                    {
                        //自由设站改正
                        h = h - FreeHFixCalus(datumPar.FHPs, B, L);
                    }

                    #endregion
                }
                else
                {
                    // ConvertModel 3 path: the plane coordinates and height go through XtoX after
                    // projection.
                    Btox((ProjectionEnum)datumPar.ProjModel, tempPar.pEllipser[datumPar.SouceEllips].A,
                        tempPar.pEllipser[datumPar.SouceEllips].F, datumPar.PPs, B, L, ref H, ref x, ref y, datumPar.PPs.North, datumPar.PPs.Eath);
                    h = H;
                    XtoX((ConvertEnum)datumPar.ConvertModel, datumPar.SPs, ref x, ref y, ref h);
                }
            }

            //项目二次网格改正
            if (datumPar.IsEnable2ndXYGrid != 0)
            {
                // This second XY grid applies on every path, including the grid-corrected one,
                // after all other plane corrections.
                if (datumPar.XYGridFile2 != "")
                {
                    if (System.IO.File.Exists(datumPar.pXYGrid2.FilePath))
                    {
                        double XGD72Fix = 0.0;
                        double YGD72Fix = 0.0;
                        double result = Grid.GridFixXY(datumPar.pXYGrid2, x, y, ref YGD72Fix, ref XGD72Fix);
                        if (result != -1)
                        {
                            x = x + XGD72Fix;
                            y = y + YGD72Fix;
                        }
                    }
                }
            }
            //最终高程成果
            if ((datumPar.HeightModel == 3) && (datumPar.UserType <= 1))
            {
                // Replaces h entirely with HSource minus the grid value at the original B/L; the
                // last three characters of the file name, upper-cased, select the grid format, and
                // an unknown extension leaves Model unchanged.
                if ((datumPar.HGridFile != "") && (datumPar.HGridFile.Length > 3))
                {
                    string currentPath1 = GetAppPath();
                    string endName = datumPar.HGridFile.Substring(datumPar.HGridFile.Length - 3, 3).ToUpper();
                    switch (endName)
                    {
                        case "ZGF":
                            datumPar.pHFixGrid.Model = Grid.FileModel.Ascii;
                            break;
                        case "GGF":
                            datumPar.pHFixGrid.Model = Grid.FileModel.StandGroGrid;
                            break;
                        case "BIN":
                            datumPar.pHFixGrid.Model = Grid.FileModel.BinGrid;
                            break;
                        case "GRD":
                            datumPar.pHFixGrid.Model = Grid.FileModel.GrdGrid;
                            break;
                        default:
                            break;
                    }

                    if (System.IO.File.Exists(currentPath1 + "\\GeoPath\\" + datumPar.HGridFile))
                    {
                        datumPar.pHFixGrid.FilePath = currentPath1 + "\\GeoPath\\" + datumPar.HGridFile;
                    }
                    else if (System.IO.File.Exists(currentPath1 + "\\data\\" + datumPar.HGridFile))
                    {
                        datumPar.pHFixGrid.FilePath = currentPath1 + "\\data\\" + datumPar.HGridFile;
                    }

                    // If the file was found in neither folder, this tests an earlier FilePath
                    // value, and h is left unchanged when that file does not exist.
                    if (System.IO.File.Exists(datumPar.pHFixGrid.FilePath))
                    {
                        double tmpHeightFixGrid = Grid.GridFixHeight(datumPar.pHFixGrid, BSource, LSource);
                        h = HSource - tmpHeightFixGrid;
                    }
                }
            }
        }
    }
}
