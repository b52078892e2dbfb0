using System;
using RoadAlgorithm;
using Xunit;

namespace QUADATIA.Tests
{
    public class RoadAlignmentTests
    {
        static double Deg(double d) { return d * Math.PI / 180; }

        static void AssertEnd(RoadSection s, double x, double y)
        {
            double ex = 0, ey = 0;
            s.GetPosAtL(s.S, ref ex, ref ey);
            Assert.Equal(x, ex, 3);
            Assert.Equal(y, ey, 3);
        }

        [Fact]
        public void RoadWithSpiralAndArcCurvesGivesSectionsOnTheTangents()
        {
            // JD1: 30° right, R 300, spirals 60; JD2: 40° left, R 200, arc only.
            double[] jx = { 0, 500, 500 + 600 * Math.Cos(Deg(30)), 0 };
            double[] jy = { 0, 0, 600 * Math.Sin(Deg(30)), 0 };
            jx[3] = jx[2] + 400 * Math.Cos(Deg(-10));
            jy[3] = jy[2] + 400 * Math.Sin(Deg(-10));
            double ls = 60, r1 = 300, a1 = Deg(30), b0 = ls / (2 * r1);
            double p = ls * ls / (24 * r1) - Math.Pow(ls, 4) / (2688 * Math.Pow(r1, 3));
            double q = ls / 2 - Math.Pow(ls, 3) / (240 * r1 * r1);
            double t1 = (r1 + p) * Math.Tan(a1 / 2) + q, arc1 = r1 * (a1 - 2 * b0);
            double r2 = 200, a2 = Deg(40), t2 = r2 * Math.Tan(a2 / 2), arc2 = r2 * a2;
            double zh1 = 500 - t1, hz1 = zh1 + 2 * ls + arc1, zh2 = hz1 + 600 - t1 - t2, hz2 = zh2 + arc2;
            var road = new RoadAlignment
            {
                JDdata = new[]
                {
                    new JDPoint { S = 0, X = jx[0], Y = jy[0], HZ_S = 0, Azimuth = 0 },
                    new JDPoint { S = 500, X = jx[1], Y = jy[1], ZH_S = zh1, HY_S = zh1 + ls, YH_S = zh1 + ls + arc1, HZ_S = hz1,
                                  R = r1, L1 = ls, L2 = ls, L3 = arc1, A = a1, Azimuth = a1, Direction = 1 },
                    new JDPoint { S = zh2 + t2, X = jx[2], Y = jy[2], ZH_S = zh2, HY_S = zh2, YH_S = hz2, HZ_S = hz2,
                                  R = r2, L3 = arc2, A = a2, Azimuth = Deg(-10), Direction = -1 },
                    new JDPoint { S = hz2 + 400 - t2, X = jx[3], Y = jy[3] },
                }
            };

            Assert.True(road.MakeAlignmentSectionsPolingData());
            RoadSection[] s = road.Sections;
            Assert.Equal(7, s.Length);
            double[] starts = { 0, zh1, zh1 + ls, zh1 + ls + arc1, hz1, zh2, hz2 };
            for (int k = 0; k < starts.Length; k++)
                Assert.Equal(starts[k], s[k].StartS, 6);
            AssertEnd(s[0], zh1, 0);
            AssertEnd(s[3], jx[1] + t1 * Math.Cos(a1), jy[1] + t1 * Math.Sin(a1));
            Assert.Equal(a1, s[3].GetAzimuthAtL(s[3].S), 9);
            AssertEnd(s[4], jx[2] - t2 * Math.Cos(a1), jy[2] - t2 * Math.Sin(a1));
            AssertEnd(s[5], jx[2] + t2 * Math.Cos(Deg(-10)), jy[2] + t2 * Math.Sin(Deg(-10)));
            Assert.Equal(Deg(-10), s[5].GetAzimuthAtL(s[5].S), 9);
            AssertEnd(s[6], jx[3], jy[3]);
        }

        [Fact]
        public void TwoPointRoadIsOneStraight()
        {
            var road = new RoadAlignment
            {
                JDdata = new[]
                {
                    new JDPoint { S = 100, X = 10, Y = 20, HZ_S = 100, Azimuth = Deg(45) },
                    new JDPoint { S = 100 + 50 * Math.Sqrt(2), X = 60, Y = 70 },
                }
            };
            Assert.True(road.MakeAlignmentSectionsPolingData());
            Assert.Single(road.Sections);
            Assert.Equal(100, road.Sections[0].StartS);
            AssertEnd(road.Sections[0], 60, 70);
            Assert.Equal(Deg(45), road.Azimuth(10, 20, 60, 70), 12);
        }
    }
}
