using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QUADATIA.UI.Controls;
using QUADATIAConfigTool;
using QUADATIAConfigTool.UI.Controls;
using Xunit;

namespace QUADATIA.Tests
{
    /// <summary>
    /// The config tool's product list, time and weekday pickers (006).
    /// </summary>
    public class ConfigToolTests
    {
        [Fact]
        public void ProductListChecksTheFirstProductThenTheOneNamed()
        {
            using (ProductListSel products = new ProductListSel())
            {
                products.LoadProduct(new List<string> { "Rover", "Base", "Static" });
                CustomTreeView tree = products.Controls.OfType<CustomTreeView>().Single();
                CustomTreeNode[] nodes = tree.Nodes.Cast<CustomTreeNode>().ToArray();
                Assert.Equal(new[] { true, false, false }, nodes.Select(n => n.Checked));
                Assert.True(nodes[2].IsLastNode);
                Assert.NotNull(nodes[0].OpenIcon);
                products.CheckNode("Static");
                Assert.Equal(new[] { false, false, true }, nodes.Select(n => n.Checked));
                Assert.Same(nodes[2], tree.checkedNode);
                products.CheckNode("None");
                Assert.DoesNotContain(nodes, n => n.Checked);
            }
        }

        [Fact]
        public void TimePickersStartTogetherAtTheCurrentTime()
        {
            using (TimeSelect time = new TimeSelect())
            {
                DateTimePicker[] pickers = time.Controls.OfType<DateTimePicker>().ToArray();
                Assert.Equal(2, pickers.Length);
                Assert.All(pickers, p => Assert.Equal("HH:mm", p.CustomFormat));
                Assert.InRange((DateTime.Now - pickers[0].Value).TotalSeconds, 0, 10);
                Assert.InRange(Math.Abs((pickers[1].Value - pickers[0].Value).TotalSeconds), 0, 1);
            }
        }

        [Fact]
        public void LeftClicksToggleADayBetweenBlackAndRed()
        {
            using (WeekSet week = new WeekSet())
            {
                Label tuesday = (Label)week.Controls["lb_week2"];
                MethodInfo press = typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic);
                Action<MouseButtons> click = b => press.Invoke(tuesday, new object[] { new MouseEventArgs(b, 1, 5, 5, 0) });
                click(MouseButtons.Left);
                Assert.Equal(Color.Black, tuesday.ForeColor);
                click(MouseButtons.Left);
                Assert.Equal(Color.Red, tuesday.ForeColor);
                click(MouseButtons.Right);
                Assert.Equal(Color.Red, tuesday.ForeColor);
                click(MouseButtons.Left);
                Assert.Equal(Color.Black, tuesday.ForeColor);
            }
        }
    }
}
