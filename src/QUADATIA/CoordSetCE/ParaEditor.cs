using System;
using System.Drawing;
using System.Windows.Forms;
using CoordinateConverter;
using QUADATIA.CoordLib;

namespace QUADATIA.CoordSetCE
{
    /// <summary>
    /// 参数编辑器: one labelled text box a parameter, shown and read back in the current culture.
    /// </summary>
    public class ParaEditor : UserControl
    {
        private readonly TextBox[] boxes;

        protected ParaEditor(params string[] labels)
        {
            boxes = new TextBox[labels.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                Label label = new Label { Text = labels[i], Location = new Point(2, 4 + i * 22), Size = new Size(74, 18) };
                boxes[i] = new TextBox { Location = new Point(78, 2 + i * 22), Size = new Size(136, 20) };
                Controls.Add(label);
                Controls.Add(boxes[i]);
            }
            AutoScroll = true;
        }

        protected void SetValues(params double[] values)
        {
            for (int i = 0; i < values.Length; i++)
                boxes[i].Text = values[i].ToString();
        }

        /// <summary>
        /// The value in box i, or the old value where the text is not a number.
        /// </summary>
        protected double GetValue(int i, double old)
        {
            double v;
            return double.TryParse(boxes[i].Text, out v) ? v : old;
        }
    }

    /// <summary>
    /// 七参数编辑器: DX, DY, DZ in metres, WX, WY, WZ in arc-seconds, K in ppm.
    /// </summary>
    public class ctl7ParaEditor : ParaEditor
    {
        const double Second = Math.PI / 180 / 3600;

        public QUADATIASevenPar SPs = new QUADATIASevenPar();

        public ctl7ParaEditor()
            : base(ConverterStrings.ConvertParametersDx(), ConverterStrings.ConvertParametersDy(), ConverterStrings.ConvertParametersDz(),
                   ConverterStrings.ConvertParametersWx(), ConverterStrings.ConvertParametersWy(), ConverterStrings.ConvertParametersWz(),
                   ConverterStrings.ConvertParametersK())
        {
        }

        public void Show2UI()
        {
            SetValues(SPs.DX, SPs.DY, SPs.DZ, SPs.WX / Second, SPs.WY / Second, SPs.WZ / Second, SPs.K);
        }

        public void SaveFromUI()
        {
            SPs.DX = GetValue(0, SPs.DX);
            SPs.DY = GetValue(1, SPs.DY);
            SPs.DZ = GetValue(2, SPs.DZ);
            SPs.WX = GetValue(3, SPs.WX / Second) * Second;
            SPs.WY = GetValue(4, SPs.WY / Second) * Second;
            SPs.WZ = GetValue(5, SPs.WZ / Second) * Second;
            SPs.K = GetValue(6, SPs.K);
        }
    }

    /// <summary>
    /// 多项式回归编辑器: the N, E and U coefficients a00, a01, a10, a11.
    /// </summary>
    public class ctlParaPolyRegressionEditor : ParaEditor
    {
        public QUADATIAPolyRegression PolyRegression = new QUADATIAPolyRegression();

        public ctlParaPolyRegressionEditor()
            : base(ConverterStrings.ConvertParametersNa00(), ConverterStrings.ConvertParametersNa01(), ConverterStrings.ConvertParametersNa10(), ConverterStrings.ConvertParametersNa11(),
                   ConverterStrings.ConvertParametersEa00(), ConverterStrings.ConvertParametersEa01(), ConverterStrings.ConvertParametersEa10(), ConverterStrings.ConvertParametersEa11(),
                   ConverterStrings.ConvertParametersUa00(), ConverterStrings.ConvertParametersUa01(), ConverterStrings.ConvertParametersUa10(), ConverterStrings.ConvertParametersUa11())
        {
        }

        public void Show2UI()
        {
            QUADATIAPolyRegression p = PolyRegression;
            SetValues(p.Na00, p.Na01, p.Na10, p.Na11, p.Ea00, p.Ea01, p.Ea10, p.Ea11, p.Ua00, p.Ua01, p.Ua10, p.Ua11);
        }

        public void SaveFromUI()
        {
            QUADATIAPolyRegression p = PolyRegression;
            p.Na00 = GetValue(0, p.Na00); p.Na01 = GetValue(1, p.Na01); p.Na10 = GetValue(2, p.Na10); p.Na11 = GetValue(3, p.Na11);
            p.Ea00 = GetValue(4, p.Ea00); p.Ea01 = GetValue(5, p.Ea01); p.Ea10 = GetValue(6, p.Ea10); p.Ea11 = GetValue(7, p.Ea11);
            p.Ua00 = GetValue(8, p.Ua00); p.Ua01 = GetValue(9, p.Ua01); p.Ua10 = GetValue(10, p.Ua10); p.Ua11 = GetValue(11, p.Ua11);
        }
    }

    /// <summary>
    /// 多项式拟合编辑器: the origin X0, Y0 and the x and y coefficients a00, a01, a10, a11.
    /// </summary>
    public class ctlParaPolyFitEditor : ParaEditor
    {
        public QUADATIAPolyFit PolyFit = new QUADATIAPolyFit();

        public ctlParaPolyFitEditor()
            : base("X0", "Y0", "x a00", "x a01", "x a10", "x a11", "y a00", "y a01", "y a10", "y a11")
        {
        }

        public void Show2UI()
        {
            QUADATIAPolyFit p = PolyFit;
            SetValues(p.X0, p.Y0, p.Xa00, p.Xa01, p.Xa10, p.Xa11, p.Ya00, p.Ya01, p.Ya10, p.Ya11);
        }

        public void SaveFromUI()
        {
            QUADATIAPolyFit p = PolyFit;
            p.X0 = GetValue(0, p.X0); p.Y0 = GetValue(1, p.Y0);
            p.Xa00 = GetValue(2, p.Xa00); p.Xa01 = GetValue(3, p.Xa01); p.Xa10 = GetValue(4, p.Xa10); p.Xa11 = GetValue(5, p.Xa11);
            p.Ya00 = GetValue(6, p.Ya00); p.Ya01 = GetValue(7, p.Ya01); p.Ya10 = GetValue(8, p.Ya10); p.Ya11 = GetValue(9, p.Ya11);
        }
    }
}
