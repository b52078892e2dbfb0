using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Drawing.Drawing2D;

using QUADATIA.UI.Controls;


namespace QUADATIA.UI.Controls
{
    public partial class CustomListView : UserControl
    {
        #region << Private Methods >>
        /// <summary>
        /// 自动调整表头大小。
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void AdjustHeaderSize()
        {
            int i = 0;
            foreach (subItem si in FNrX9anjiD())
            {
                i += si.Width;
            }

            // Total width that fits, or no columns at all, leaves GkcLmbBueG at zero.
            if (i <= trVL3i3h6l || i <= 0)
            {
                GkcLmbBueG = 0;
            }
            else
            {
                // Columns are wider than the area, so this value is scaled by area over total
                // width after taking two FbkL408d0m margins off. For example, 400 * (400 - 2 * 10)
                // / 800 gives 190.
                kCOXfrB86w(trVL3i3h6l * (trVL3i3h6l - 2 * FbkL408d0m) / i);
                // If the new size pushes past the right edge, step back by exactly the overshoot
                // so the end lands on the limit.
                if (oO0XQPKNlo() + NJTX1H06Gl() > cYmL5kwaKZ + JplXOtF4hb() - FbkL408d0m)
                {
                    srPXwmmHb2(oO0XQPKNlo() - (oO0XQPKNlo() + NJTX1H06Gl() - (cYmL5kwaKZ + JplXOtF4hb() - FbkL408d0m)));
                }
            }

            // The stored total never drops below vVX7BrXaOAN56vt3HaM(this).
            QdELExUEEg = i;

            this.QdELExUEEg = this.QdELExUEEg < vVX7BrXaOAN56vt3HaM(this) ? vVX7BrXaOAN56vt3HaM(this) : this.QdELExUEEg;

            // The flag is true only when GkcLmbBueG is positive.
            if (GkcLmbBueG > 0)
            {
                R6mLuIE0fk = true;
            }
            else
            {
                R6mLuIE0fk = false;
            }

            // When l4FLw8sg9c is set, the sizes are still updated but none of the three follow-up
            // calls below run.
            if (l4FLw8sg9c)
            {
                return;
            }

            if (IibLvZtyBn != null)
            {
                wsQggAXNismdKs3sEIU(IibLvZtyBn);
            }

            if (r36LCYVaks != null)
            {
                Yx2N8SXKyqTo8g5ivQv(r36LCYVaks);
            }

            if (uGELWEOpgT != null)
            {
                mnG0d8XzDbrn5frZHXS(uGELWEOpgT);
            }
        }

        /// <summary>
        /// 自动调整项大小
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void AdjustItemSize()
        {
            int l = haH7fFXj7Kv79i4BDYJ(PPuXPFye9e());

            // Keep the previous wcyL2rWf72 so that the position below can be shifted by how much
            // it changed.
            int e = wcyL2rWf72;

            // Both the total height and the row count must be positive here, which also keeps the
            // divisor from being zero.
            if (l * puULLofmnK > i1mLBNdS9C && l * puULLofmnK > 0)
            {
                hRDX8oSQXY(i1mLBNdS9C * (i1mLBNdS9C + JAUXz2KY33 - 2 * FbkL408d0m) / (l * puULLofmnK));
            }
            else
            {
                wcyL2rWf72 = 0;
            }

            // A previous value of zero means there is nothing to shift from.
            if (e != 0)
            {
                gsZXJlPILG(vwSXy24Kp6() - (wcyL2rWf72 - e));
            }

            // Maps the current position back to a start offset relative to tckLpreUs1. The divisor
            // can be zero when PkoXMB96LG() equals 2 * FbkL408d0m - JAUXz2KY33.
            HA2LHtgeAP = tckLpreUs1 - (vwSXy24Kp6() - tckLpreUs1 + 2) * (puULLofmnK * haH7fFXj7Kv79i4BDYJ(PPuXPFye9e())) / (PkoXMB96LG() - 2 * FbkL408d0m + JAUXz2KY33);

            // Content height is the row count times the row height puULLofmnK. For example, 25
            // rows * 20 gives 500.
            EqTLgANQHI = haH7fFXj7Kv79i4BDYJ(Om5LjX46OT) * puULLofmnK;

            // Take the offset from tckLpreUs1, let ConvertToItemStarty adjust it, then rebuild the
            // start from it.
            int dvalue = ShjnSPXn65B3xEs4Ylp(HA2LHtgeAP - tckLpreUs1);
            ConvertToItemStarty(ref dvalue);
            HA2LHtgeAP = tckLpreUs1 - dvalue;

            if (EqTLgANQHI > PkoXMB96LG())
            {
                iYdLaXTWnv = true;
            }
            else
            {
                iYdLaXTWnv = false;
            }

            if (IibLvZtyBn != null)
            {
                wsQggAXNismdKs3sEIU(IibLvZtyBn);
            }

            if (paiLIGc43i != null)
            {
                QS2Tdh7PyhhygdY6kSM(paiLIGc43i);
            }

            if (q2QXDM1xXD != null)
            {
                tGvogOXbW3stXfqimT3(q2QXDM1xXD, this, new EventArgs());
            }
        }
        #endregion

        #region << Public Methods >>
        /// <summary>
        /// 定位到指定的项
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void EnSureVisible(int index)
        {
            // An out-of-range index is ignored with no exception and no redraw.
            if (index < 0 || index >= haH7fFXj7Kv79i4BDYJ(PPuXPFye9e()))
            {
                return;
            }

            // The row starts above the visible area, so its top is aligned with the top edge.
            if (ShjnSPXn65B3xEs4Ylp(HA2LHtgeAP - tckLpreUs1) > index * puULLofmnK)
            {
                HA2LHtgeAP = tckLpreUs1 - index * puULLofmnK;
                // The second value is scaled by (count * row height), which is zero on an empty
                // list. That cannot happen here because of the range check above.
                gsZXJlPILG(tckLpreUs1 - JAUXz2KY33 + FbkL408d0m + ShjnSPXn65B3xEs4Ylp(HA2LHtgeAP - tckLpreUs1) * (tckLpreUs1 + PkoXMB96LG() - 2 * FbkL408d0m) / (haH7fFXj7Kv79i4BDYJ(PPuXPFye9e()) * puULLofmnK));
            }
            else if ((index + 1) * puULLofmnK > ShjnSPXn65B3xEs4Ylp(HA2LHtgeAP - tckLpreUs1) + PkoXMB96LG())
            {
                HA2LHtgeAP = tckLpreUs1 + PkoXMB96LG() - (index + 1) * puULLofmnK;
                gsZXJlPILG(tckLpreUs1 - JAUXz2KY33 + FbkL408d0m + ShjnSPXn65B3xEs4Ylp(HA2LHtgeAP - tckLpreUs1) * (tckLpreUs1 + PkoXMB96LG() - 2 * FbkL408d0m) / (haH7fFXj7Kv79i4BDYJ(PPuXPFye9e()) * puULLofmnK));
            }
            else
            {
                // The row is already fully visible, so nothing moves and nothing is redrawn.
                return;
            }

            HWwI5LXx0bwvWcCNukr(this);
        }

        /// <summary>
        /// 重新绘制滚动条，一般用于改变表头对象后执行。
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Reposition()
        {
            // Scroll offsets go back to their origins and both selections are cleared before the
            // redraw.
            RjEL6jLJIZ = cYmL5kwaKZ;
            HA2LHtgeAP = tckLpreUs1;
            SelectColumnIndex = -1;
            SelectRowIndex = -1;
            srPXwmmHb2(cYmL5kwaKZ + FbkL408d0m);
            gsZXJlPILG(tckLpreUs1 - JAUXz2KY33 + FbkL408d0m);
            wcyL2rWf72 = 0;
            HWwI5LXx0bwvWcCNukr(this);
        }
        #endregion

        #region << Porerties >>
        /// <summary>
        /// 设置或获取列表头
        /// </summary>
        /// <param name="i">列数，从0开始</param>
        /// <returns></returns>
        public string this[int i]
        {
            get
            {
                // Only the upper bound is checked here.
                if (i >= NwxoZfXlk5reLTR3QsN(loWLRdfsoN))
                {
                    throw new ArgumentOutOfRangeException("i", "要查找的行小于添加的行数。");
                }

                return (string)K8AIXB7177Btnj91GWn(loWLRdfsoN[i]);
            }
            set
            {
                if (i >= NwxoZfXlk5reLTR3QsN(loWLRdfsoN))
                {
                    throw new ArgumentOutOfRangeException("i", "要查找的行小于添加的行数。");
                }
                else
                {
                    vvsN0m7suiJpubxpYfg(loWLRdfsoN[i], value);
                }
                // Header text changes layout, so sizes are recomputed before the redraw.
                AdjustHeaderSize();
                HWwI5LXx0bwvWcCNukr(this);
            }
        }

        /// <summary>
        /// 设置或获取指定行列的文本
        /// </summary>
        /// <param name="i">行数，从0开始</param>
        /// <param name="j">列数，从0开始</param>
        /// <returns></returns>
        public string this[int i, int j]
        {
            get
            {
                if (i >= haH7fFXj7Kv79i4BDYJ(Om5LjX46OT))
                {
                    throw new ArgumentOutOfRangeException(i.ToString(), (string)ymGo3J7Xa57MNhZEHrf(i.ToString(), "的行索引未查找到对应的行"));
                }
                if (j >= twHn2a77MnPwKuk5mDQ(Om5LjX46OT[i].SubItems))
                {
                    throw new ArgumentOutOfRangeException(j.ToString(), (string)ymGo3J7Xa57MNhZEHrf(j.ToString(), "的行索引未查找到对应的行"));
                }
                return (string)GjvPhO7vqCNBeqwZKHC(Om5LjX46OT[i].SubItems[j]);
            }
            set
            {

                if (i >= haH7fFXj7Kv79i4BDYJ(Om5LjX46OT))
                {
                    throw new ArgumentOutOfRangeException(i.ToString(), (string)ymGo3J7Xa57MNhZEHrf(i.ToString(), "的行索引未查找到对应的行"));
                }
                else if (j >= twHn2a77MnPwKuk5mDQ(Om5LjX46OT[i].SubItems))
                {
                    throw new ArgumentOutOfRangeException(j.ToString(), (string)ymGo3J7Xa57MNhZEHrf(j.ToString(), "的行索引未查找到对应的行"));
                }
                else
                {
                    p6pGiW7IhkZPKJTRil2(Om5LjX46OT[i].SubItems[j], value);
                }
                // Row sizes are recomputed before the redraw.
                AdjustItemSize();
                HWwI5LXx0bwvWcCNukr(this);
            }
        }

        /// <summary>
        /// 获取行项目数。
        /// </summary>
        public int LvItemCount
        {
            get
            {
                return haH7fFXj7Kv79i4BDYJ(Om5LjX46OT);
            }
        }
        #endregion

        #region << LvItems处理 >>
        /// <summary>
        /// 移除指定索引处的行项目。
        /// </summary>
        /// <param name="index"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void RemoveAt(int index)
        {
            Om5LjX46OT.RemoveAt(index);

            // dsPL0sG6Yf holds 0, h, 2h and so on, one entry per row, so dropping the last entry
            // keeps the sequence matching the new row count whichever row was removed.
            dsPL0sG6Yf.RemoveAt(dsPL0sG6Yf.Count - 1);
            AdjustItemSize();
            HWwI5LXx0bwvWcCNukr(this);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void RemoveRange(int index, int count)
        {
            Om5LjX46OT.RemoveRange(index, count);
            // Removes the same number of entries from the end, for the same reason as single
            // removal.
            dsPL0sG6Yf.RemoveRange(dsPL0sG6Yf.Count - count, count);

            // The row selection is cleared when count is at least the number of rows left.
            if (count >= haH7fFXj7Kv79i4BDYJ(Om5LjX46OT))
            {
                SelectRowIndex = -1;
            }

            AdjustItemSize();
            HWwI5LXx0bwvWcCNukr(this);
        }

        /// <summary>
        /// 移除指定的行项目。
        /// </summary>
        /// <param name="item"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Remove(CustomListViewItem item)
        {
            Om5LjX46OT.Remove(item);

            dsPL0sG6Yf.RemoveAt(dsPL0sG6Yf.Count - 1);
            AdjustItemSize();
            HWwI5LXx0bwvWcCNukr(this);
        }

        /// <summary>
        /// 添加行项目。
        /// </summary>
        /// <param name="item"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Add(CustomListViewItem item)
        {
            Om5LjX46OT.Add(item);

            // The first entry is 0, and each following entry is the previous one plus the row
            // height puULLofmnK.
            if (dsPL0sG6Yf.Count == 0)
            {
                dsPL0sG6Yf.Add(0);
            }
            else
            {
                dsPL0sG6Yf.Add(dsPL0sG6Yf[dsPL0sG6Yf.Count - 1] + puULLofmnK);
            }
            AdjustItemSize();
            HWwI5LXx0bwvWcCNukr(this);
        }

        /// <summary>
        /// 添加一个List列表。
        /// </summary>
        /// <param name="items"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Add(List<CustomListViewItem> items)
        {
            Om5LjX46OT.AddRange(items);

            if (dsPL0sG6Yf.Count == 0)
            {
                dsPL0sG6Yf.Add(0);
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    dsPL0sG6Yf.Add(dsPL0sG6Yf[dsPL0sG6Yf.Count - 1] + puULLofmnK);
                }
            }

            AdjustItemSize();

            // The list overload only invalidates rather than calling HWwI5LXx0bwvWcCNukr.
            Invalidate();
        }

        /// <summary>
        /// 在指定的自定义列表视图项索引处插入 CustomListViewItem。
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Insert(int index, CustomListViewItem item)
        {
            // A negative index appends instead of inserting.
            if (index >= 0)
            {
                Om5LjX46OT.Insert(index, item);
            }
            else
            {
                Om5LjX46OT.Add(item);
            }

            if (dsPL0sG6Yf.Count == 0)
            {
                dsPL0sG6Yf.Insert(0, 0);
            }
            else
            {
                // The offset list grows at the end whatever the insert position, because its
                // values depend only on how many rows there are.
                dsPL0sG6Yf.Add(dsPL0sG6Yf[dsPL0sG6Yf.Count - 1] + puULLofmnK);
            }

            AdjustItemSize();
            HWwI5LXx0bwvWcCNukr(this);
        }
        #endregion

        #region << Column >>
        /// <summary>
        /// 添加列表头。
        /// </summary>
        /// <param name="item"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void AddColHeader(subItem item)
        {
            // The passed item is modified in place: its width is multiplied by zA0XtHMj46 and
            // truncated. For example, 100 * 1.25 gives 125. Passing the same instance twice scales
            // it twice.
            item.Width = (int)(item.Width * zA0XtHMj46);
            FNrX9anjiD().Add(item);
            AdjustHeaderSize();
            HWwI5LXx0bwvWcCNukr(this);
        }

        /// <summary>
        /// 添加标题栏。
        /// </summary>
        /// <param name="items"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void AddColHeader(List<subItem> items)
        {
            foreach (subItem item in items)
            {
                // Each header is scaled and added before a single size recomputation.
                item.Width = (int)(item.Width * zA0XtHMj46);
                FNrX9anjiD().Add(item);
            }
            AdjustHeaderSize();
            Invalidate();
        }

        /// <summary>
        /// 清除ColHeader
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void ColClear()
        {
            HL52Y7Xomgy4xmYYXF5(loWLRdfsoN);
            // Recomputing after the clear resets GkcLmbBueG to zero, because the total width
            // becomes 0.
            AdjustHeaderSize();
        }

        /// <summary>
        /// 清除表格。
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void ItemsClear()
        {
            HUIVqrXyG01k3gxCaY2(Om5LjX46OT);
            xhtc1eXTPoUVBPVAsNY(EmrL1m2LIo);
            AdjustItemSize();
        }
        #endregion
    }
}
