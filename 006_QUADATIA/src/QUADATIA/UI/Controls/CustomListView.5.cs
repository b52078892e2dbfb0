using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Linq;
using QUADATIA.UI;

namespace QUADATIA.UI.Controls
{
    public partial class CustomListView : UserControl
    {
        //在缓存图片上绘制整个列表
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawContent()
        {
            QS8XLFj9Rm();
            HQuXjVWyFx();
            Graphics g = Graphics.FromImage(cHAXbgd65d);
            Brush back = new SolidBrush(BNOaVFXUm3RQXTeS7WY());
            // The header is drawn one header height above the content top.
            DrawHeader(g, RjEL6jLJIZ, tckLpreUs1 - JAUXz2KY33);
            if (l4FLw8sg9c)
            {
                // Drawn at the right end of the total column width, straddling the header.
                A1Ds9m7eRpeXkCsDOCU(g, back, RjEL6jLJIZ + GetColumnsWidth(mfVLYiP9J0, FNrX9anjiD()), tckLpreUs1 - JAUXz2KY33 / 2, 5, 5);
                g.FillRectangle(back, RjEL6jLJIZ + GetColumnsWidth(mfVLYiP9J0, FNrX9anjiD()), tckLpreUs1 - JAUXz2KY33, 2, JAUXz2KY33);
            }
            if (IsShowScrollbar)
            {
                DrawScrollbars(g, RjEL6jLJIZ, HA2LHtgeAP, cYmL5kwaKZ, tckLpreUs1);
            }
            DrawBorder(g, 0, 0, this.Width, this.Height);
            g.DrawImage(cHAXbgd65d, 0, 0);
            back.Dispose();
            g.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawBorder(Graphics g, int x, int y, int w, int h)
        {
            switch (aDfLX56Kl2)
            {
                // No border means nothing is drawn.
                case BorderStyle.None:
                    return;

                case BorderStyle.FixedSingle:
                    Pen border = new Pen(DkBCHv7jpOK8gyeQ0WP()); //单线边框
                    g.DrawRectangle(border, x, y, w, h);
                    border.Dispose();
                    return;

                case BorderStyle.Fixed3D:
                    Pen pen = new Pen(FqCD8UXFx7byrWPRpSI()); //外框
                    Pen penLine = new Pen(rsTepoXW8l4QfnEJmIx()); //内框，形成立体效果
                    g.DrawRectangle(pen, x, y, w, h);
                    // The inner rectangle is inset one pixel on each side so the two outlines sit
                    // next to each other and give a raised look.
                    g.DrawRectangle(penLine, x + 1, y + 1, w - 2, h - 2);
                    pen.Dispose();
                    penLine.Dispose();
                    return;
            }
        }

        //填充矩形并绘制四条边线
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawColumn(Graphics g, int x, int y, int width, int height, Color c1, Color c2)
        {
            Pen pen = new Pen(c2);
            Brush back = new SolidBrush(c1);
            g.FillRectangle(back, x, y, width, height);
            // Lines start and end one pixel in from each corner, which leaves the corners open.
            // The right and bottom lines sit one pixel past the filled area.
            g.DrawLine(pen, x + 1, y, x + width - 1, y);
            g.DrawLine(pen, x + 1, y + height, x + width - 1, y + height);
            g.DrawLine(pen, x, y + 1, x, y + height - 1);
            g.DrawLine(pen, x + width, y + 1, x + width, y + height - 1);
            pen.Dispose();
            back.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawHeader(Graphics g, int x, int y)
        {
            Brush brush = new SolidBrush(DkBCHv7jpOK8gyeQ0WP());
            Pen bordLine = new Pen(FqCD8UXFx7byrWPRpSI());
            Brush back = new SolidBrush(xwul5d7RTL63QgcGos6());

            g.FillRectangle(back, cYmL5kwaKZ, tckLpreUs1 - JAUXz2KY33, JplXOtF4hb(), JAUXz2KY33);
            g.DrawRectangle(bordLine, cYmL5kwaKZ, tckLpreUs1 - JAUXz2KY33, JplXOtF4hb(), JAUXz2KY33);
            for (int c = 0; c < loWLRdfsoN.Count; c++)
            {
                DrawColumn(g, x, y, cEiTMkXeuVoFGRKB3Hf(loWLRdfsoN[c]), JAUXz2KY33 - 1, tBxLTfm4YE, GLLLPUWSt5);
                //列宽太小时不绘制标题文字
                if (cEiTMkXeuVoFGRKB3Hf(FNrX9anjiD()[c]) > 3)
                {
                    // Clamps the text height at zero when the header is shorter than 3 pixels.
                    RectangleF r = new RectangleF(x + 2, y + 2, cEiTMkXeuVoFGRKB3Hf(loWLRdfsoN[c]) - 3, JAUXz2KY33 - 3 > 0 ? JAUXz2KY33 - 3 : 0);
                    g.DrawString(K8AIXB7177Btnj91GWn(loWLRdfsoN[c]), this.Font, brush, r);
                }
                x += cEiTMkXeuVoFGRKB3Hf(loWLRdfsoN[c]);
            }

            brush.Dispose();
            bordLine.Dispose();
            back.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawContent(Graphics g, int l, int offset, int x, int t)
        {
            Pen penLine = new Pen(FqCD8UXFx7byrWPRpSI());
            //可显示的行数
            int rows = i1mLBNdS9C / puULLofmnK + (i1mLBNdS9C % puULLofmnK > 0 ? 1 : 0);
            //第一个可见行
            int first = ShjnSPXn65B3xEs4Ylp(offset - t) / puULLofmnK;
            // Starts the first row above the top edge by the part of a row that has scrolled out,
            // so that row shows partly cut off. With a scroll of 45 and 20-pixel rows, the first
            // row is 2 and drawing starts at t - 5.
            int row2 = t - ShjnSPXn65B3xEs4Ylp(offset - t) % puULLofmnK;
            Brush selectBack = new SolidBrush(TXBykr7BUd8dN2Ty2ww());
            Brush backg = new SolidBrush(this.BackColor);

            //背景色
            for (int r = 0; r < rows; r++)
            {
                // Rows past the end of the item list get no background. row2 only advances for
                // rows that exist.
                if (first + r < PPuXPFye9e().Count && PPuXPFye9e().Count > 0)
                {
                    if (SelectRowIndexList.Contains(r + first))
                    {
                        g.FillRectangle(selectBack, x, row2, trVL3i3h6l, puULLofmnK);
                    }
                    else if (ar7qsHXCodeaQ2diNb7(hpXHs57FpauhbLdBmWM(PPuXPFye9e()[first + r]), this.BackColor))
                    {
                        backg = new SolidBrush(hpXHs57FpauhbLdBmWM(PPuXPFye9e()[first + r]));
                        g.FillRectangle(backg, x, row2, trVL3i3h6l, puULLofmnK);
                    }
                    row2 += puULLofmnK;
                }
            }
            selectBack.Dispose();
            backg.Dispose();

            //表格线
            if (GridLine)
            {
                int right = x + trVL3i3h6l;
                row2 = t - ShjnSPXn65B3xEs4Ylp(offset - t) % puULLofmnK;
                for (int v = 0; v < rows; v++)
                {
                    // Moves down before drawing, so each line marks the bottom edge of a row
                    // rather than its top.
                    row2 += puULLofmnK;
                    g.DrawLine(penLine, x, row2, right, row2);
                }

                //绘制表格内部的垂直分割线
                int bottom = t + i1mLBNdS9C;
                int column = l;
                for (int c = 0; c < loWLRdfsoN.Count; c++)
                {
                    column += cEiTMkXeuVoFGRKB3Hf(loWLRdfsoN[c]);
                    g.DrawLine(penLine, column, t, column, bottom);
                }
            }

            //绘制单元格文字
            row2 = t + 1 - ShjnSPXn65B3xEs4Ylp(offset - t) % puULLofmnK;
            Brush backSelectText = new SolidBrush(DkBCHv7jpOK8gyeQ0WP());
            for (int z = 0; z < rows; z++)
            {
                // Stops at the last item, so an empty list draws no text.
                if (first + z >= PPuXPFye9e().Count)
                {
                    break;
                }
                // Selected rows use a different text colour from the others.
                if (SelectRowIndexList.Contains(z + first))
                {
                    backSelectText = new SolidBrush(rsTepoXW8l4QfnEJmIx());
                }
                else
                {
                    backSelectText = new SolidBrush(DkBCHv7jpOK8gyeQ0WP());
                }

                int textX = l + 2;
                for (int c = 0; c < loWLRdfsoN.Count && c < PPuXPFye9e()[first + z].SubItems.Count; c++)
                {
                    if (cEiTMkXeuVoFGRKB3Hf(FNrX9anjiD()[c]) > 3)
                    {
                        RectangleF rect = new RectangleF(textX + 2, row2 + 2, cEiTMkXeuVoFGRKB3Hf(FNrX9anjiD()[c]) - 3, puULLofmnK - 3 > 0 ? puULLofmnK - 3 : 0);
                        g.DrawString(GjvPhO7vqCNBeqwZKHC(PPuXPFye9e()[first + z].SubItems[c]), this.Font, backSelectText, rect);
                    }
                    //所有列都要添加宽度
                    textX += cEiTMkXeuVoFGRKB3Hf(loWLRdfsoN[c]);
                }
                row2 += puULLofmnK;
            }
            backSelectText.Dispose();
            penLine.Dispose();
        }

        //绘制水平和垂直滚动条
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawScrollbars(Graphics g, int l, int t, int x, int y)
        {
            Pen darkPen = new Pen(N3KstB7SmCyUGlXhkQV());
            Pen lightPen = new Pen(V6gnY77Dx1vxmPZGODN());
            Brush brush = new SolidBrush(dDSnoa7rRPIYc4Nrna2());

            //滚动条轨道
            g.FillRectangle(brush, x, y + i1mLBNdS9C, trVL3i3h6l + FbkL408d0m, FbkL408d0m);
            // The vertical track runs from the top of the header down through the content and the
            // horizontal bar's height, covering the bottom-right corner.
            g.FillRectangle(brush, x + trVL3i3h6l, y - JAUXz2KY33, FbkL408d0m, JAUXz2KY33 + i1mLBNdS9C + FbkL408d0m);

            //水平滚动条
            g.DrawLine(darkPen, x, y + i1mLBNdS9C, x + trVL3i3h6l, y + i1mLBNdS9C);
            g.DrawLine(lightPen, x, y + i1mLBNdS9C + FbkL408d0m, x + trVL3i3h6l, y + i1mLBNdS9C + FbkL408d0m);
            g.DrawImage(Tg2HoP7q2RHCoF1Jcfp(), x, y + i1mLBNdS9C);
            // Places the second arrow image one scrollbar width in from the right end of the
            // track, matching the square track height.
            g.DrawImage(o5H7HO7MgticvhSGq0A(), x + trVL3i3h6l - FbkL408d0m, y + i1mLBNdS9C);
            // Draws the thumb only when its size is positive, so nothing is drawn when no thumb is
            // shown.
            if (NJTX1H06Gl() > 0)
            {
                DrawColumn(g, x + oO0XQPKNlo(), y + i1mLBNdS9C, NJTX1H06Gl(), FbkL408d0m - 1, nwQLAL7fmk, ObhL91xHUT);
            }

            //垂直滚动条
            g.DrawLine(darkPen, x + trVL3i3h6l, y - JAUXz2KY33, x + trVL3i3h6l, y + i1mLBNdS9C);
            g.DrawLine(lightPen, x + trVL3i3h6l + FbkL408d0m, y - JAUXz2KY33, x + trVL3i3h6l + FbkL408d0m, y + i1mLBNdS9C);
            g.DrawImage(vDta397fPcRGvCaYY4H(), x + trVL3i3h6l, y - JAUXz2KY33);
            g.DrawImage(u2Md3y7YG2CTYY6mJJU(), x + trVL3i3h6l, y + i1mLBNdS9C - FbkL408d0m);
            if (QjtXN8FrUf() > 0)
            {
                DrawColumn(g, x + trVL3i3h6l, y - JAUXz2KY33 + vwSXy24Kp6(), FbkL408d0m - 1, QjtXN8FrUf(), nwQLAL7fmk, ObhL91xHUT);
            }

            darkPen.Dispose();
            lightPen.Dispose();
            brush.Dispose();
        }

        //检查点是否落在矩形区域中
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CharEntry(Point c, Rectangle e)
        {
            // All four edges are inclusive, so a point exactly on Right or Bottom counts as
            // inside.
            if (c.Y >= e.Top)
            {
                if (c.X <= e.Right)
                {
                    if (c.X >= e.Left)
                    {
                        if (c.Y <= e.Bottom)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
