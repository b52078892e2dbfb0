namespace QUADATIAConfigTool.UI.Controls
{
    partial class WeekSet
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lb_week7 = new System.Windows.Forms.Label();
            this.lb_week6 = new System.Windows.Forms.Label();
            this.lb_week5 = new System.Windows.Forms.Label();
            this.lb_week4 = new System.Windows.Forms.Label();
            this.lb_week3 = new System.Windows.Forms.Label();
            this.lb_week2 = new System.Windows.Forms.Label();
            this.lb_week1 = new System.Windows.Forms.Label();
            this.chk_enable = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lb_week7
            // 
            this.lb_week7.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lb_week7.Dock = System.Windows.Forms.DockStyle.Left;
            this.lb_week7.Font = new System.Drawing.Font("微软雅黑", 12F, ((System.Drawing.FontStyle)(((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Underline) 
            | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lb_week7.Location = new System.Drawing.Point(355, 0);
            this.lb_week7.Name = "lb_week7";
            this.lb_week7.Size = new System.Drawing.Size(57, 30);
            this.lb_week7.TabIndex = 8;
            this.lb_week7.Text = "日";
            this.lb_week7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_week7.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lb_week7_MouseDown);
            // 
            // lb_week6
            // 
            this.lb_week6.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lb_week6.Dock = System.Windows.Forms.DockStyle.Left;
            this.lb_week6.Font = new System.Drawing.Font("微软雅黑", 12F, ((System.Drawing.FontStyle)(((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Underline) 
            | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lb_week6.Location = new System.Drawing.Point(298, 0);
            this.lb_week6.Name = "lb_week6";
            this.lb_week6.Size = new System.Drawing.Size(57, 30);
            this.lb_week6.TabIndex = 7;
            this.lb_week6.Text = "六";
            this.lb_week6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_week6.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lb_week6_MouseDown);
            // 
            // lb_week5
            // 
            this.lb_week5.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lb_week5.Dock = System.Windows.Forms.DockStyle.Left;
            this.lb_week5.Font = new System.Drawing.Font("微软雅黑", 12F, ((System.Drawing.FontStyle)(((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Underline) 
            | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lb_week5.Location = new System.Drawing.Point(241, 0);
            this.lb_week5.Name = "lb_week5";
            this.lb_week5.Size = new System.Drawing.Size(57, 30);
            this.lb_week5.TabIndex = 6;
            this.lb_week5.Text = "五";
            this.lb_week5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_week5.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lb_week5_MouseDown);
            // 
            // lb_week4
            // 
            this.lb_week4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lb_week4.Dock = System.Windows.Forms.DockStyle.Left;
            this.lb_week4.Font = new System.Drawing.Font("微软雅黑", 12F, ((System.Drawing.FontStyle)(((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Underline) 
            | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lb_week4.Location = new System.Drawing.Point(184, 0);
            this.lb_week4.Name = "lb_week4";
            this.lb_week4.Size = new System.Drawing.Size(57, 30);
            this.lb_week4.TabIndex = 5;
            this.lb_week4.Text = "四";
            this.lb_week4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_week4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lb_week4_MouseDown);
            // 
            // lb_week3
            // 
            this.lb_week3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lb_week3.Dock = System.Windows.Forms.DockStyle.Left;
            this.lb_week3.Font = new System.Drawing.Font("微软雅黑", 12F, ((System.Drawing.FontStyle)(((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Underline) 
            | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lb_week3.Location = new System.Drawing.Point(127, 0);
            this.lb_week3.Name = "lb_week3";
            this.lb_week3.Size = new System.Drawing.Size(57, 30);
            this.lb_week3.TabIndex = 4;
            this.lb_week3.Text = "三";
            this.lb_week3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_week3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lb_week3_MouseDown);
            // 
            // lb_week2
            // 
            this.lb_week2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lb_week2.Dock = System.Windows.Forms.DockStyle.Left;
            this.lb_week2.Font = new System.Drawing.Font("微软雅黑", 12F, ((System.Drawing.FontStyle)(((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Underline) 
            | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lb_week2.Location = new System.Drawing.Point(70, 0);
            this.lb_week2.Name = "lb_week2";
            this.lb_week2.Size = new System.Drawing.Size(57, 30);
            this.lb_week2.TabIndex = 3;
            this.lb_week2.Text = "二";
            this.lb_week2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_week2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lb_week2_MouseDown);
            // 
            // lb_week1
            // 
            this.lb_week1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lb_week1.Dock = System.Windows.Forms.DockStyle.Left;
            this.lb_week1.Font = new System.Drawing.Font("微软雅黑", 12F, ((System.Drawing.FontStyle)(((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Underline) 
            | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lb_week1.Location = new System.Drawing.Point(10, 0);
            this.lb_week1.Name = "lb_week1";
            this.lb_week1.Size = new System.Drawing.Size(60, 30);
            this.lb_week1.TabIndex = 2;
            this.lb_week1.Text = "一";
            this.lb_week1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lb_week1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lb_week1_MouseDown);
            // 
            // chk_enable
            // 
            this.chk_enable.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.chk_enable.Location = new System.Drawing.Point(0, 0);
            this.chk_enable.Name = "chk_enable";
            this.chk_enable.Padding = new System.Windows.Forms.Padding(9, 0, 0, 0);
            this.chk_enable.Size = new System.Drawing.Size(55, 30);
            this.chk_enable.TabIndex = 9;
            this.chk_enable.Text = "每周";
            this.chk_enable.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.chk_enable.UseVisualStyleBackColor = true;
            // 
            // WeekSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lb_week7);
            this.Controls.Add(this.lb_week6);
            this.Controls.Add(this.lb_week5);
            this.Controls.Add(this.lb_week4);
            this.Controls.Add(this.lb_week3);
            this.Controls.Add(this.lb_week2);
            this.Controls.Add(this.lb_week1);
            this.Controls.Add(this.chk_enable);
            this.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "WeekSet";
            this.Size = new System.Drawing.Size(413, 30);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lb_week7;
        private System.Windows.Forms.Label lb_week6;
        private System.Windows.Forms.Label lb_week5;
        private System.Windows.Forms.Label lb_week4;
        private System.Windows.Forms.Label lb_week3;
        private System.Windows.Forms.Label lb_week2;
        private System.Windows.Forms.Label lb_week1;
        private System.Windows.Forms.CheckBox chk_enable;
    }
}
