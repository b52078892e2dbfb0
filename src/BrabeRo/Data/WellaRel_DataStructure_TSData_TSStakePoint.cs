/*
 * Holds a design stake-out point and converts it to and from one comma-separated line: name, three
 * coordinates to three decimals, code, order, then either a staked flag or two reference point
 * names. ToString and TryParse read and write the same layout, and Relative chooses which ending
 * is used. ToCsvString writes the same fields but leaves out the staked flag. Clone copies the
 * fields into a fresh point, and four empty subclasses reuse all of this behaviour unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using QUADATIA.Data;
using QUADATIA.CommunicationLibrary;

namespace BrabeRo.Data
{
    /// <summary>
    /// 设计测设点
    /// </summary>
    public class TSStakePoint: TSHDPoint
    {
        /// <summary>
        /// 测设的里程
        /// </summary>
        public double Milestone;

        /// <summary>
        /// 是否已测设标志
        /// </summary>
        public bool IsStaked = false;

        /// <summary>
        /// Scratch value that ToString sets just before using it; no other member reads it.
        /// </summary>
        private string flagStr;

        /// <summary>
        /// 是否输出为相对设计坐标系坐标（即是否输出具有特征曲线点里程的坐标）
        /// </summary>
        public bool Relative;

        /// <summary>
        /// 点要素名称
        /// </summary>
        public string[] RefPtName = new string[2];

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Clone()
        {
            // Always builds a plain TSStakePoint whatever the runtime type, so a clone of a
            // subclass is no longer that subclass; flagStr is not copied because ToString
            // recomputes it.
            var newPt = new TSStakePoint();
            newPt.PointName = this.PointName;
            newPt.Order = this.Order;
            newPt.Code = this.Code;
            newPt.Relative = this.Relative;
            newPt.Xyh = this.Xyh;
            newPt.IsStaked = this.IsStaked;
            newPt.Milestone = this.Milestone;
            // Copied element by element into the new point's own array, so renaming the clone's
            // references leaves this point's names unchanged.
            newPt.RefPtName[0] = this.RefPtName[0];
            newPt.RefPtName[1] = this.RefPtName[1];
            return newPt;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            string[] strs;
            // A relative point writes eight fields ending in the two reference names and no staked
            // flag; Milestone is not written in either layout.
            if (this.Relative)
            {
                strs = new string[15];
                strs[0] = this.PointName;
                strs[1] = ",";
                strs[2] = Trans.DoubleToString(this.Xyh.x, "F3");
                strs[3] = ",";
                strs[4] = Trans.DoubleToString(this.Xyh.y, "F3");
                strs[5] = ",";
                strs[6] = Trans.DoubleToString(this.Xyh.h, "F3");
                strs[7] = ",";
                strs[8] = this.Code;
                strs[9] = ",";
                strs[10] = this.Order;
                strs[11] = ",";
                strs[12] = this.RefPtName[0];
                strs[13] = ",";
                strs[14] = this.RefPtName[1];
                return string.Concat(strs);
            }

            // Non-relative example: point P1 at 1, 2, 3 with code C, order O and IsStaked true
            // gives "P1,1.000,2.000,3.000,C,O,已测".
            if (IsStaked)
                flagStr = "已测";
            else
                flagStr = "未测";

            strs = new string[13];
            strs[0] = this.PointName;
            strs[1] = ",";
            strs[2] = Trans.DoubleToString(this.Xyh.x, "F3");
            strs[3] = ",";
            strs[4] = Trans.DoubleToString(this.Xyh.y, "F3");
            strs[5] = ",";
            strs[6] = Trans.DoubleToString(this.Xyh.h, "F3");
            strs[7] = ",";
            strs[8] = this.Code.ToString();
            strs[9] = ",";
            strs[10] = this.Order;
            strs[11] = ",";
            strs[12] = flagStr;
            return string.Concat(strs);
        }

        /// <summary>
        /// 转换为CSV格式的字符串
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToCsvString()
        {
            string[] strs;

            // The two reference names are written only for a relative point, as ToString does. For
            // example, a point at 1, 2, 3 gives "P1,1.000,2.000,3.000,C,O", or
            // "P1,1.000,2.000,3.000,C,O,A,B" relative to A and B.
            strs = new string[15];
            strs[0] = PointName;
            strs[1] = ",";
            strs[2] = Trans.DoubleToString(Xyh.x, "F3");
            strs[3] = ",";
            strs[4] = Trans.DoubleToString(Xyh.y, "F3");
            strs[5] = ",";
            strs[6] = Trans.DoubleToString(Xyh.h, "F3");
            strs[7] = ",";
            strs[8] = Code.ToString();
            strs[9] = ",";
            strs[10] = Order;
            // When the point is not relative, the last four slots stay null, and string.Concat
            // treats null entries as empty, so the line ends right after the order field.
            if (Relative)
            {
                strs[11] = ",";
                strs[12] = RefPtName[0];
                strs[13] = ",";
                strs[14] = RefPtName[1];
            }
            return string.Concat(strs);
        }

        /// <summary>
        /// 根据文本内容解析生成测设点
        /// </summary>
        /// <param name="version">文件版本</param>
        /// <param name="line">文件内容</param>
        /// <param name="newHDPoint">说明点</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryParse(int version, string line, out TSStakePoint newHDPoint)
        {
            // Assigned before the try so the out value is never null, even when false is returned.
            newHDPoint = new TSStakePoint();
            // A null line throws here, outside the try, so that exception reaches the caller
            // instead of producing false.
            string[] strs = line.Split(',');
            try
            {
                // A line with fewer than four fields throws an index error, which the catch turns
                // into false; code, order and flag are optional.
                newHDPoint.PointName = strs[0];
                newHDPoint.Xyh.x = Trans.ParseDouble(strs[1]);
                newHDPoint.Xyh.y = Trans.ParseDouble(strs[2]);
                newHDPoint.Xyh.h = Trans.ParseDouble(strs[3]);
                if (strs.Length > 4)
                {
                    newHDPoint.Code = strs[4];
                }
                if (strs.Length > 5)
                {
                    newHDPoint.Order = strs[5];
                }
                if (strs.Length > 6)
                {
                    // Any text other than the exact staked word, including an empty field, leaves
                    // the point unstaked.
                    if (strs[6] == "已测")
                        newHDPoint.IsStaked = true;
                    else
                        newHDPoint.IsStaked = false;
                }
                // A line longer than seven fields is taken as a relative point, matching the
                // fifteen-part layout that ToString and ToCsvString write for a relative point.
                if (strs.Length > 7)
                {
                    newHDPoint.Relative = true;
                    newHDPoint.RefPtName[0] = strs[6];
                    newHDPoint.RefPtName[1] = strs[7];
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Adds no members; this and the subclasses below inherit formatting and parsing unchanged, and
    /// TryParse and Clone always produce the base type.
    /// </summary>
    public class TSStakePointPoint : TSStakePoint
    {
        public TSStakePointPoint()
        { }
    }

    public class TSStakePointLine : TSStakePoint
    {
        public TSStakePointLine()
        { }
    }

    public class TSStakePointRoad : TSStakePoint
    {
        public TSStakePointRoad()
        { }
    }

    public class TSStakePointBunch : TSStakePoint
    {
        public TSStakePointBunch()
        { }
    }
}
