using System;
using System.Windows.Forms;


namespace QUADATIA.UI.Controls
{
    /// <summary>
    /// ListView控件
    /// </summary>
    public partial class CustomListView : UserControl
    {
        #region 事件

        #region 鼠标移动事件
        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            ogR1x6XQMG9R4LcRaFp(this, e);
            sGWLQr7kPi = false;
            if (NUnyyFXgo7n61ga7pCg() != MouseButtons.Left)
            {
                return;
            }

            int offset;
            if (g14Lip1eNS == GDC7XLRHTayoG0ioO6.HScrollBar)
            {
                R6mLuIE0fk = true;
                LW9LxicYgB = true;
                // Thumb and content move in opposite directions. The offset is the pointer delta
                // since the last move, and the anchor is updated right away so each event applies
                // only its own delta.
                offset = IUjtHeXiK4fbyfbhp5N(e) - ObRLyjraWK.X;
                ObRLyjraWK.X = IUjtHeXiK4fbyfbhp5N(e);
                // Clamp the thumb to the track. The left limit is the track start plus one arrow
                // width; the right limit is the track end minus an arrow width minus the thumb
                // width.
                if (offset + oO0XQPKNlo() < cYmL5kwaKZ + FbkL408d0m)
                {
                    // The offset is cut to the distance actually travelled, so the drag origin
                    // below advances only as far as the thumb did.
                    offset = cYmL5kwaKZ + FbkL408d0m - oO0XQPKNlo();
                    srPXwmmHb2(cYmL5kwaKZ + FbkL408d0m);
                    // With the thumb at the left stop, the content offset returns to the origin,
                    // showing the first column.
                    RjEL6jLJIZ = cYmL5kwaKZ;
                }
                else if (offset + oO0XQPKNlo() <= cYmL5kwaKZ + JplXOtF4hb() - FbkL408d0m - NJTX1H06Gl())
                {
                    srPXwmmHb2(oO0XQPKNlo() + offset);
                    // The content offset is the thumb position inside the track, scaled by the
                    // ratio QdELExUEEg over the track length minus both arrows, and negated. For
                    // example, a thumb 50 into a 200 track with ratio 600 gives -150.
                    RjEL6jLJIZ = -(oO0XQPKNlo() - cYmL5kwaKZ - FbkL408d0m) * QdELExUEEg / (JplXOtF4hb() - 2 * FbkL408d0m) + cYmL5kwaKZ;
                }
                else
                {
                    offset = cYmL5kwaKZ + JplXOtF4hb() - FbkL408d0m - NJTX1H06Gl() - oO0XQPKNlo();
                    srPXwmmHb2(cYmL5kwaKZ + JplXOtF4hb() - FbkL408d0m - NJTX1H06Gl());
                    // At the right stop, the content is shifted left by exactly the total column
                    // width minus the visible width, so the last column ends at the right edge.
                    RjEL6jLJIZ = cYmL5kwaKZ - (GetColumnsWidth(NwxoZfXlk5reLTR3QsN(FNrX9anjiD()) - 1, FNrX9anjiD()) - JplXOtF4hb());
                }
                xpgLJuUNRb.X += offset;
                HWwI5LXx0bwvWcCNukr(this);
            }
            else if (g14Lip1eNS == GDC7XLRHTayoG0ioO6.VScrollBar)
            {
                iYdLaXTWnv = true;
                R6mLuIE0fk = true;
                offset = sW7UCjX95CAKgMEnKma(e) - ObRLyjraWK.Y;
                ObRLyjraWK.Y = sW7UCjX95CAKgMEnKma(e);
                // The vertical drag follows the same clamp as the horizontal one, but its top
                // limit also subtracts JAUXz2KY33.
                if (vwSXy24Kp6() + offset < tckLpreUs1 - JAUXz2KY33 + FbkL408d0m)
                {
                    offset = tckLpreUs1 - JAUXz2KY33 + FbkL408d0m - vwSXy24Kp6();
                    HA2LHtgeAP = tckLpreUs1;
                    gsZXJlPILG(tckLpreUs1 - JAUXz2KY33 + FbkL408d0m);
                }
                else if (vwSXy24Kp6() + offset <= tckLpreUs1 + PkoXMB96LG() - QjtXN8FrUf() - FbkL408d0m)
                {
                    gsZXJlPILG(vwSXy24Kp6() + offset);
                    // The thumb position is mapped to a content offset over the total row height
                    // (row count times row height). The result is then snapped so the top row
                    // starts on a row boundary.
                    HA2LHtgeAP = tckLpreUs1 - (vwSXy24Kp6() - tckLpreUs1 + 2) * (puULLofmnK * haH7fFXj7Kv79i4BDYJ(PPuXPFye9e())) / (PkoXMB96LG() - 2 * FbkL408d0m + JAUXz2KY33);
                    int scrolled = ShjnSPXn65B3xEs4Ylp(HA2LHtgeAP - tckLpreUs1);
                    ConvertToItemStarty(ref scrolled);
                    HA2LHtgeAP = tckLpreUs1 - scrolled;
                }
                else
                {
                    offset = tckLpreUs1 + PkoXMB96LG() - FbkL408d0m - QjtXN8FrUf() - vwSXy24Kp6();
                    // At the bottom stop, the content offset is the total row height minus the
                    // visible height, so the last row is flush with the bottom.
                    HA2LHtgeAP = tckLpreUs1 - (haH7fFXj7Kv79i4BDYJ(PPuXPFye9e()) * puULLofmnK - PkoXMB96LG());
                    gsZXJlPILG(tckLpreUs1 + i1mLBNdS9C - FbkL408d0m - QjtXN8FrUf() + 1);
                }
                xpgLJuUNRb.Y += offset;
                HWwI5LXx0bwvWcCNukr(this);
            }
            else if (g14Lip1eNS == GDC7XLRHTayoG0ioO6.ColumnResize)
            {
                // The value -1 means no column edge was hit on mouse down. Without this check,
                // indexing zColItems would throw.
                if (mfVLYiP9J0 == -1)
                {
                    return;
                }
                subItem item = zColItems[mfVLYiP9J0];
                // The column width grows by the pointer delta since the last move. The anchor is
                // then moved to the pointer, so the next event adds only new movement.
                YMNLu8XpKDTX95eZu7y(item, cEiTMkXeuVoFGRKB3Hf(item) + (IUjtHeXiK4fbyfbhp5N(e) - xpgLJuUNRb.X));
                xpgLJuUNRb.X += IUjtHeXiK4fbyfbhp5N(e) - xpgLJuUNRb.X;
                QS8XLFj9Rm();
                // If the columns no longer fill the visible width, the layout is recomputed. This
                // can remove or reset the horizontal scroll.
                if (GetColumnsWidth(NwxoZfXlk5reLTR3QsN(FNrX9anjiD()) - 1, FNrX9anjiD()) < JplXOtF4hb())
                {
                    Reposition();
                }
                HWwI5LXx0bwvWcCNukr(this);
            }
            else if (g14Lip1eNS == GDC7XLRHTayoG0ioO6.ItemSelect)
            {
                xpgLJuUNRb.X = IUjtHeXiK4fbyfbhp5N(e);
                xpgLJuUNRb.Y = sW7UCjX95CAKgMEnKma(e);
                sGWLQr7kPi = true;
                HWwI5LXx0bwvWcCNukr(this);
            }
        }

        #endregion

        #region 鼠标抬起事件
        /// <summary>
        /// 鼠标抬起事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            ItuCYmXh0c9APrecQFE(this, e);
            sGWLQr7kPi = false;
            // The resize column is cleared so that a later move without a new mouse down cannot
            // keep resizing.
            mfVLYiP9J0 = -1;
            if (g14Lip1eNS == GDC7XLRHTayoG0ioO6.ItemSelect)
            {
                // The end point is compared with the drag start. Depending on the result,
                // C2HXsE0rxj is called with the start alone, or qXxX2xO0dT is called with both
                // points.
                if (AxRnH5XAaSMhsAV0pZN(xpgLJuUNRb, T9FLnU48AR))
                {
                    C2HXsE0rxj(T9FLnU48AR);
                }
                else
                {
                    qXxX2xO0dT(T9FLnU48AR, xpgLJuUNRb);
                }
                if (REYQXuXRdbPNAqSu0a4(SelectRowIndexList) != 0)
                {
                    BUOLrHb4kI = true;
                }
            }
            // The drag mode is reset before the popups close, so a move event that comes in during
            // cleanup is ignored.
            g14Lip1eNS = GDC7XLRHTayoG0ioO6.None;
            // The popup parts and the selection event are handled only when l4FLw8sg9c is set. The
            // flag is then cleared so they run once per release.
            if (l4FLw8sg9c)
            {
                if (r36LCYVaks != null)
                {
                    Yx2N8SXKyqTo8g5ivQv(r36LCYVaks);
                }
                if (IibLvZtyBn != null)
                {
                    wsQggAXNismdKs3sEIU(IibLvZtyBn);
                }
                if (uGELWEOpgT != null)
                {
                    mnG0d8XzDbrn5frZHXS(uGELWEOpgT);
                }
                if (q2QXDM1xXD != null)
                {
                    tGvogOXbW3stXfqimT3(q2QXDM1xXD, this, new EventArgs());
                }
                l4FLw8sg9c = false;
                HWwI5LXx0bwvWcCNukr(this);
            }
            fixkURXk1OoBBJHm47r(this);
        }
        #endregion

        #region 鼠标点击事件
        /// <summary>
        /// 鼠标点击事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClick(EventArgs e)
        {
            qDZbOw7H7udv0XtO1qj(this, e);
        }
        #endregion

        #region 向上移动
        public void MoveUp(object sender, EventArgs e)
        {
            // When a row is selected, the selection moves and is scrolled into view. At row 0 it
            // stays at 0.
            if (SelectRowIndex != -1)
            {
                if (SelectRowIndex > 0)
                {
                    SelectRowIndex -= 1;
                }
                EnSureVisible(SelectRowIndex);
            }
            else if (haH7fFXj7Kv79i4BDYJ(PPuXPFye9e()) * puULLofmnK > PkoXMB96LG())
            {
                // The thumb travel for one row is the usable track divided by the row count.
                int step = (PkoXMB96LG() + JAUXz2KY33 - 2 * FbkL408d0m) / haH7fFXj7Kv79i4BDYJ(PPuXPFye9e());
                if (vwSXy24Kp6() - step >= tckLpreUs1 - JAUXz2KY33 + FbkL408d0m)
                {
                    // Content moves down by one row height. It is capped at the origin so it
                    // cannot scroll above the first row.
                    HA2LHtgeAP += puULLofmnK;
                    if (HA2LHtgeAP > tckLpreUs1)
                    {
                        HA2LHtgeAP = tckLpreUs1;
                    }
                    // The thumb is placed proportionally to the content offset, then clamped to
                    // the bottom stop below.
                    gsZXJlPILG(tckLpreUs1 - JAUXz2KY33 + FbkL408d0m + ShjnSPXn65B3xEs4Ylp(HA2LHtgeAP - tckLpreUs1) * (JAUXz2KY33 + PkoXMB96LG() - 2 * FbkL408d0m) / (haH7fFXj7Kv79i4BDYJ(PPuXPFye9e()) * puULLofmnK));
                    if (vwSXy24Kp6() > tckLpreUs1 + i1mLBNdS9C - FbkL408d0m - QjtXN8FrUf())
                    {
                        gsZXJlPILG(tckLpreUs1 + i1mLBNdS9C - FbkL408d0m - QjtXN8FrUf());
                    }
                }
                else
                {
                    // If one more step would pass the top stop, both the content and the thumb
                    // snap to the top.
                    HA2LHtgeAP = tckLpreUs1;
                    gsZXJlPILG(tckLpreUs1 - JAUXz2KY33 + FbkL408d0m);
                }
            }
            HWwI5LXx0bwvWcCNukr(this);
        }
        #endregion

        #region 向下移动
        public void MoveDown(object sender, EventArgs e)
        {
            if (SelectRowIndex != -1)
            {
                // The selection stops at the last row index, which is the row count minus 1.
                if (SelectRowIndex < haH7fFXj7Kv79i4BDYJ(PPuXPFye9e()) - 1)
                {
                    SelectRowIndex += 1;
                }
                EnSureVisible(SelectRowIndex);
            }
            else if (haH7fFXj7Kv79i4BDYJ(PPuXPFye9e()) * puULLofmnK > PkoXMB96LG())
            {
                int step = (PkoXMB96LG() + JAUXz2KY33 - 2 * FbkL408d0m) / haH7fFXj7Kv79i4BDYJ(PPuXPFye9e());
                if (vwSXy24Kp6() + step + FbkL408d0m + QjtXN8FrUf() <= PkoXMB96LG() + tckLpreUs1)
                {
                    HA2LHtgeAP -= puULLofmnK;
                    // The content offset is floored at the bottom limit, so the last row cannot
                    // scroll past the bottom edge.
                    if (HA2LHtgeAP < tckLpreUs1 - (haH7fFXj7Kv79i4BDYJ(PPuXPFye9e()) * puULLofmnK - PkoXMB96LG()))
                    {
                        HA2LHtgeAP = tckLpreUs1 - (haH7fFXj7Kv79i4BDYJ(PPuXPFye9e()) * puULLofmnK - PkoXMB96LG());
                    }
                    gsZXJlPILG(tckLpreUs1 - JAUXz2KY33 + FbkL408d0m + ShjnSPXn65B3xEs4Ylp(HA2LHtgeAP - tckLpreUs1) * (JAUXz2KY33 + PkoXMB96LG() - 2 * FbkL408d0m) / (haH7fFXj7Kv79i4BDYJ(PPuXPFye9e()) * puULLofmnK));
                    if (vwSXy24Kp6() > tckLpreUs1 + i1mLBNdS9C - FbkL408d0m - QjtXN8FrUf())
                    {
                        gsZXJlPILG(tckLpreUs1 + i1mLBNdS9C - FbkL408d0m - QjtXN8FrUf());
                    }
                }
                else
                {
                    HA2LHtgeAP = tckLpreUs1 - (haH7fFXj7Kv79i4BDYJ(PPuXPFye9e()) * puULLofmnK - PkoXMB96LG());
                    gsZXJlPILG(tckLpreUs1 + i1mLBNdS9C - FbkL408d0m - QjtXN8FrUf());
                }
            }
            HWwI5LXx0bwvWcCNukr(this);
        }
        #endregion

        #region 向左移动
        public void MoveLeft(object sender, EventArgs e)
        {
            int totalWidth = 0;
            // If there are no columns, the total width stays 0, so no scroll happens.
            if (NwxoZfXlk5reLTR3QsN(loWLRdfsoN) > 0)
            {
                totalWidth = GetColumnsWidth(NwxoZfXlk5reLTR3QsN(FNrX9anjiD()) - 1, FNrX9anjiD());
            }
            if (totalWidth > JplXOtF4hb())
            {
                // The content step JsxLUKt9jV is converted to thumb pixels by the ratio of track
                // length to total column width.
                int step = JsxLUKt9jV * (JplXOtF4hb() - 2 * FbkL408d0m) / totalWidth;
                if (oO0XQPKNlo() - step <= cYmL5kwaKZ + FbkL408d0m)
                {
                    srPXwmmHb2(cYmL5kwaKZ + FbkL408d0m);
                    RjEL6jLJIZ = cYmL5kwaKZ;
                }
                else
                {
                    RjEL6jLJIZ += JsxLUKt9jV;
                    srPXwmmHb2(cYmL5kwaKZ + FbkL408d0m + ShjnSPXn65B3xEs4Ylp(RjEL6jLJIZ - cYmL5kwaKZ) * (JplXOtF4hb() - 2 * FbkL408d0m) / GetColumnsWidth(NwxoZfXlk5reLTR3QsN(FNrX9anjiD()) - 1, FNrX9anjiD()));
                    if (oO0XQPKNlo() > cYmL5kwaKZ + JplXOtF4hb() - FbkL408d0m - NJTX1H06Gl())
                    {
                        srPXwmmHb2(cYmL5kwaKZ + JplXOtF4hb() - FbkL408d0m - NJTX1H06Gl());
                    }
                }
            }
            HWwI5LXx0bwvWcCNukr(this);
        }
        #endregion

        #region 向右移动
        public void MoveRight(object sender, EventArgs e)
        {
            int totalWidth = 0;
            if (NwxoZfXlk5reLTR3QsN(loWLRdfsoN) > 0)
            {
                totalWidth = GetColumnsWidth(NwxoZfXlk5reLTR3QsN(FNrX9anjiD()) - 1, FNrX9anjiD());
            }
            if (totalWidth > JplXOtF4hb())
            {
                int step = JsxLUKt9jV * (JplXOtF4hb() - 2 * FbkL408d0m) / totalWidth;
                if (step + oO0XQPKNlo() <= cYmL5kwaKZ + JplXOtF4hb() - FbkL408d0m - NJTX1H06Gl())
                {
                    // The content moves left by one step, and the thumb is recomputed
                    // proportionally. Unlike MoveLeft, no extra clamp follows, because the branch
                    // test already bounds it.
                    RjEL6jLJIZ -= JsxLUKt9jV;
                    srPXwmmHb2(cYmL5kwaKZ + FbkL408d0m + ShjnSPXn65B3xEs4Ylp(RjEL6jLJIZ - cYmL5kwaKZ) * (JplXOtF4hb() - 2 * FbkL408d0m) / GetColumnsWidth(NwxoZfXlk5reLTR3QsN(FNrX9anjiD()) - 1, FNrX9anjiD()));
                }
                else
                {
                    srPXwmmHb2(cYmL5kwaKZ + JplXOtF4hb() - FbkL408d0m - NJTX1H06Gl());
                    RjEL6jLJIZ = cYmL5kwaKZ - (GetColumnsWidth(NwxoZfXlk5reLTR3QsN(FNrX9anjiD()) - 1, FNrX9anjiD()) - JplXOtF4hb());
                }
            }
            HWwI5LXx0bwvWcCNukr(this);
        }

        #endregion
        #endregion
    }
}
