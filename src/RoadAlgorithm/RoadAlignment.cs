/*
 * Turns the intersection-point table JDdata into an ordered array of RoadSection pieces
 * (straights, transition spirals and circular arcs) and stores it in Sections. The first
 * intersection is handled on its own, each middle intersection in a loop, and a closing straight
 * reaches the final point. Each new piece starts where the previous one ends, taken from
 * last.GetPosAtL and last.GetAzimuthAtL at the previous piece's full length, so pieces must be
 * built in station order. Any exception makes the method return false and leaves Sections as it
 * was.
 */
using System.Collections.Generic;


namespace RoadAlgorithm
{
    /// <summary>
    /// 道路工程平面线形数据结构
    /// </summary>
    public partial class RoadAlignment
    {
        //根据线路的基本信息生成平面线形的分段数据
        //线路的分段方法是确定线路上每一个点的平曲线要素（直线、缓和曲线和圆曲线）
        public bool MakeAlignmentSectionsPolingData()
        {
            try
            {
                int i;

                // Holds the most recently built piece; every later piece takes its start position
                // and heading from the end of this one.
                RoadSection last;
                RoadSection section;

                double x, y;

                List<RoadSection> list = new List<RoadSection>();

                //起点处的初始线段，用于推算后续线段的起点
                last = new RoadSection();
                // A synthetic straight from point 0 toward point 1, never added to the list, gives
                // the first curve a start position and heading when no initial straight is
                // created.
                last.StartS = JDdata[0].S;
                last.X = JDdata[0].X;
                last.Y = JDdata[0].Y;
                last.Azimuth = Azimuth(JDdata[0].X, JDdata[0].Y, JDdata[1].X,
                                    JDdata[1].Y);
                last.Direction = 1;
                last.EndCurvature = 0;
                last.StartCurvature = 0;
                // Its length runs from point 0's HZ_S to point 1's ZH_S, e.g. 0 to 120 gives 120,
                // so its end falls where the first spiral begins.
                last.S = JDdata[1].ZH_S - JDdata[0].HZ_S;//长度

                //第一个交点相关的几何要素
                i = 1;

                //起点到第一个交点的直线
                if (JDdata[i].ZH_S - JDdata[i - 1].HZ_S > 0 && JDdata[i - 1].R == 0)
                {
                    // The opening straight is emitted only when the tangent length is positive and
                    // point 0 has no radius; otherwise the synthetic last built above stands in
                    // for it.
                    section = new RoadSection();
                    section.StartS = JDdata[i - 1].S;
                    section.X = JDdata[i - 1].X;
                    section.Y = JDdata[i - 1].Y;
                    section.Azimuth = JDdata[i - 1].Azimuth;
                    section.Direction = JDdata[i - 1].Direction;
                    section.EndCurvature = 0;
                    section.StartCurvature = 0;
                    section.S = JDdata[i].ZH_S - JDdata[i - 1].HZ_S;
                    list.Add(section);
                    last = section;
                }

                //第一缓和曲线
                if (JDdata[i].L1 > 0)
                {
                    // Curvature ramps from the previous piece's end curvature to 1/R of this
                    // point; with R = 250 the target is 0.004.
                    section = new RoadSection();
                    section.StartS = JDdata[i].ZH_S;
                    x = 0;
                    y = 0;
                    last.GetPosAtL(last.S, ref x, ref y);
                    section.X = x;
                    section.Y = y;
                    // A zero-length previous piece supplies its stored azimuth instead of an
                    // evaluated one; the loop below evaluates without this guard.
                    if (last.S > 0)
                        section.Azimuth = last.GetAzimuthAtL(last.S);
                    else
                        section.Azimuth = last.Azimuth;
                    section.Direction = JDdata[i].Direction;
                    section.StartCurvature = last.EndCurvature;
                    section.EndCurvature = 1.0 / JDdata[i].R;
                    section.S = JDdata[i].L1;
                    list.Add(section);
                    last = section;
                }

                //圆曲线
                if (JDdata[i].L3 > 0)
                {
                    // When the previous piece is a spiral that ends at zero curvature, with no
                    // first spiral here, its end curvature is rewritten to this arc's 1/R so it
                    // runs straight into the arc. The list entry and last are the same object, so
                    // the change also shows through last.
                    if (last.EndCurvature == 0 && last.StartCurvature != last.EndCurvature)
                        list[list.Count - 1].EndCurvature = 1.0 / JDdata[i].R;

                    section = new RoadSection();
                    section.StartS = JDdata[i].HY_S;
                    x = 0;
                    y = 0;
                    last.GetPosAtL(last.S, ref x, ref y);
                    section.X = x;
                    section.Y = y;
                    if (last.S > 0)
                        section.Azimuth = last.GetAzimuthAtL(last.S);
                    else
                        section.Azimuth = last.Azimuth;
                    section.Direction = JDdata[i].Direction;
                    // An arc has constant curvature at both ends, e.g. R = 500 gives 0.002.
                    section.StartCurvature = 1.0 / JDdata[i].R;
                    section.EndCurvature = 1.0 / JDdata[i].R;
                    section.S = JDdata[i].L3;
                    list.Add(section);
                    last = section;
                }

                //第二缓和曲线
                if (JDdata[i].L2 > 0)
                {
                    section = new RoadSection();
                    section.StartS = JDdata[i].YH_S;
                    x = 0;
                    y = 0;
                    last.GetPosAtL(last.S, ref x, ref y);
                    section.X = x;
                    section.Y = y;
                    if (last.S > 0)
                        section.Azimuth = last.GetAzimuthAtL(last.S);
                    else
                        section.Azimuth = last.Azimuth;
                    section.Direction = JDdata[i].Direction;
                    // The second spiral ramps from the arc's curvature back to zero, ending at
                    // this point's HZ station.
                    section.StartCurvature = last.EndCurvature;
                    section.EndCurvature = 0;
                    section.S = JDdata[i].L2;
                    list.Add(section);
                    last = section;
                }

                //其余交点相关的几何要素
                for (i = 2; i < PointCount - 1; i++)
                {
                    //直线
                    if (JDdata[i].ZH_S - JDdata[i - 1].HZ_S > 0)
                    {
                        // A middle straight spans from the previous point's HZ_S to this point's
                        // ZH_S and starts at the end of whatever piece came last.
                        section = new RoadSection();
                        section.StartS = JDdata[i - 1].HZ_S;
                        x = 0;
                        y = 0;
                        last.GetPosAtL(last.S, ref x, ref y);
                        section.X = x;
                        section.Y = y;
                        section.Azimuth = last.GetAzimuthAtL(last.S);
                        // If the previous piece was itself a straight, the path turns at the
                        // previous point without a curve, so its deflection A is added with the
                        // sign of Direction: azimuth 0.5, Direction -1 and A 0.2 give 0.3.
                        if (last.StartCurvature == last.EndCurvature && last.StartCurvature == 0)
                            section.Azimuth = section.Azimuth + JDdata[i - 1].Direction * JDdata[i - 1].A;
                        section.Direction = JDdata[i - 1].Direction;
                        section.StartCurvature = 0;
                        section.EndCurvature = 0;
                        section.S = JDdata[i].ZH_S - JDdata[i - 1].HZ_S;//长度
                        list.Add(section);
                        last = section;
                    }

                    //第一缓和曲线
                    if (JDdata[i].L1 > 0)
                    {
                        section = new RoadSection();
                        // The start station is the previous piece's end station, StartS plus S,
                        // rather than this point's ZH_S.
                        section.StartS = last.S + last.StartS;
                        x = 0;
                        y = 0;
                        last.GetPosAtL(last.S, ref x, ref y);
                        section.X = x;
                        section.Y = y;
                        section.Azimuth = last.GetAzimuthAtL(last.S);
                        section.Direction = JDdata[i].Direction;
                        section.StartCurvature = last.EndCurvature;
                        section.EndCurvature = 1.0 / JDdata[i].R;
                        section.S = JDdata[i].L1;
                        list.Add(section);
                        last = section;
                    }

                    //圆曲线
                    if (JDdata[i].L3 > 0)
                    {
                        // Same merge as for the first point: a spiral ending at zero is extended
                        // into this arc's curvature.
                        if (last.EndCurvature == 0 && last.StartCurvature != last.EndCurvature)
                            list[list.Count - 1].EndCurvature = 1.0 / JDdata[i].R;

                        section = new RoadSection();
                        section.StartS = JDdata[i].HY_S;
                        x = 0;
                        y = 0;
                        last.GetPosAtL(last.S, ref x, ref y);
                        section.X = x;
                        section.Y = y;
                        section.Azimuth = last.GetAzimuthAtL(last.S);
                        section.Direction = JDdata[i].Direction;
                        section.StartCurvature = 1.0 / JDdata[i].R;
                        section.EndCurvature = 1.0 / JDdata[i].R;
                        section.S = JDdata[i].L3;
                        list.Add(section);
                        last = section;
                    }

                    //第二缓和曲线
                    if (JDdata[i].L2 > 0)
                    {
                        section = new RoadSection();
                        section.StartS = JDdata[i].YH_S;
                        x = 0;
                        y = 0;
                        last.GetPosAtL(last.S, ref x, ref y);
                        section.X = x;
                        section.Y = y;
                        section.Azimuth = last.GetAzimuthAtL(last.S);
                        section.Direction = JDdata[i].Direction;
                        section.StartCurvature = last.EndCurvature;
                        section.EndCurvature = 0;
                        section.S = JDdata[i].L2;
                        list.Add(section);
                        last = section;
                    }
                }

                //最后一个交点到终点之间的直线
                // A two-point road leaves the loop with i = 2, past the end point.
                i = PointCount - 1;
                // The closing straight runs from the last intersection's HZ_S to the end point's
                // station S and is skipped when that length is not positive.
                if (JDdata[i].S - JDdata[i - 1].HZ_S > 0)
                {
                    section = new RoadSection();
                    section.StartS = JDdata[i - 1].HZ_S;
                    x = 0;
                    y = 0;
                    // With no pieces built yet, the closing straight starts at the last
                    // intersection's own coordinates.
                    if (list.Count > 0)
                    {
                        list[list.Count - 1].GetPosAtL(list[list.Count - 1].S, ref x, ref y);
                    }
                    else
                    {
                        x = JDdata[i - 1].X;
                        y = JDdata[i - 1].Y;
                    }
                    section.X = x;
                    section.Y = y;
                    // The heading comes from the stored Azimuth of the last intersection, not from
                    // the end of the previous piece.
                    section.Azimuth = JDdata[i - 1].Azimuth;
                    // Direction 0 marks this closing straight as having no turn side.
                    section.Direction = 0;
                    section.EndCurvature = 0;
                    section.StartCurvature = 0;
                    section.S = JDdata[i].S - JDdata[i - 1].HZ_S;
                    list.Add(section);
                }

                // Sections is replaced only here, after every piece has been built.
                Sections = list.ToArray();
                return true;
            }
            catch
            {
                // Any exception, such as an index error when JDdata holds fewer than two points,
                // ends up here as false.
                return false;
            }
        }
    }
}
