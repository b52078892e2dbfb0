/*
 * Maps keys, optionally combined with modifier keys, to handlers and invokes them when KeyUp is
 * raised on the host control or, in global mode, on any of its ancestors or descendants. Each
 * subscribed control is added to HostList, whose first entry is always the host; that host is
 * passed as sender to every invoked handler. When the host or an ancestor raises Disposed,
 * OnDisposed unsubscribes from every listed control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QUADATIA.CommunicationLibrary
{
    public class CHotKey
    {
        private Dictionary<Keys, object> fKeyList;
        private List<Control> HostList;
        /// <summary>
        /// Returns the live dictionary, so entries added here take effect at once; values that are
        /// not an EventHandler are looked up but never invoked.
        /// </summary>
        public Dictionary<Keys, object> HotKeyMap
        {
            get { return fKeyList; }
        }

        public CHotKey(Control Host, bool global)
        {
            fKeyList = new Dictionary<Keys, object>();
            HostList = new List<Control>();
            if (Host == null)
                throw new Exception("CHotKey构造参数出错！ 控件不允许为NULL");

            HostList.Add(Host);
            Host.KeyUp += new KeyEventHandler(KeyEventHandler);
            HostList[0].Disposed += new EventHandler(OnDisposed);
            if (global)
            {
                SetAllParent(Host);
                SetAllControl(Host);
            }
        }
        private void OnDisposed(object sender, EventArgs e)
        {
            foreach (var control in HostList)
            {
                if (control != null)
                {
                    try
                    {
                        // 释放事件。
                        control.Disposed -= new EventHandler(OnDisposed);
                        control.KeyUp -= new KeyEventHandler(KeyEventHandler);
                    }
                    catch
                    {
                    }
                }
            }
        }
        private void KeyEventHandler(object sender, KeyEventArgs e)
        {
            EventHandler eh = null;
            // A combined entry wins over the bare key: for Ctrl+S, Keys.S | Keys.Control is tried
            // first and Keys.S only if that is absent, so a bare-key entry also fires for modified
            // presses.
            if (!fKeyList.ContainsKey(e.KeyCode | e.Modifiers))
            {
                if (!fKeyList.ContainsKey(e.KeyCode))
                    return;
                eh = fKeyList[e.KeyCode] as EventHandler;
            }
            else
            {
                eh = fKeyList[e.KeyCode | e.Modifiers] as EventHandler;
            }

            if (eh != null)
                eh(HostList[0], new EventArgs());

        }
        /// <summary>
        /// 设置所有上级控件获取按键。
        /// </summary>
        private void SetAllParent(Control control)
        {
            Control current = control;
            while (current.Parent != null)
            {
                // Ancestors get both KeyUp and Disposed, so disposing any of them triggers the
                // unsubscribe pass.
                current.Parent.KeyUp += new KeyEventHandler(KeyEventHandler);
                current.Parent.Disposed += new EventHandler(OnDisposed);
                HostList.Add(current.Parent);
                current = current.Parent;
            }
        }
        /// <summary>
        /// 设置控件尝试从背景获取按键。
        /// </summary>
        private void SetAllControl(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                // Descendants are handled depth-first before the child itself and subscribe only
                // to KeyUp, not Disposed.
                if (child.Controls.Count > 0)
                    SetAllControl(child);
                child.KeyUp += new KeyEventHandler(KeyEventHandler);
                HostList.Add(child);
            }
        }
    }
}
