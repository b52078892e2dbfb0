/*
 * Wraps a list of RCPoint values and keeps a running bounding box of their x and y coordinates.
 * Add widens the box incrementally through GetBound(pt), while the indexer setter and AddRange
 * rescan every point with GetBound(). Remove and RemoveAt rescan only when the removed point's x
 * or y equalled a current bound, and they zero the box once the list is empty; Clear does the same
 * reset. The h value never affects the bounds.
 */
using System;
using System.Collections.Generic;
namespace QUADATIA.UI.Controls
{
    public class RCPointCollection : IEnumerable<RCPoint>
    {
        private List<RCPoint> m_Points;
        private double m_Xmax;
        private double m_Xmin;
        private double m_Ymax;
        private double m_Ymin;
        public double Xmax
        {
            get
            {
                return m_Xmax;
            }
        }
        public double Xmin
        {
            get
            {
                return m_Xmin;
            }
        }
        public double Ymax
        {
            get
            {
                return m_Ymax;
            }
        }
        public double Ymin
        {
            get
            {
                return m_Ymin;
            }
        }
        public int Count
        {
            get
            {
                return m_Points.Count;
            }
        }
        public RCPoint this[int index]
        {
            get
            {
                return m_Points[index];
            }
            set
            {
                m_Points[index] = value;
                // The replaced point may have held a bound, so every point is rescanned rather
                // than the new one merged in.
                GetBound();
            }
        }
        public void Add(RCPoint pt)
        {
            m_Points.Add(pt);
            GetBound(pt);
        }
        public void AddRange(IEnumerable<RCPoint> collection)
        {
            m_Points.AddRange(collection);
            GetBound();
        }
        public void Remove(RCPoint pt)
        {
            m_Points.Remove(pt);
            // Only a point lying on an edge can shrink the box; e.g. from (1,5),(3,2), removing
            // (3,2) matches Xmax and Ymin, and the rescan gives Xmin=Xmax=1 and Ymin=Ymax=5.
            if (pt.x == m_Xmax || pt.x == m_Xmin || pt.y == m_Ymax || pt.y == m_Ymin)
            {
                GetBound();
            }
            // GetBound() leaves the bounds untouched when no points remain, so they are reset to
            // zero here.
            if (Count == 0)
            {
                m_Xmax = m_Xmin = m_Ymax = m_Ymin = 0;
            }
        }
        public void RemoveAt(int index)
        {
            RCPoint pt = this[index];
            m_Points.RemoveAt(index);
            if (pt.x == m_Xmax || pt.x == m_Xmin || pt.y == m_Ymax || pt.y == m_Ymin)
            {
                GetBound();
            }
            if (Count == 0)
            {
                m_Xmax = m_Xmin = m_Ymax = m_Ymin = 0;
            }
        }
        public void Clear()
        {
            m_Points.Clear();
            m_Xmax = m_Xmin = m_Ymax = m_Ymin = 0;
        }
        public int IndexOf(RCPoint pt)
        {
            return m_Points.IndexOf(pt);
        }
        public int IndexOf(RCPoint pt, int index)
        {
            return m_Points.IndexOf(pt, index);
        }
        public void Sort()
        {
            // RCPoint has no order of its own; the points are put in order of x.
            m_Points.Sort((a, b) => a.x.CompareTo(b.x));
        }
        public IEnumerator<RCPoint> GetEnumerator()
        {
            return m_Points.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_Points.GetEnumerator();
        }
        public void GetBound()
        {
            // Despite its name, the flag stays false until the first point is seen; that point
            // seeds all four bounds, and later points only widen them. An empty list leaves the
            // fields as they were.
            bool isFirst=false;
            using (IEnumerator<RCPoint> e = GetEnumerator())
            {
                while (e.MoveNext())
                {
                    RCPoint pt=e.Current;
                    m_Xmax = isFirst ? (Math.Max(m_Xmax, pt.x)) : pt.x;
                    m_Xmin = isFirst ? (Math.Min(m_Xmin, pt.x)) : pt.x;
                    m_Ymax = isFirst ? (Math.Max(m_Ymax, pt.y)) : pt.y;
                    m_Ymin = isFirst ? (Math.Min(m_Ymin, pt.y)) : pt.y;
                    isFirst = true;
                }
            }
        }
        public void GetBound(RCPoint pt)
        {
            // The point just added is the only one, so it replaces any bounds left from before
            // instead of being merged with them.
            if (Count == 1)
            {
                m_Xmin=m_Xmax=pt.x;
                m_Ymax=m_Ymin=pt.y;
                return;
            }
            m_Xmax = Math.Max(m_Xmax, pt.x);
            m_Xmin = Math.Min(m_Xmin, pt.x);
            m_Ymax = Math.Max(m_Ymax, pt.y);
            m_Ymin = Math.Min(m_Ymin, pt.y);
        }
        public RCPointCollection()
        {
            m_Points=new List<RCPoint>();
        }
    }
}
