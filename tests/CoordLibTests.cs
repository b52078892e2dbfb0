using System;
using System.IO;
using QUADATIA.CoordLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QUADATIA.Tests
{
    public class CoordLibTests
    {
        static double D(double d) { return d * Math.PI / 180; }

        static QUADATIATempPar Ellipsoids()
        {
            return new QUADATIATempPar
            {
                pEllipser = new[]
                {
                    new QUADATIAEllipse { Name = "WGS84", A = 6378137, F = 298.257223563 },
                    new QUADATIAEllipse { Name = "Beijing54", A = 6378245, F = 298.3 }
                }
            };
        }

        static QUADATIADatumPar SevenFourHeight()
        {
            var d = new QUADATIADatumPar { SouceEllips = 0, LocalEllips = 1, ProjModel = 2, ConvertModel = 1, PaneModel = 1, HeightModel = 1, HFixModel = 2 };
            d.PPs.Lo = D(117);
            d.PPs.NF = 0; d.PPs.EF = 500000;
            d.SPs.DX = -15; d.SPs.DY = 150; d.SPs.DZ = 90; d.SPs.WX = 1e-6; d.SPs.WY = -1e-6; d.SPs.WZ = 2e-6; d.SPs.K = 2.5;
            d.FPs.DX = 10; d.FPs.DY = -20; d.FPs.T = 1e-5; d.FPs.K = 1.000002;
            d.HPs.A = 20; d.HPs.B = 1e-5; d.HPs.C = -2e-5; d.HPs.X0 = 3.4e6; d.HPs.Y0 = 520000;
            return d;
        }

        [Fact]
        public void EveryProjectionRoundTripsNorthAndSouth()
        {
            Coord.IsEncrypted = 0;
            Coord.expandmethod = ExpandMethod.unknow;
            foreach (Coord.ProjectionEnum m in Enum.GetValues(typeof(Coord.ProjectionEnum)))
                foreach (double s in new[] { 1.0, -1.0 })
                {
                    bool oblique = m == Coord.ProjectionEnum.Mecator_Oblique || m == Coord.ProjectionEnum.Mecator_Hotine_Oblique;
                    var p = new QUADATIAProjPars
                    {
                        Lo = D(117), Bo = m == Coord.ProjectionEnum.Mecator ? 0 : D(30 * s), B1 = oblique ? D(20) : D(25 * s),
                        B2 = oblique ? D(10) : D(35 * s), Ko = 0.9996, NF = 1000, EF = 500000, PH = m == Coord.ProjectionEnum.Guass_Userdefine ? 300 : 0
                    };
                    foreach (double b in new[] { 29.0, 31.5 })
                    {
                        double B = D(b * s), L = D(119.8), H = 50, x = 0, y = 0, B2 = 0, L2 = 0, H2 = 0;
                        Coord.Btox(m, 6378137, 298.257223563, p, B, L, ref H, ref x, ref y, true, true);
                        Coord.xtoB(m, 6378137, 298.257223563, p, x, y, H, ref B2, ref L2, ref H2, true, true);
                        Assert.True(Math.Abs(B2 - B) * 6.4e6 < 1e-3 && Math.Abs(L2 - L) * 6.4e6 < 1e-3, m + " " + s);
                    }
                }
            // Zones come from the rounded central meridian: 120°E is 3° zone 40 and 6° zone 20.
            var z = new QUADATIAProjPars { Lo = D(120), bAdd = true };
            double h0 = 0, zx = 0, zy = 0;
            Coord.Btox(Coord.ProjectionEnum.Guas3, 6378137, 298.257223563, z, D(30), D(120.5), ref h0, ref zx, ref zy, true, true);
            Assert.Equal(40, z.Add);
            Assert.StartsWith("40", zy.ToString());
            Coord.Btox(Coord.ProjectionEnum.Guass6, 6378137, 298.257223563, z, D(30), D(120.5), ref h0, ref zx, ref zy, true, true);
            Assert.Equal(20, z.Add);
            // Back from the grid with no stored zone, the 6° zone's meridian is 6n - 3: 117°E.
            var six = new QUADATIAProjPars { Lo = D(117) };
            double sx = 0, sy = 0, sB = 0, sL = 0, sH = 0;
            Coord.Btox(Coord.ProjectionEnum.Guass6, 6378137, 298.257223563, six, D(30), D(117.5), ref h0, ref sx, ref sy, true, true);
            six.Add = 0;
            Coord.xtoB(Coord.ProjectionEnum.Guass6, 6378137, 298.257223563, six, sx, sy, 0, ref sB, ref sL, ref sH, true, true);
            Assert.Equal(117.5, sL * 180 / Math.PI, 6);
        }

        [Fact]
        public void SevenParameterDatumWithPlaneAndHeightFitConvertsAndBack()
        {
            var temp = Ellipsoids();
            var d = SevenFourHeight();
            d.PolyRegression.Na00 = 1.5; d.PolyRegression.Ea10 = -0.02; d.PolyRegression.Ua00 = 3;
            // Seven parameters, then the polynomial regression (model 4), whose inverse height
            // fit needs B and L first.
            foreach (int mode in new[] { 0, 1, 4, 5 })
            {
                Coord.processingmode = mode % 2;
                d.ConvertModel = mode < 4 ? 1 : 4;
                foreach (var p in new[] { new[] { 31.0, 117.2, 50.0 }, new[] { 30.5, 116.8, 120.0 } })
                {
                    double x = 0, y = 0, h = 0, he = 0, x9 = 0, y9 = 0, h9 = 0, x11 = 0, y11 = 0, h11 = 0, b54 = 0, l54 = 0, h54 = 0, B = 0, L = 0, H = 0;
                    Coord.BLHtoxyh(d, temp, D(p[0]), D(p[1]), p[2], ref x, ref y, ref h);
                    Coord.BLHtoxyh(d, temp, D(p[0]), D(p[1]), p[2], ref x9, ref y9, ref h9, ref he);
                    Coord.BLHtoxyh(d, temp, D(p[0]), D(p[1]), p[2], ref x11, ref y11, ref h11, ref b54, ref l54, ref h54);
                    Assert.Equal(new[] { x, y, h }, new[] { x9, y9, h9 });
                    Assert.Equal(new[] { x, y, h }, new[] { x11, y11, h11 });
                    Coord.xyhtoBLH(d, temp, x, y, h, ref B, ref L, ref H);
                    Assert.InRange(Math.Abs(B - D(p[0])) * 6.4e6, 0, 1e-3);
                    Assert.InRange(Math.Abs(L - D(p[1])) * 6.4e6, 0, 1e-3);
                    Assert.Equal(p[2], H, 3);
                }
            }
            Coord.processingmode = 0;
        }

        [Fact]
        public void EncryptedDatumIsRefusedWhenExpiredOrOnAnotherDevice()
        {
            var temp = Ellipsoids();
            var d = SevenFourHeight();
            d.IsEncrypted = 1;
            d.expirDateYear = 2020; d.expirDateMonth = 1; d.expirDateDay = 1;
            Coord.Now_Year = DateTime.Today.Year; Coord.Now_Month = DateTime.Today.Month; Coord.Now_Day = DateTime.Today.Day;
            Coord.IsMsgBoxShowed = true;
            double x = 0, y = 0, h = 0;
            Coord.BLHtoxyh(d, temp, D(31), D(117), 50, ref x, ref y, ref h);
            Assert.Equal(new[] { -9999.0, -9999, -9999 }, new[] { x, y, h });

            d.IsLimitDevice = true;
            d.LimitedDeviceID = "R100,R200";
            Coord.ReceiverID = "R300";
            x = y = h = 0;
            Coord.BLHtoxyh(d, temp, D(31), D(117), 50, ref x, ref y, ref h);
            Assert.Equal(-9999.0, x);
            Coord.IsEncrypted = 0;
        }

        [Fact]
        public void CalibrationReturnsTheParametersThePointsWereMadeWith()
        {
            Coord.IsEncrypted = 0;
            var temp = Ellipsoids();
            var proj = new QUADATIAProjPars { Lo = D(117) };
            var truth = new QUADATIASevenPar { DX = -15, DY = 150, DZ = 90, WX = 1e-6, WY = -2e-6, WZ = 3e-6, K = 2.5 };
            double[][] pts = { new[] { 31.0, 117.2, 50.0 }, new[] { 30.6, 116.7, 80.0 }, new[] { 31.3, 116.9, 20.0 }, new[] { 30.9, 117.5, 60.0 } };
            foreach (int formula in new[] { 0, 1 })
            {
                Coord.helmertformula = formula;
                var cal = new QUADATIACalusSeven[pts.Length];
                for (int i = 0; i < pts.Length; i++)
                {
                    double X = 0, Y = 0, Z = 0, B = 0, L = 0, H = 0;
                    Coord.BtoX(6378137, 298.257223563, D(pts[i][0]), D(pts[i][1]), pts[i][2], ref X, ref Y, ref Z);
                    Coord.XtoX(Coord.ConvertEnum.Bursa, truth, ref X, ref Y, ref Z);
                    Coord.XtoB(6378245, 298.3, X, Y, Z, ref B, ref L, ref H);
                    cal[i] = new QUADATIACalusSeven { B = D(pts[i][0]), L = D(pts[i][1]), H = pts[i][2], h = H };
                    Coord.Btox(Coord.ProjectionEnum.Guass_Userdefine, 6378245, 298.3, proj, B, L, ref H, ref cal[i].x, ref cal[i].y, true, true);
                }
                var got = new QUADATIASevenPar();
                Assert.True(Coord.GetSevenPar(cal, Coord.ConvertEnum.Bursa, Coord.ProjectionEnum.Guass_Userdefine, proj, 6378137, 298.257223563, 6378245, 298.3, ref got));
                Assert.Equal(truth.DX, got.DX, 2);
                Assert.Equal(truth.DZ, got.DZ, 2);
                Assert.Equal(truth.WZ * 1e6, got.WZ * 1e6, 3);
                Assert.Equal(truth.K, got.K, 3);
            }
            Coord.helmertformula = 0;

            var four = new QUADATIAFourPar { DX = 120.5, DY = -80.25, T = 2e-4, K = 1.00003 };
            var pairs = new QUADATIACalusFour[4];
            for (int i = 0; i < 4; i++)
            {
                double sx = 3400000 + 1000 * i, sy = 500000 + 700 * (i % 3), dx = sx, dy = sy;
                Coord.xtox(four, ref dx, ref dy);
                pairs[i] = new QUADATIACalusFour { SX = sx, SY = sy, DX = dx, DY = dy };
            }
            var gotFour = new QUADATIAFourPar();
            Assert.True(Coord.GetFourPar(pairs, 4, ref gotFour));
            Assert.Equal(four.DX, gotFour.DX, 4);
            Assert.Equal(four.T, gotFour.T, 9);
            Assert.Equal(four.K, gotFour.K, 9);
            // A quarter turn is solved; points that all coincide give no parameters.
            for (int i = 0; i < 4; i++)
            {
                pairs[i].DX = -pairs[i].SY; pairs[i].DY = pairs[i].SX;
            }
            Assert.True(Coord.GetFourPar(pairs, 4, ref gotFour));
            Assert.Equal(Math.PI / 2, gotFour.T, 9);
            Assert.False(Coord.GetFourPar(new[] { pairs[0], pairs[0] }, 2, ref gotFour));

            var hpts = new QUADATIACalusH[5];
            for (int i = 0; i < 5; i++)
            {
                double x = 3400000 + 800 * i, y = 500000 + 1300 * (i % 2) - 400 * i;
                double anomaly = 12 + 2e-5 * (x - 3403200) - 3e-5 * (y - 498400);
                hpts[i] = new QUADATIACalusH { X = x, Y = y, Z = 100 + i, H = 100 + i - anomaly };
            }
            var hpar = new ZHDHFixPar();
            var q = new Algorithm.Matrix(0, 0);
            double rms = 0, sigma = 0;
            Assert.True(Coord.GetHFixPar(hpts, Coord.HFixEnum.Pane, ref hpar, ref q, ref rms, ref sigma));
            Assert.Equal(12, Coord.HFixCalus(Coord.HFixEnum.Pane, hpar, 3403200, 498400), 6);
            Assert.Equal(12.05, Coord.HFixCalus(Coord.HFixEnum.Pane, hpar, 3403200 + 1000, 498400 - 1000), 6);
        }

        [Fact]
        public void QuadraticHeightFitReturnsTheSurfaceOverTensAndFewKilometres()
        {
            foreach (double span in new[] { 90000.0, 3000.0 })
            {
                int n = span > 10000 ? 8 : 9;
                Func<double, double, double> surface = (x, y) =>
                {
                    double u = (x - 3400000) / span, v = (y - 500000) / span;
                    return -4 + 0.3 * u - 0.5 * v + 0.8 * u * u - 0.6 * v * v + 0.4 * u * v;
                };
                var pts = new QUADATIACalusH[n];
                var xs = new double[n];
                var ys = new double[n];
                for (int i = 0; i < n; i++)
                {
                    xs[i] = 3400000 + span * Math.Cos(i * 2.3) * (0.3 + 0.08 * i);
                    ys[i] = 500000 + span * Math.Sin(i * 2.3) * (0.9 - 0.07 * i);
                    pts[i] = new QUADATIACalusH { X = xs[i], Y = ys[i], Z = 50 + i, H = 50 + i - surface(xs[i], ys[i]) };
                }
                var par = new ZHDHFixPar();
                Assert.True(Coord.GetHFixPar(pts, n, Coord.HFixEnum.Curve, ref par));
                for (int i = 0; i < n; i++)
                    Assert.Equal(surface(xs[i], ys[i]), Coord.HFixCalus(Coord.HFixEnum.Curve, par, xs[i], ys[i]), 3);
            }
        }

        static void WriteGrid(string path, double west, double south, double step, int cols, int rows, Func<double, double, double[]> value)
        {
            using (var w = new BinaryWriter(File.Create(path)))
            {
                foreach (double v in new[] { west, west + step * (cols - 1), south, south + step * (rows - 1), step, step })
                    w.Write(v);
                for (int r = 0; r < rows; r++)
                    for (int c = 0; c < cols; c++)
                        foreach (double v in value(west + c * step, south + r * step))
                            w.Write(v);
                w.Write(0.0);
                w.Write(0.0);
            }
        }

        [Fact]
        public void GeoidAndPlaneGridsCorrectThePosition()
        {
            Coord.IsEncrypted = 0;
            string geo = Path.Combine(Path.GetDirectoryName(typeof(Coord).Assembly.Location), "GeoPath");
            Directory.CreateDirectory(geo);
            WriteGrid(Path.Combine(geo, "test.grd"), 115, 29, 0.25, 17, 17, (lon, lat) => new[] { 10 + 0.5 * (lat - 30) + 0.25 * (lon - 117) });
            var temp = Ellipsoids();
            var d = new QUADATIADatumPar { ProjModel = 2, HeightModel = 3, HGridFile = "test.grd" };
            d.PPs.Lo = D(117);
            double x = 0, y = 0, h = 0, B = 0, L = 0, H = 0;
            Coord.BLHtoxyh(d, temp, D(31.1), D(117.3), 60, ref x, ref y, ref h);
            Assert.Equal(60 - (10 + 0.55 + 0.075), h, 9);
            Coord.xyhtoBLH(d, temp, x, y, h, ref B, ref L, ref H);
            Assert.Equal(60, H, 6);
            // A geoid grid across the Greenwich meridian, at a point east of it.
            WriteGrid(Path.Combine(geo, "zero.grd"), -2, 50, 0.25, 17, 17, (lon, lat) => new[] { 45 + 0.5 * lon });
            d = new QUADATIADatumPar { ProjModel = 2, HeightModel = 3, HGridFile = "zero.grd" };
            Coord.BLHtoxyh(d, temp, D(51), D(0.5), 60, ref x, ref y, ref h);
            Assert.Equal(60 - 45.25, h, 9);

            string xy = Path.Combine(geo, "plane.grd");
            WriteGrid(xy, 480000, 3400000, 2000, 40, 40, (e, n) => new[] { 0.5 + (e - 480000) * 1e-5, -0.25 });
            d = new QUADATIADatumPar { ProjModel = 2, PaneModel = 3, XYGridFile = "plane.grd" };
            d.PPs.EF = 500000;
            d.PPs.Lo = D(117);
            d.pXYGrid.FilePath = xy;
            double x0 = 0, y0 = 0, h0 = 0;
            var plain = new QUADATIADatumPar { ProjModel = 2 };
            plain.PPs.EF = 500000;
            plain.PPs.Lo = D(117);
            Coord.BLHtoxyh(plain, temp, D(31.1), D(117.3), 60, ref x0, ref y0, ref h0);
            Coord.BLHtoxyh(d, temp, D(31.1), D(117.3), 60, ref x, ref y, ref h);
            Assert.Equal(x0 - 0.25, x, 6);
            Assert.Equal(y0 + 0.5 + (y0 - 480000) * 1e-5, y, 4);
            Assert.Equal(-1, Grid.GridFixXY(d.pXYGrid, 1, 1, ref x0, ref y0));
        }

        [Fact]
        public void AnglesParseAndFormat()
        {
            Assert.Equal(35 + 5 / 60.0, Coord.DMSParser((int)CoordConfig.DMSTypeEnum.DDD_MMMM, "35.0500") * 180 / Math.PI, 12);
            Assert.Equal(-(30 + 15 / 60.0 + 30.5 / 3600), Coord.GetRadian(1, "30:15:30.5S", true) * 180 / Math.PI, 12);
            Assert.Equal("117:30:00.00000E", Coord.Radian2DMS(1, D(117.5), true, false).TrimStart('0'));
            Assert.Equal(0, Coord.DMSParser(1, "bad:text"));
        }

        [Fact]
        public void BaseShiftComposesTheDatumAndTheStationParameters()
        {
            Coord.IsEncrypted = 0;
            var d = new QUADATIADatumPar();
            d.SPs.DX = 100; d.SPs.DY = -50; d.SPs.DZ = 20; d.SPs.K = 1;
            var station = new QUADATIASevenPar { DX = 10, DY = 5, DZ = -2 };
            double X0 = -2400000, Y0 = 4800000, Z0 = 3300000, X1, Y1, Z1;
            Assert.Equal(1, CORSTrans.GetShift("", 6378137, 298.257223563, 6378245, 298.3, d, X0, Y0, Z0, out X1, out Y1, out Z1, station));
            Assert.Equal(X0 + 90 + X0 * 1e-6, X1, 3);
            Assert.Equal(Z0 + 22 + Z0 * 1e-6, Z1, 3);
        }

        [Fact]
        public void TextCipherRoundTrips()
        {
            string s = rand.Encrypt("datum-7 Par", 123.0);
            Assert.NotEqual("datum-7 Par", s);
            Assert.Equal("datum-7 Par", rand.Decrypt(s, 123.0));
        }
    }
}
