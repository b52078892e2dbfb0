/*
 * Corrects a horizontal and vertical angle pair by small correction terms and provides conversions
 * of the vertical angle. Each term is rejected if it exceeds 10, and is otherwise multiplied by
 * the shared strained factor. CommonAdjust, SingleAdjust and DoubleAdjust read from ori and write
 * into the caller's adjust only when every check passes. On failure they return false and leave
 * adjust untouched. VToU supplies the converted angle that the tangent and cosine terms use.
 */
using System;
using BrabeRo.Data;

namespace QUADATIA.CommunicationLibrary
{
    public class TSErrorAdjust
    {
        /// <summary>
        /// Shared multiplier applied to every correction term after its limit check; changing it
        /// rescales all three adjust methods.
        /// </summary>
        private static double strained = 4.84813681109536E-06;

        public static bool CommonAdjust(HR_V ori, double C, double H, double i, ref HR_V adjust)
        {
            double HorAngle;
            double VertAngle;
            // Only an upper bound is checked, so negative terms of any size pass through.
            if (H > 10 || i > 10 || C > 10)
            {
                return false;
            }
            else
            {
                C *= strained;
                H *= strained;
                i *= strained;
            }

            HorAngle = ori.HorAngle;
            double tmpV = ori.VertAngle;
            // Example: a vertical angle of π/2 converts to 0, so the tangent term vanishes and the
            // cosine term adds C unchanged.
            double ConvertV = VToU(tmpV);
            HorAngle = HorAngle + ConvertUToZOri(ConvertV, C) + ConvertUToXOri(ConvertV, H);
            // Below π/2 or above 3π/2 the index term is added; between them it is subtracted.
            if (tmpV < 1.5707963267948966 || tmpV > 4.71238898038469)
            {
                VertAngle = tmpV + i;
            }
            else
            {
                VertAngle = tmpV - i;
            }

            adjust.HorAngle = HorAngle;
            adjust.VertAngle = VertAngle;
            return true;
        }

        public static bool SingleAdjust(HR_V ori, double Vy, ref HR_V adjust)
        {
            double HorAngle;
            double VertAngle;

            if (Vy > 10)
                return false;
            HorAngle = ori.HorAngle;
            VertAngle = ori.VertAngle;
            // Only the vertical angle is corrected; the horizontal angle is copied through.
            Vy *= strained;

            VertAngle = VertAngle + Vy;
            adjust.HorAngle = HorAngle;
            adjust.VertAngle = VertAngle;
            return true;
        }

        public static bool DoubleAdjust(HR_V ori, double Vx, double Vy, ref HR_V adjust)
        {
            double HorAngle;
            double VertAngle;

            if (Vx > 10)
                return false;
            if (Vy > 10)
                return false;
            HorAngle = ori.HorAngle;
            VertAngle = ori.VertAngle;

            // The tangent uses the angle converted from the vertical value before Vy is added.
            double tmpV = VToU(VertAngle);
            Vx *= strained;
            Vy *= strained;
            VertAngle = VertAngle + Vy;
            HorAngle = HorAngle + Vx * Math.Tan(tmpV);
            adjust.HorAngle = HorAngle;
            adjust.VertAngle = VertAngle;

            return true;

        }

        private static double ConvertUToZOri(double Vori, double Vd)
        {
            double cos;
            cos = Math.Cos(Vori);
            // An exact zero cosine yields double.MaxValue instead of dividing, and CommonAdjust
            // adds that straight to the horizontal angle.
            if (cos == 0)
                return double.MaxValue;
            return Vd / cos;
        }

        private static double ConvertUToXOri(double Vori, double Vd)
        {
            return Vd * Math.Tan(Vori);
        }

        public static double DistErr(double A, double R, double PPM, double PSM, double D)
        {
            // Example: D=500, A=2, R=2, PPM=PSM=0 gives 500 + (2 + 1 + 0 + 0)/1000 = 500.003.
            double _PSM = 0, R1 = 0;
            R1 = D / 1000;
            _PSM = A + R * R1 + PPM + PSM;
            return D + _PSM / 1000;
        }

        public static double VToU(double v)
        {
            // Example: 0 maps to π/2, π/2 to 0, and 2π to π/2.
            if (v > 4.71238898038469)
                return v - 4.71238898038469;
            return 1.5707963267948966 - v;
        }

        public static double VToZ(double v)
        {
            double ZAngle = v + 1.5707963267948966;
            CheckAngle(ref ZAngle);
            return ZAngle;
        }

        public static double VToG(double v)
        {
            double V = VToU(v);
            // Example: v = π/4 converts to π/4, whose tangent of 1 gives 100.
            return Math.Tan(V) * 100;
        }

        public static void CheckAngle(ref double angle)
        {
            // Values exactly 2π are left unchanged, since only values strictly above it are
            // reduced.
            while (angle > 6.283185307179586)
                angle -= 6.283185307179586;

            while (angle < 0)
                angle += 6.283185307179586;
        }
    }
}
