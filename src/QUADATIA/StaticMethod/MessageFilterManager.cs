/*
 * Replaces the window procedure of WinForms controls so that their Windows messages pass through
 * managed handlers before the original procedure sees them. To install on a control, the code
 * writes Forward into the window through SetWindowLong with index -4. It keeps the previous
 * procedure in a MessageFilter, stored in MsgFilterMap under the handle. Uninstalling writes that
 * procedure back and drops the entry. For each message, Forward first asks the control's own
 * GetNewMessage handler, then the shared AllMessageFilter chain, and calls the saved procedure
 * only when both return zero.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QUADATIA.Win32;

namespace QUADATIA.StaticMethod
{
    /// <summary>
    /// 消息转发管理器
    /// </summary>
    public static class MessageFilterManager
    {
        /// <summary>
        /// 消息过滤类
        /// </summary>
        public class MessageFilter
        {
            /// <summary>
            /// 监听控件句柄
            /// </summary>
            nint handle;

            /// <summary>
            /// 原有窗口过程的函数地址
            /// </summary>
            nint oldWndProc;

            /// <summary>
            /// 替换的窗口过程回调
            /// </summary>
            Win32API.WndProc newWndProc;

            /// <summary>
            /// 监听控件
            /// </summary>
            Control host;

            /// <summary>
            /// 外挂方法事件
            /// </summary>
            public event Win32API.WndProc GetNewMessage;

            /// <summary>
            /// 监听控件句柄
            /// host设置成功后自动修改
            /// </summary>
            public nint Handle
            {
                get
                {
                    return handle;
                }
            }
            /// <summary>
            /// 外挂方法对应的窗口过程
            /// </summary>
            public nint OldWndProcFunctionPoint
            {
                get
                {
                    return oldWndProc;
                }
                internal set
                {
                    oldWndProc = value;
                }
            }

            /// <summary>
            /// 覆盖的窗口过程
            /// </summary>
            public Win32API.WndProc NewWndProc
            {
                get
                {
                    return newWndProc;
                }
                internal set
                {
                    newWndProc = value;
                }
            }

            /// <summary>
            /// 监听控件
            /// </summary>
            public Control Host
            {
                get
                {
                    return host;
                }
                internal set
                {
                    //设置host，同时记录句柄
                    host = value;
                    // Reading Control.Handle creates the window handle if it does not exist yet,
                    // so the recorded handle is usable by SetWindowLong. It is captured once and
                    // is not updated if the control later recreates its handle.
                    handle = host.Handle;
                }
            }

            /// <summary>
            /// 外挂方法
            /// </summary>
            /// <param name="hWnd"></param>
            /// <param name="msg"></param>
            /// <param name="wParam"></param>
            /// <param name="lParam"></param>
            /// <returns></returns>
            internal int OnGetNewMessage(nint hWnd, uint msg, uint wParam, int lParam)
            {
                // With no subscriber this returns 0, which Forward reads as "not handled" and
                // passes the message on. A handler therefore cannot use zero to stop a message.
                if (GetNewMessage != null)
                    return GetNewMessage(hWnd, msg, wParam, lParam);
                else
                    return 0;
            }

            /// <summary>
            /// 初始化消息转发
            /// </summary>
            public MessageFilter()
            {
                //添加外挂方法
                NewWndProc += OnGetNewMessage;
            }


        }

        /// <summary>
        /// 消息转发方法合集
        /// </summary>
        static Win32API.WndProc allMessageFilters;

        /// <summary>
        /// 监听控件和外挂方法关系
        /// </summary>
        public static Dictionary<nint, MessageFilter> MsgFilterMap = new Dictionary<nint, MessageFilter>();

        /// <summary>
        /// 窗口过程洋葱EVENT接口
        /// </summary>
        public static event Win32API.WndProc AllMessageFilter
        {
            add
            {
                // Handlers added here are combined into one static delegate that sees the messages
                // of every subclassed control, not just one.
                allMessageFilters += value;
            }
            remove
            {
                allMessageFilters -= value;
            }
        }

        /// <summary>
        /// 安装消息转发
        /// </summary>
        /// <param name="host"></param>
        public static void InstallMe(Control host)
        {
            if (host == null)
                throw new NullReferenceException();
            //建立新的外挂方法映射关系
            if (!MsgFilterMap.ContainsKey(host.Handle))
            {
                //记录消息过滤对象
                Add(host, host.Handle);
            }
            else
            {
                //销毁旧的wndproc之后记录新的wndproc
                UnInstallMe(host);
                // The old procedure must be restored first. Subclassing over Forward again would
                // save a pointer to Forward as the "old" procedure, so CallWindowProc would
                // re-enter Forward. Removing the entry also frees the key, so Dictionary.Add does
                // not throw.
                Add(host, host.Handle);
            }
        }

        /// <summary>
        /// 记录消息过滤对象
        /// </summary>
        /// <param name="host"></param>
        /// <param name="handle"></param>
        private static void Add(object host, nint handle)
        {
            //更新外挂方法映射关系
            MessageFilter filter;
            filter = new MessageFilter();
            filter.Host = ((Control)host);
            // This replaces the OnGetNewMessage delegate set by the constructor. The window then
            // calls Forward, which looks up the filter and calls OnGetNewMessage itself.
            filter.NewWndProc = Forward;
            //设置新的窗口过程
            //记录老的窗口过程
            filter.OldWndProcFunctionPoint = QUADATIA.Win32.Win32API.SetWindowLong(handle, -4, Marshal.GetFunctionPointerForDelegate(filter.NewWndProc));
            // The map entry keeps the filter, and with it the NewWndProc delegate, reachable.
            // Native code holds only the function pointer, which stops being valid if the garbage
            // collector reclaims the delegate.
            MsgFilterMap.Add(handle, filter);
        }

        /// <summary>
        /// 卸载消息转发
        /// </summary>
        /// <param name="host"></param>
        public static void UnInstallMe(Control host)
        {
            if (host == null)
                throw new NullReferenceException();
            //还原控件事件
            if (MsgFilterMap.ContainsKey(host.Handle))
                RemoveFilter(host.Handle);
            else
                //按监听控件查找
                foreach (KeyValuePair<nint, MessageFilter> pair in MsgFilterMap)
                    if (host == pair.Value.Host)
                    {
                        // The entry is removed under the handle it was installed with, which may
                        // differ from the host's current handle.
                        RemoveFilter(pair.Key);
                        // Leaving the loop right after RemoveFilter is required: the dictionary
                        // has changed, and advancing the enumerator would throw
                        // InvalidOperationException.
                        break;
                    }
        }

        /// <summary>
        /// 移除消息转发
        /// </summary>
        /// <param name="handle"></param>
        private static void RemoveFilter(nint handle)
        {
            // Any exception, such as a missing key, is swallowed so that the entry is still
            // removed below. Dictionary.Remove on a missing key just returns false.
            try
            {
                MessageFilter filter = MsgFilterMap[handle];
                //还原旧的窗口过程
                QUADATIA.Win32.Win32API.SetWindowLong(handle, -4, filter.OldWndProcFunctionPoint);
            }
            catch { }
            MsgFilterMap.Remove(handle);
        }

        /// <summary>
        /// 安装子控件的消息转发
        /// </summary>
        /// <param name="host"></param>
        public static void InstallChildren(Control host)
        {
            // Works depth-first: each child's descendants are subclassed before the child itself.
            // InstallMe forces a handle for any child that has none yet.
            foreach (Control child in host.Controls)
            {
                if (child.Controls.Count > 0)
                    InstallChildren(child);
                InstallMe(child);
            }
        }

        /// <summary>
        /// 卸载子控件的消息转发
        /// </summary>
        /// <param name="host"></param>
        public static void UnInstallChildren(Control host)
        {
            // Mirrors InstallChildren. A child that was never installed is passed over, because
            // UnInstallMe finds no entry for it.
            foreach (Control child in host.Controls)
            {
                if (child.Controls.Count > 0)
                    UnInstallChildren(child);
                UnInstallMe(child);
            }
        }

        /// <summary>
        /// 安装父窗口的消息转发
        /// </summary>
        /// <param name="host"></param>
        public static void InstallParents(Control host)
        {
            Control current;
            current = host;
            // The host itself is not touched here; the loop covers each ancestor up to the
            // top-level control whose Parent is null.
            while (current.Parent != null)
            {
                InstallMe(current.Parent);
                current = current.Parent;
            }
        }

        /// <summary>
        /// 卸载父窗口的消息转发
        /// </summary>
        /// <param name="host"></param>
        public static void UnInstallParents(Control host)
        {
            Control current;
            current = host;
            while (current.Parent != null)
            {
                UnInstallMe(current.Parent);
                current = current.Parent;
            }
        }

        /// <summary>
        /// 安装消息转发（父窗口、自身和子控件）
        /// </summary>
        /// <param name="host"></param>
        public static void InstallAboutMe(Control host)
        {
            // InstallMe on an already installed control reinstalls it instead of failing, so
            // overlapping calls on shared ancestors are allowed.
            InstallParents(host);
            InstallMe(host);
            InstallChildren(host);

        }

        /// <summary>
        /// 卸载消息转发（子控件、自身和父窗口）
        /// </summary>
        /// <param name="host"></param>
        public static void UnInstallAboutMe(Control host)
        {
            // Removes in the reverse order of InstallAboutMe.
            UnInstallChildren(host);
            UnInstallMe(host);
            UnInstallParents(host);
        }

        /// <summary>
        /// 消息转发方法
        /// </summary>
        /// <param name="hWnd">句柄</param>
        /// <param name="msg">消息</param>
        /// <param name="wParam">W参数</param>
        /// <param name="lParam">L参数</param>
        /// <returns></returns>
        private static int Forward(nint hWnd, uint msg, uint wParam, int lParam)
        {
            // Zero means "not handled" throughout: each stage runs only while the result is still
            // zero.
            int result = default;
            MessageFilter filter = default;
            if (result == 0)
            {
                if (MsgFilterMap.ContainsKey(hWnd))
                {
                    filter = MsgFilterMap[hWnd];
                    result = filter.OnGetNewMessage(hWnd, msg, wParam, lParam);
                }
                else
                    filter = null;
                // For example, if the control's handler returns 1, the 1 goes back to Windows and
                // neither the shared handlers nor the original procedure see the message.
                if (result != 0)
                    return result;
            }
            if (result == 0)
            {
                if (allMessageFilters != null)
                {
                    try
                    {
                        // All subscribers run in turn, and the last one's return value decides. If
                        // one throws, the exception is swallowed, later subscribers do not run,
                        // and result stays 0, so the message continues to the original procedure.
                        result = allMessageFilters(hWnd, msg, wParam, lParam);
                    }
                    catch { }
                    if (result != 0)
                        return result;
                }
            }
            // A window missing from the map gets 0 without any original procedure being called.
            if (filter != null)
                return QUADATIA.Win32.Win32API.CallWindowProc(filter.OldWndProcFunctionPoint, hWnd, msg, wParam, lParam);
            return 0;
        }
    }
}
