using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace QUADATIA.CommunicationLibrary
{
    public partial class frmTestQuadatiaGPS
    {
        AnalystStep m_Analyst;

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            using (Pen p = new Pen(Color.Black, 3))
                e.Graphics.DrawRectangle(p, 0, 0, this.Width - 3, this.Height - 3);
        }

        private void pxbCloseMin_MouseDown(object sender, MouseEventArgs e)
        {
            this.pxbCloseMin.Image = Properties.Resources.CancelPressed;
            mouseDown = true;
        }

        private void pxbCloseMin_MouseMove(object sender, MouseEventArgs e)
        {
            Rectangle rect = new Rectangle(0, 0, pxbCloseMin.Width, pxbCloseMin.Height);
            rect = pxbCloseMin.RectangleToScreen(rect);
            pxbCloseMin.Image = (mouseDown && rect.Contains(Control.MousePosition)) ?
                Properties.Resources.CancelPressed : Properties.Resources.Cancel;
        }

        private void pxbCloseMin_MouseUp(object sender, MouseEventArgs e)
        {
            this.pxbCloseMin.Image = Properties.Resources.Cancel;
            mouseDown = false;
        }

        private void cmdClose_Click(object sender, EventArgs e)
        {
            m_Running = false;
            Protocol<QuadatiaGpsData>.Running = false;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Line1 = new System.Windows.Forms.PictureBox();
            this.Line2 = new System.Windows.Forms.PictureBox();
            this.Line3 = new System.Windows.Forms.PictureBox();
            this.Line4 = new System.Windows.Forms.PictureBox();
            this.Line5 = new System.Windows.Forms.PictureBox();
            this.pxbClose = new System.Windows.Forms.PictureBox();
            this.pxbCloseMin = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // Line1
            // 
            this.Line1.Location = new System.Drawing.Point(4, 58);
            this.Line1.Name = "Line1";
            this.Line1.Size = new System.Drawing.Size(32, 5);
            this.Line1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // Line2
            // 
            this.Line2.Location = new System.Drawing.Point(40, 58);
            this.Line2.Name = "Line2";
            this.Line2.Size = new System.Drawing.Size(32, 5);
            this.Line2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // Line3
            // 
            this.Line3.Location = new System.Drawing.Point(76, 58);
            this.Line3.Name = "Line3";
            this.Line3.Size = new System.Drawing.Size(32, 5);
            this.Line3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // Line4
            // 
            this.Line4.Location = new System.Drawing.Point(112, 58);
            this.Line4.Name = "Line4";
            this.Line4.Size = new System.Drawing.Size(32, 5);
            this.Line4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // Line5
            // 
            this.Line5.Location = new System.Drawing.Point(148, 58);
            this.Line5.Name = "Line5";
            this.Line5.Size = new System.Drawing.Size(32, 5);
            this.Line5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // pxbClose
            // 
            this.pxbClose.Location = new System.Drawing.Point(184, 58);
            this.pxbClose.Name = "pxbClose";
            this.pxbClose.Size = new System.Drawing.Size(32, 5);
            this.pxbClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // pxbCloseMin
            // 
            this.pxbCloseMin.Location = new System.Drawing.Point(190, 3);
            this.pxbCloseMin.Name = "pxbCloseMin";
            this.pxbCloseMin.Size = new System.Drawing.Size(26, 26);
            this.pxbCloseMin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pxbCloseMin.Tag = "Close";
            this.pxbCloseMin.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pxbCloseMin_MouseMove);
            this.pxbCloseMin.Click += new System.EventHandler(this.cmdClose_Click);
            this.pxbCloseMin.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pxbCloseMin_MouseDown);
            this.pxbCloseMin.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pxbCloseMin_MouseUp);
            // 
            // frmTestQuadatiaGPS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Silver;
            this.ClientSize = new System.Drawing.Size(220, 100);
            this.ControlBox = false;
            this.Controls.Add(this.pxbCloseMin);
            this.Controls.Add(this.pxbClose);
            this.Controls.Add(this.Line5);
            this.Controls.Add(this.Line4);
            this.Controls.Add(this.Line2);
            this.Controls.Add(this.Line3);
            this.Controls.Add(this.Line1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmTestQuadatiaGPS";
            this.Text = "frmTestQuadatiaGPS";
            this.ResumeLayout(false);

        }
        PictureBox Line1;
        PictureBox Line2;
        PictureBox Line3;
        PictureBox Line4;
        PictureBox Line5;

        PictureBox pxbCloseMin;
        PictureBox pxbClose;
        #endregion
        #endregion
    }
}
