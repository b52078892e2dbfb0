using System.Drawing;
using QUADATIA.UI.Drawing;
using Xunit;

namespace QUADATIA.Tests
{
    public class DrawingTests
    {
        [Fact]
        public void LabColorConvertsWhiteAndRoundTripsAColour()
        {
            LabColor white = LabColor.FromRGB(Color.White);
            Assert.Equal(100, white.L, 3);
            Assert.Equal(0, white.A, 2);
            Assert.Equal(0, white.B, 2);

            Color back = LabColor.ToRGB(LabColor.FromRGB(200, 120, 40));
            Assert.InRange(back.R, 199, 200);
            Assert.InRange(back.G, 119, 120);
            Assert.InRange(back.B, 39, 40);
        }
    }
}
