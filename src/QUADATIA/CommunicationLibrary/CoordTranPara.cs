/*
 * Defines plain data holders for coordinate transformation and grid correction parameters.
 * CorsTranPara carries integer flags, double transformation values and two 20-char name buffers.
 * CorsGridPara carries indicators, grid origin and spacing, mean deltas and a 16-entry array of
 * GridShift residuals. Each Clone builds a fresh instance through its constructor, so those
 * allocations happen before field values are copied over.
 */
using System;

namespace QUADATIA.CommunicationLibrary
{
    public class CorsTranPara
    {
        //接收机端求定的平面拟合参数
        public int Bv;
        public int Lv;
        public int DeltaBv;
        public int DeltaLv;
        public int Idr_HorizonH;
        public int Idr_VerticalH;
        //平面参数，椭球参数（控制点坐标）
        public int Num_Identify;
        public int Idr_TransMsg;
        public int Num_Plate;
        public int Idr_Compute;
        public int Idr_Height;
        public double Dx, Dy, Dz, R1, R2, R3, Ds, As, Bs, At, Bt;
        public char[] SorName, TarName;//转换源、目标坐标系名称

        #region ICloneable 成员
        /// <summary>
        /// Returns object, so callers cast the result back to CorsTranPara.
        /// </summary>
        public object Clone()
        {
            CorsTranPara obj = new CorsTranPara();
            obj.Bv = Bv;
            obj.Lv = Lv;
            obj.DeltaBv = DeltaBv;
            obj.DeltaLv = DeltaLv;
            obj.Idr_HorizonH = Idr_HorizonH;
            obj.Idr_VerticalH = Idr_VerticalH;
            //平面参数，椭球参数（控制点坐标）
            obj.Num_Identify = Num_Identify;
            obj.Idr_TransMsg = Idr_TransMsg;
            obj.Num_Plate = Num_Plate;
            obj.Idr_Compute = Idr_Compute;
            obj.Idr_Height = Idr_Height;
            //平面参数，椭球参数（控制点坐标）
            obj.Dx = Dx;
            obj.Dy = Dy;
            obj.Dz = Dz;
            obj.R1 = R1;
            obj.R2 = R2;
            obj.R3 = R3;
            obj.Ds = Ds;
            obj.As = As;
            obj.Bs = Bs;
            obj.At = At;
            obj.Bt = Bt;
            // Only the array references are copied, so the clone and the source share each name
            // buffer. A character written through either object shows in both, and the 20-char
            // arrays made by the clone's constructor are dropped.
            obj.SorName = SorName;
            obj.TarName = TarName;//转换源、目标坐标系名称            
            return obj;
        }
        #endregion

        public CorsTranPara()
        {
            SorName = new char[20];
            TarName = new char[20];
        }
    }

    public struct GridShift
    {
        public double Residual_B;
        public double Residual_L;
        public double Residual_H;

        public GridShift(double B, double L, double H)
        {
            Residual_B = B;
            Residual_L = L;
            Residual_H = H;
        }

    }

    public class CorsGridPara
    {
        public int Num_Identify;
        public int PIM_Indicator;
        public int VIM_Indicator;
        public int PGQ_Indicator;
        public int VGQ_Indicator;
        public int MJD;
        public bool PShif_Indicator;
        public bool VShif_Indicator;
        public double Origin_B;
        public double Origin_L;
        public double DeltaBe;
        public double DeltaLe;
        public double MeanDelta_B;
        public double MeanDelta_L;
        public double MeanDelta_H;
        public GridShift[] GridShiftPara;

        #region ICloneable 成员
        public object Clone()
        {
            CorsGridPara obj = new CorsGridPara();
            obj.Num_Identify = Num_Identify;
            obj.PIM_Indicator = PIM_Indicator;
            obj.VIM_Indicator = VIM_Indicator;
            obj.PGQ_Indicator = PGQ_Indicator;
            obj.VGQ_Indicator = VGQ_Indicator;
            obj.MJD = MJD;
            obj.PShif_Indicator = PShif_Indicator;
            obj.VShif_Indicator = VShif_Indicator;
            obj.Origin_B = Origin_B;
            obj.Origin_L = Origin_L;
            obj.DeltaBe = DeltaBe;
            obj.DeltaLe = DeltaLe;
            obj.MeanDelta_B = MeanDelta_B;
            obj.MeanDelta_L = MeanDelta_L;
            obj.MeanDelta_H = MeanDelta_H;
            // GridShift is a struct, so its values are copied into the clone's own array from the
            // constructor. The source array must be non-null and hold at most 16 entries, or
            // Array.Copy throws.
            Array.Copy(GridShiftPara, obj.GridShiftPara, GridShiftPara.Length);
            return obj;
        }
        #endregion

        public CorsGridPara()
        {
            // Every instance starts with 16 zeroed entries, which Clone uses as its copy target.
            GridShiftPara = new GridShift[16];
        }
    }
}
