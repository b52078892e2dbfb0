/*
 * Keeps stake points in a text file whose first line is a title holding a file ID and a version
 * number, followed by one point per line. Points are written with their ToString and read back
 * with TryParse using the version found in the title. LoadFile and ImportCsvFile check the title
 * with a regex before clearing and refilling the collection; ImportCsvFile also skips the column
 * header line that ExportCsvFile writes. Draw converts each point to screen coordinates and hands
 * it to DrawIt, which shares one pen and brush across all points.
 */
using System.Text.RegularExpressions;
using System.IO;
using System.Drawing;
using StakePoint = BrabeRo.Data.TSStakePoint;

namespace QUADATIA.Data
{
    /// <summary>
    /// 测定点信息类
    /// </summary>
    public class StakePointCollection : HDPointCollection<StakePoint>
    {
        /// <summary>
        /// 默认文件名
        /// </summary>
        public override string DefaultFileName { get { return ExtName; } }

        /// <summary>
        /// 文件后缀名
        /// </summary>
        public override string ExtName { get { return Properties.Resources.Txt_Stake_Ext; } }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <returns>成功返回True,否则返回False</returns>
        public override bool SaveFile()
        {
            // CreateText overwrites any existing file, and the version sits between the left and
            // right title strings so that LoadFile's regex can read it back.
            StreamWriter sw = File.CreateText(FileFullPath);
            sw.WriteLine(fileIDString + Properties.Resources.Txt_File_TitleLeft + version.ToString() + Properties.Resources.Txt_File_TitleRight);
            foreach (StakePoint it in this)
            {
                sw.WriteLine(it.ToString());
            }
            sw.Close();
            return true;
        }

        /// <summary>
        /// 读入文件
        /// </summary>
        /// <returns>成功返回True,否则返回False</returns>
        public override bool LoadFile()
        {
            StreamReader sr;
            // When the file is missing, FileName is reset to the default and a file holding only
            // the title is written, but false is returned and the collection is not cleared.
            if (!File.Exists(FileFullPath))
            {
                FileName = DefaultFileName;
                SaveFile();
                return false;
            }
            sr = File.OpenText(FileFullPath);
            // An empty file returns false before Clear, so the current points stay.
            if (sr.Peek() == -1)
            {
                sr.Close();
                return false;
            }
            string temp = sr.ReadLine();
            // Because the digits are matched with \d*, a title with no number still matches,
            // leaving the Version group empty.
            Match match = Regex.Match(temp, fileIDString + Properties.Resources.Txt_File_TitleLeft + @"(?<Version>\d*)");
            if (!match.Success)
            {
                sr.Close();
                return false;
            }
            int version;
            // An empty or unparsable Version group leaves version at 0, and that value is then
            // passed to every StakePoint.TryParse call.
            int.TryParse(match.Groups["Version"].Value, out version);
            Clear();
            StakePoint v;
            while (sr.Peek() != -1)
            {
                temp = sr.ReadLine();
                // Lines that fail to parse are skipped without any error.
                if (StakePoint.TryParse(version, temp, out v))
                    Add(v);
            }
            sr.Close();
            return true;
        }

        /// <summary>
        /// 追加到文件
        /// </summary>
        /// <param name="p">测定点</param>
        /// <returns></returns>
        public override bool AppendFile(StakePoint p)
        {
            // Only the point line is written, not a title, so the file should already have been
            // created by SaveFile.
            StreamWriter sw = File.AppendText(FileFullPath);
            sw.WriteLine(p.ToString());
            sw.Close();
            return true;
        }

        /// <summary>
        /// 导入坐标文本文件
        /// </summary>
        /// <returns>成功返回True,否则返回False</returns>
        public override bool ImportCsvFile(string filePath)
        {
            StreamReader sr;
            if (!File.Exists(filePath))
            {
                return false;
            }
            sr = File.OpenText(filePath);
            if (sr.Peek() == -1)
            {
                sr.Close();
                return false;
            }
            string temp = sr.ReadLine();
            Match match = Regex.Match(temp, fileIDString + Properties.Resources.Txt_File_TitleLeft + @"(?<Version>\d*)");
            if (!match.Success)
            {
                sr.Close();
                return false;
            }
            int version;
            int.TryParse(match.Groups["Version"].Value, out version);
            Clear();
            // Clear has already run here, so a file holding only the title leaves the collection
            // empty and returns false.
            if (sr.Peek() == -1)
            {
                sr.Close();
                return false;
            }
            // Discards the column header line that ExportCsvFile writes after the title.
            temp = sr.ReadLine();
            while (sr.Peek() != -1)
            {
                temp = sr.ReadLine();
                StakePoint p;
                if (StakePoint.TryParse(version, temp, out p))
                    Add(p);
            }
            sr.Close();
            return true;
        }

        /// <summary>
        /// 导出为坐标文本文件
        /// </summary>
        /// <returns>成功返回True,否则返回False</returns>
        public override bool ExportCsvFile(string filePath)
        {
            StreamWriter sw = File.CreateText(filePath);
            // No version is written, so importing this file gives an empty Version group and a
            // version of 0.
            sw.WriteLine(fileIDString + Properties.Resources.Txt_File_TitleLeft);
            // HDPoint.Isxyh selects which column header is written.
            if (HDPoint.Isxyh)
            {
                sw.WriteLine(Properties.Resources.Txt_Stake_Title);
            }
            else
            {
                sw.WriteLine(Properties.Resources.Txt_Stake_TitleNEZ);
            }
            foreach (StakePoint it in this)
            {
                sw.WriteLine(it.ToString());
            }
            sw.Close();
            return true;
        }

        /// <summary>
        /// 在地图上画出所有点：QUADATIAMapCE.DrawBackground的处理函数（东坐标向右，北坐标向上）。
        /// </summary>
        public void Draw(Graphics g, ScreenPointConvertor convertor)
        {
            Pen pen = new Pen(Color.Black);
            SolidBrush brush = new SolidBrush(Color.Black);
            foreach (StakePoint point in this)
            {
                double x = 0, y = 0;
                // The point's y is passed before its x.
                convertor.ToClientPoint(point.Xyh.y, point.Xyh.x, ref x, ref y);
                // Points whose conversion yields NaN are not drawn, and the coordinates are
                // truncated to int.
                if (!double.IsNaN(x) && !double.IsNaN(y))
                    DrawIt(point, g, pen, brush, (int)x, (int)y);
            }
            brush.Dispose();
            pen.Dispose();
        }

        /// <summary>
        /// 美化使用画图 
        /// </summary>
        /// <param name="point">测定点</param>
        /// <param name="g">图面</param>
        /// <param name="Pen">画笔</param>
        /// <param name="brush">实心笔刷</param>
        /// <param name="slump">中心位置x</param>
        /// <param name="slumpHeight">中心位置y</param>
        private void DrawIt(StakePoint point, Graphics g, Pen Pen, System.Drawing.SolidBrush brush, int slump, int slumpHeight)
        {
            if (point.IsStaked)
            {
                // The pen is shared, so it is set back to black after each circle and every point
                // starts black.
                Pen.Color = Color.Blue;
            }
            // Draws a 10-pixel circle centred on the point; for a centre of (100, 50), the
            // bounding box starts at (95, 45).
            g.DrawEllipse(Pen, slump - 5, slumpHeight - 5, 10, 10);
            Pen.Color = Color.Black;
            if (DrawPointName)
                g.DrawString(point.PointName, FontText, brush, slump + 2, slumpHeight - 15);

        }

    }
}
