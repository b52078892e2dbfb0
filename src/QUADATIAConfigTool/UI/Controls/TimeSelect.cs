/*
 * Shows a start and an end time picker, each set to the current time when the control is built.
 */
using System;
using System.Windows.Forms;

namespace QUADATIAConfigTool.UI.Controls
{
    public partial class TimeSelect : UserControl
    {
        public TimeSelect()
        {
            InitializeComponent();
            dtp_time.CustomFormat = "HH:mm"; //设置中显示的格式
            dtp_time.Value = DateTime.Now;//设置显示的时间值
            dtp_time_end.CustomFormat = "HH:mm"; //设置中显示的格式
            dtp_time_end.Value = DateTime.Now;//设置显示的时间值
        }
    }
}
