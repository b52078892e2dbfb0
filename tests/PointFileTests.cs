using System;
using System.IO;
using BrabeRo.Data;
using QUADATIA.Data;
using Xunit;

namespace QUADATIA.Tests
{
    public class PointFileTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "qd-points-" + Guid.NewGuid().ToString("N"));

        public PointFileTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        static TSStakePoint Stake(string name, double x, string code, string order, bool staked)
        {
            var p = new TSStakePoint { PointName = name, Code = code, Order = order, IsStaked = staked };
            p.Xyh.x = x; p.Xyh.y = x + 1; p.Xyh.h = x + 2;
            return p;
        }

        static TSStakePointCollection TwoStakes()
        {
            var c = new TSStakePointCollection();
            c.Add(Stake("P1", 100.5, "C1", "1", true));
            var rel = Stake("P2", 200.25, "C1", "2", false);
            rel.Relative = true;
            rel.RefPtName[0] = "A"; rel.RefPtName[1] = "B";
            c.Add(rel);
            return c;
        }

        [Fact]
        public void StakeFileSavesLoadsAndAppends()
        {
            var c = TwoStakes();
            c.FileName = Path.Combine(dir, "a.gcd");
            Assert.True(c.SaveFile());
            Assert.True(c.AppendFile(Stake("P3", 3, "C2", "1", false)));

            var back = new TSStakePointCollection { FileName = c.FileName };
            Assert.True(back.LoadFile());
            Assert.Equal(3, back.Count);
            Assert.True(back["P1"].IsStaked);
            Assert.Equal(100.5, back["P1"].Xyh.x);
            Assert.True(back["P2"].Relative);
            Assert.Equal(new[] { "A", "B" }, back["P2"].RefPtName);
            Assert.Equal(2, back["C1", "1"].Length + back["C1", "2"].Length);
            Assert.Null(back["none"]);
            // A copy keeps the point's milestone.
            back["P2"].Milestone = 1250.5;
            Assert.Equal(1250.5, ((TSStakePoint)back["P2"].Clone()).Milestone);
        }

        [Fact]
        public void StakeCsvExportsAndImportsWithoutTheTitleRow()
        {
            var c = TwoStakes();
            string csv = Path.Combine(dir, "a.csv");
            Assert.True(c.ExportCsvFile(csv));
            var back = new TSStakePointCollection();
            Assert.True(back.ImportCsvFile(csv));
            Assert.Equal(2, back.Count);
            // A plain point stays plain; a relative one keeps its references.
            Assert.False(back["P1"].Relative);
            Assert.Equal(new string[2], back["P1"].RefPtName);
            Assert.True(back["P2"].Relative);
            Assert.Equal(new[] { "A", "B" }, back["P2"].RefPtName);
            Assert.Equal(201.25, back["P2"].Xyh.y);
        }

        [Fact]
        public void StakeFileErrorPaths()
        {
            var c = TwoStakes();
            Assert.False(c.ImportCsvFile(Path.Combine(dir, "missing.csv")));
            Assert.Equal(2, c.Count);

            string bad = Path.Combine(dir, "bad.gcd");
            File.WriteAllText(bad, "not a header\nP9,1,2,3\n");
            c.FileName = bad;
            Assert.False(c.LoadFile());
            Assert.Equal(2, c.Count);

            File.WriteAllText(bad, "GCDV0;\nP9,1,2,3\nshort,line\n");
            Assert.True(c.LoadFile());
            Assert.Single(c);

            c.FileName = Path.Combine(dir, "new.gcd");
            Assert.False(c.LoadFile());
            Assert.True(File.Exists(c.FileName));
        }

        [Fact]
        public void StakePointCollectionRoundTripsAndKeepsItsFileOnAMissingImport()
        {
            var c = new StakePointCollection();
            c.Add(Stake("S1", 10, "", "", true));
            c.Add(Stake("S2", 20, "", "", false));
            c.FileName = Path.Combine(dir, "s.stk");
            Assert.True(c.SaveFile());

            Assert.False(c.ImportCsvFile(Path.Combine(dir, "missing.csv")));
            Assert.Equal(Path.Combine(dir, "s.stk"), c.FileName);
            var back = new StakePointCollection { FileName = c.FileName };
            Assert.True(back.LoadFile());
            Assert.Equal(2, back.Count);
            Assert.True(back[0].IsStaked);

            string csv = Path.Combine(dir, "s.csv");
            Assert.True(back.ExportCsvFile(csv));
            var imported = new StakePointCollection();
            Assert.True(imported.ImportCsvFile(csv));
            Assert.Equal(new[] { "S1", "S2" }, new[] { imported[0].PointName, imported[1].PointName });
        }

        [Fact]
        public void ControlPointsParseAndTheHiddenHeaderIsNotMatched()
        {
            Assert.True(TSControlPoint.TryParse(0, "K1,1.5,2.5,3.5,C,O", out TSControlPoint p));
            Assert.Equal(2.5, p.Xyh.y);
            Assert.Equal("O", ((TSControlPoint)p.Clone()).Order);
            Assert.False(TSControlPoint.TryParse(0, "K2,1", out _));

            var c = new TSControlPointCollection();
            c.Add(p);
            c.FileName = Path.Combine(dir, "k.ctl");
            Assert.True(c.SaveFile());
            // The header pattern is a hidden string, so the saved header is not recognised.
            Assert.False(c.LoadFile());
            Assert.Single(c);
        }

        [Fact]
        public void FillDigLineRoundTrips()
        {
            var f = new TSFillDigData { PointName = "F1", Code = "C", Order = "2" };
            f.XyhDesign.x = 10; f.XyhDesign.y = 20; f.XyhDesign.h = 5;
            f.Xyh.x = 9.5; f.Xyh.y = 20.25; f.Xyh.h = 5;
            Assert.Equal("F1,10.00,20.00,5.00,0.50,-0.25,0.00,C,2", f.ToString());
            Assert.True(TSFillDigData.TryParse(0, f.ToString(), out TSFillDigData back));
            Assert.Equal(20.25, back.Xyh.y, 6);
            Assert.Equal("2", back.Order);
            Assert.False(TSFillDigData.TryParse(0, "F2,1,2", out _));
        }
    }
}
