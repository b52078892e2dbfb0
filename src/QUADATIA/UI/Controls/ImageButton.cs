/*
 * Draws a custom Windows Forms button that paints itself completely in OnPaintBackground, while
 * OnPaint is left empty. Each repaint fills the background, lays out the image and text
 * rectangles, then draws the image, the text, the border and an optional focus rectangle into a
 * static bitmap shared by every instance, and copies that bitmap to the screen. The pressed look
 * comes from polling the live mouse state, or from the checked state when the button works as a
 * check button. Mouse up toggles the checked state and raises Click. Most style setters call
 * Invalidate, so a change appears on the next paint.
 */
namespace QUADATIA.UI.Controls
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using QUADATIA.UI.Drawing;

    /// <summary>
    /// A custom button control with several customizable properties.
    /// </summary>
    public class ImageButton : System.Windows.Forms.Control
    {
        /// <summary>
        /// Container created by InitializeComponent and disposed in Dispose(bool).
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private BorderStyleType borderStyle = BorderStyleType.Standard;
        private ButtonStyleType buttonStyle = ButtonStyleType.Text;
        private Align imageAlign = Align.Left;
        private bool transparenceImage;
        private bool isCheckButton;
        /// <summary>
        /// Whether the pointer was inside the client area at the last mouse down or left-button
        /// drag. It is used only to detect when the pointer crosses the edge during a drag.
        /// Painting reads mousedown() instead.
        /// </summary>
        private bool mouseInControl;
        private bool isChecked;
        /// <summary>
        /// Text and image rectangles are rewritten by CalculateLayout on every paint, so values
        /// assigned elsewhere are overwritten before drawing.
        /// </summary>
        private Rectangle textRectangle;
        private Rectangle imageRectangle;
        /// <summary>
        /// Image size set through ImageSize. Only the ImageAndText and ImageAndText2 styles use it.
        /// The Image style stretches the picture over the whole client area.
        /// </summary>
        private Size controlSize;
        /// <summary>
        /// Two slots: index 0 is the enabled image and index 1 is the disabled image, reached
        /// through ImageEnabled and ImageDisabled.
        /// </summary>
        private Bitmap[] image;
        /// <summary>
        /// Off-screen bitmap shared by all ImageButton instances because the field is static. It
        /// only grows to fit the largest button painted so far and is never shrunk.
        /// </summary>
        private static Bitmap pressImage;
        /// <summary>
        /// Combined size of the image and text block, written by the layout helpers.
        /// </summary>
        private Size bothSize;
        /// <summary>
        /// Gap in pixels between image and text, or between the image and the button edge in
        /// ImageAndText2 layouts.
        /// </summary>
        private int space;
        /// <summary>
        /// Reused for colour-key transparency. The key set on the last transparent draw stays on
        /// this object.
        /// </summary>
        private ImageAttributes imageAttr;
        /// <summary>
        /// Colour treated as transparent: pixel (0,0) of the enabled image, sampled again on every
        /// transparent draw.
        /// </summary>
        private Color transparenceColor;
        private Color pressedColorForSingleBorder;
        private Color borderColor;
        private bool drawFocusLine;
        private bool changeCheckWhenClick;
        private bool moveText;

        #region Enums

        /// <summary>
        /// Where the image sits relative to the text. Center stretches the image over the client
        /// area and centers the text on top of it.
        /// </summary>
        public enum Align 
        {
            Top, Bottom, Left, Right, Center
        }
    
        /// <summary>
        /// Border drawn by DrawButtonBorder. Single also changes the background to
        /// PressedColorForSingleBorder while the left button is held over the control.
        /// </summary>
        public enum BorderStyleType 
        { 
            Flat,
            Standard,
            Thin,
            Single,
            /// <summary>
            /// No border is drawn at all.
            /// </summary>
            None
        }

        /// <summary>
        /// Selects which parts are laid out and drawn. Image draws only the picture, Text only the
        /// text, and the two ImageAndText values differ only in the layout helper used.
        /// </summary>
        public enum ButtonStyleType
        {
            Image, 
            Text, 
            ImageAndText,
            ImageAndText2,
            /// <summary>
            /// No image and no text; both rectangles are zeroed.
            /// </summary>
            None
        };
    
        #endregion

        #region Styles

        /// <summary>
        /// Gets or sets the button border color.
        /// </summary>
        public Color BorderColor
        {
            get { return this.borderColor; }
            // Used only by the Single border style.
            set { borderColor = value; Invalidate(); }
        }

        /// <summary>
        /// Gets or sets the background color of the pressed button.
        /// </summary>
        public Color PressedColorForSingleBorder
        {
            get { return this.pressedColorForSingleBorder; }
            // Background colour while pressed with the Single border, and for a checked check
            // button with any border style.
            set { pressedColorForSingleBorder = value; Invalidate(); }
        }

        /// <summary>
        /// Gets or sets the border style type.
        /// </summary>
        public BorderStyleType BorderStyle
        {
            get { return this.borderStyle; }
            set { this.borderStyle = value; this.Invalidate(); }
        }

        /// <summary>
        /// Gets or sets the type of button: either text based or picture based.
        /// </summary>
        public ButtonStyleType ButtonStyle
        {
            get { return this.buttonStyle; }
            set { this.buttonStyle = value; this.Invalidate(); }
        }

        /// <summary>
        /// Gets or sets the image transparence.
        /// </summary>
        public bool TransparenceImage
        {
            get { return this.transparenceImage; }
            set
            {
                this.transparenceImage = value;
                // Samples the top-left pixel as the key colour when an enabled image exists.
                // DrawButtonImage samples it again anyway before each transparent draw.
                if (this.ImageEnabled != null)
                    this.transparenceColor = this.ImageEnabled.GetPixel(0, 0);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the image align in all control area.
        /// </summary>
    
        public Align ImageAlign
        {
            get { return this.imageAlign; }
            set { imageAlign = value; Invalidate(); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the image button
        /// is a check button.
        /// </summary>
    
        public bool IsCheckButton
        {
            get { return this.isCheckButton; }
            // Without this flag, mouse up never toggles Checked and the checked state never
            // changes the look.
            set { this.isCheckButton = value; this.Invalidate(); }
        }

        /// <summary>
        /// Gets or sets the check value. When the IsCheckButton
        /// property is set to True.
        /// </summary>
        public bool Checked
        {
            get { return this.isChecked; }
            // Setting this directly works even when ChangeCheckWhenClick is false, and the redraw
            // shows the new state.
            set { this.isChecked = value; this.Invalidate(); }
        }

        /// <summary>
        /// Gets a mouse binary value indicating whether the mouse is pressed in 
        /// the button surface.
        /// </summary>
        private bool mousedown()
        {
            // Reads the global pointer position and button state at paint time instead of event
            // data, so a paint triggered by anything shows the pressed look whenever the left
            // button is down over the control.
            Point pos = this.PointToClient(Control.MousePosition);
            MouseButtons btn = Control.MouseButtons;
            Rectangle rectangle = ClientRectangle;
            if (rectangle.Contains(pos.X, pos.Y))
                return (btn == MouseButtons.Left);
            return false;
        }

        /// <summary>
        /// Gets or sets the image size.
        /// </summary>
    
        public Size ImageSize
        {
            get { return this.controlSize; }
            // The ImageAndText layouts position the image from this size. It stays at (0,0) until
            // it is set, which gives those layouts a zero-size image.
            set { this.controlSize = value; this.Invalidate(); }
        }

        public int Space
        {
            get { return this.space; }
            // No Invalidate here, so a new gap appears only at the next repaint. The same holds
            // for DrawFocusLine, ChangeCheckWhenClick and MoveText below.
            set { this.space = value; }
        }

        /// <summary>
        /// Gets or sets the image for the button state enabled. This property
        /// actually access an array private element.
        /// </summary>
    
        public Bitmap ImageEnabled
        {
            get { return this.image[0]; }
            // The redraw is requested only when this image is the one currently shown.
            set { this.image[0] = value; if (this.Enabled)  this.Invalidate(); }
        }

        /// <summary>
        /// Gets or sets the image for the button state disabled. This property
        /// actually access an array private element.
        /// </summary>
    
        public Bitmap ImageDisabled
        {
            get { return this.image[1]; }
            // While disabled with no disabled image set, DrawButtonImage falls back to the enabled
            // image.
            set { this.image[1] = value; if (!this.Enabled)  this.Invalidate(); }
        }  

        /// <summary>
        /// Gets or sets a value indicating whether the control is enabled.
        /// </summary>
        public bool Enabled
        {
            get { return base.Enabled; }
            // Invalidates after changing state, so the grey background, grey text and disabled
            // image appear.
            set { base.Enabled = value; this.Invalidate(); }
        }

        /// <summary>
        /// Gets or sets the button text.
        /// </summary>
        public string Text
        {
            get { return base.Text; }
            // The text is measured again on every paint, so a new string moves the layout too.
            set { base.Text = value; this.Invalidate(); }
        }

        public bool DrawFocusLine 
        {
            get { return this.drawFocusLine; }
            set { this.drawFocusLine = value; }
        }

        public bool ChangeCheckWhenClick
        {
            get { return this.changeCheckWhenClick; }
            set { this.changeCheckWhenClick = value; }
        }

        public bool MoveText
        {
            get { return this.moveText; }
            set { this.moveText = value; }
        }
        #endregion

#region ImageButton Constructors

        /// <summary>
        /// Creates a new image button.
        /// </summary>
        public ImageButton()
        {
            // These defaults take effect before InitializeComponent, so every instance starts as a
            // text button with a standard border, focus line, click toggling and text offset on
            // press enabled.
            this.transparenceColor = Color.Black;
            this.pressedColorForSingleBorder = Color.LightCyan;
            this.drawFocusLine = true;
            this.changeCheckWhenClick = true;
            this.moveText = true;
            this.borderColor = Color.Black;

            this.imageRectangle = new Rectangle();
            this.textRectangle = new Rectangle();
            this.controlSize = new Size(0, 0);

            // Array of two nulls. Both images stay null until they are assigned, and every drawing
            // path checks for that.
            this.image = new Bitmap[2];
            this.bothSize = new Size();

            this.imageAlign = ImageButton.Align.Left;
            this.buttonStyle = ButtonStyleType.Text;

            this.borderStyle = BorderStyleType.Standard;

            this.space = 2;

            this.imageAttr = new ImageAttributes();

            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        #region Control Events

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // Refresh instead of Invalidate repaints at once, so the dashed focus rectangle
            // appears or disappears without waiting for the message queue.
            this.Refresh();
        }
    
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            this.Refresh();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Takes focus on any mouse button, so the focus rectangle is drawn in the same repaint
            // that shows the pressed look.
            Focus();
            this.mouseInControl = this.ClientRectangle.Contains(e.X, e.Y);
            this.Refresh();
        }
    
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            Rectangle re = this.ClientRectangle;

            // The toggle happens only when the button is released inside the client area, so
            // dragging off before release cancels it.
            if (this.IsCheckButton && 
                this.ChangeCheckWhenClick &&
                re.Contains(e.X, e.Y))
            {
                Checked = !Checked;
            }

            // Repaints after the toggle, so the new checked state and the released look appear
            // together.
            this.Refresh();

            Rectangle r = this.ClientRectangle;

            if (r.Contains(e.X, e.Y))
            {
                // Calls OnClick directly with the mouse event args whenever the release is inside,
                // for any mouse button.
                OnClick(e);
            }
        }
    
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Moves without the left button held return before base.OnMouseMove, so MouseMove
            // handlers only see left-button drags.
            if (e.Button != MouseButtons.Left)
                return;

            base.OnMouseMove(e);

            bool change = this.mouseInControl;
            // Refreshes only when the pointer crosses the client edge. For example, dragging out
            // of the button redraws once as released, and dragging back in redraws once as
            // pressed.
            if (change != this.ClientRectangle.Contains(e.X, e.Y))
            {
                this.mouseInControl = this.ClientRectangle.Contains(e.X, e.Y);
                this.Refresh();
            }
        }
    
        /// <summary>
        /// Overrides the OnClick method of the Control class.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            // Only forwards to the base class, which raises the Click event.
            base.OnClick(e);
        }

        /// <summary>
        /// Left empty because OnPaintBackground already draws the whole button, including text and
        /// image.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
        }

        /// <summary>
        /// Overrides the OnPaintBackground method of the Control class.
        /// </summary>
        /// <param name="e">Object that contains the data for this event</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (pressImage == null)
                pressImage = new Bitmap(this.Width, this.Height);

            // Grows the shared bitmap when this button is wider or taller than any button painted
            // before. A smaller button reuses the larger bitmap, and only its top-left part is
            // painted and shown.
            if (pressImage.Width < this.Width || 
                pressImage.Height < this.Height)
            {
                pressImage.Dispose();
                pressImage = new Bitmap(this.Width, this.Height);
            }

            // Drawing goes to the off-screen bitmap first and reaches the screen in one DrawImage
            // call, which avoids flicker between the steps.
            Graphics g = Graphics.FromImage(pressImage);

            SolidBrush BackBrush; // Draw background

            // Background choice in priority order: pressed with Single border, or checked check
            // button; then BackColor when enabled; then light grey when disabled.
            if ((this.mousedown() && this.BorderStyle == BorderStyleType.Single) ||
                (this.IsCheckButton && this.Checked))
                BackBrush = new SolidBrush(this.PressedColorForSingleBorder);
            else if (this.Enabled)
                BackBrush = new SolidBrush(this.BackColor);
            else
                BackBrush = new SolidBrush(Color.LightGray);

            g.FillRectangle(BackBrush, this.ClientRectangle);

            // Layout must run before the image and text are drawn, because both draw at the
            // rectangles it computes. The border is drawn after them so that it stays on top.
            CalculateLayout(g);
            DrawButtonImage(g);
            DrawButtonText(g);
            DrawButtonBorder(g);

            if (base.Focused && this.DrawFocusLine)
            {
                Color backColor = this.BackColor;
                // XOR with 0xFFFFFF inverts the RGB channels and keeps alpha, so the dashes
                // contrast with the background. For example, a (240,240,240) background gives
                // (15,15,15).
                Pen pDotted = new Pen(Color.FromArgb(backColor.ToArgb() ^ 0xFFFFFF));
                pDotted.DashStyle = DashStyle.Dash;

                // Inset by two pixels so the rectangle sits inside the border lines. For a 75×23
                // button it spans from (2,2) to (72,20).
                g.DrawRectangle(pDotted, 2, 2, this.Width - 5, this.Height - 5);
                pDotted.Dispose();
            }

            // Copies the shared bitmap at the origin. The control's paint clip limits output to
            // this button's area, even when the bitmap is larger.
            e.Graphics.DrawImage(pressImage, 0, 0);

            BackBrush.Dispose();
            g.Dispose();
        }

        /// <summary>
        /// Draws the button border according to the border style.
        /// </summary>
        private void DrawButtonBorder(Graphics c)
        {
            Pen darkPen = new Pen(Color.Black);
            Pen grayPen = new Pen(Color.Gray);
            Pen lightPen = new Pen(Color.White);

            // Pressed is true while the left button is held over the control, or when the button
            // is checked, for every border style.
            bool pressed = this.mousedown() || (this.IsCheckButton && this.Checked);

            switch (BorderStyle)
            {
                case BorderStyleType.Flat:
                    // Flat: a grey outer frame, then an inner frame that is black when pressed and
                    // white when raised.
                    c.DrawRectangle(grayPen, 0, 0, this.Width - 1, this.Height - 1);
                    if (pressed)
                        c.DrawRectangle(darkPen, 1, 1, this.Width - 2, this.Height - 2);
                    else
                        c.DrawRectangle(lightPen, 1, 1, this.Width - 2, this.Height - 2);
                    break;

                case BorderStyleType.Standard:
                    // Uses BackColor while enabled and a fixed colour while disabled. The negated
                    // pressed flag is passed to Border.DrawShadowBorder.
                    Color color = this.Enabled ? this.BackColor : Color.FromArgb(212, 208, 200);
                    Border.DrawShadowBorder(c, new Point(0, 0), this.Size, color, !pressed);
                    break;

                case BorderStyleType.Thin:
                    // Thin: dark top-left edges with light bottom-right edges give a sunken look.
                    // Swapping them gives a raised look.
                    if (pressed)
                    {
                        c.DrawLine(darkPen, 1, 1, this.Width - 2, 1);
                        c.DrawLine(darkPen, 1, 1, 1, this.Height - 2);
                        c.DrawLine(lightPen, this.Width - 1, 1, this.Width - 1, this.Height - 1);
                        c.DrawLine(lightPen, 1, this.Height - 1, this.Width - 1, this.Height - 1);
                    }
                    else
                    {
                        c.DrawLine(lightPen, 1, 1, this.Width - 2, 1);
                        c.DrawLine(lightPen, 1, 1, 1, this.Height - 2);
                        c.DrawLine(darkPen, this.Width - 1, 1, this.Width - 1, this.Height - 1);
                        c.DrawLine(darkPen, 1, this.Height - 1, this.Width - 1, this.Height - 1);
                    }
                    break;

                case BorderStyleType.Single:
                    // Single: one frame in BorderColor whatever the pressed state. Its pressed
                    // feedback is the background colour chosen in OnPaintBackground.
                    Pen borderPen = new Pen(this.borderColor);
                    c.DrawRectangle(borderPen, 0, 0, this.Width - 1, this.Height - 1);
                    borderPen.Dispose();
                    break;

                case BorderStyleType.None:
                default:
                    break;
            }

            darkPen.Dispose();
            grayPen.Dispose();
            lightPen.Dispose();
        }

        /// <summary>
        /// Draws the button text in the text rectangle.
        /// </summary>
        private void DrawButtonText(Graphics c)
        {
            Brush brush;

            // Text is drawn only for styles that show text. Image and None skip it even when Text
            // is set.
            if (this.buttonStyle == ButtonStyleType.Text
                || this.buttonStyle == ButtonStyleType.ImageAndText
                || this.buttonStyle == ButtonStyleType.ImageAndText2)
            {
                if (!this.Enabled)
                    brush = new SolidBrush(Color.Gray);
                else
                    brush = new SolidBrush(this.ForeColor);

                // Draws at the top-left of the text rectangle without clipping, so text longer
                // than the button runs past its edge.
                c.DrawString(this.Text, Font, brush,
                    textRectangle.Left, textRectangle.Top);

                brush.Dispose();
            }
        }

        /// <summary>
        /// Draws the button image in the image rectangle.
        /// </summary>
        private void DrawButtonImage(Graphics c)
        {
            // Only styles that include an image continue. Text and None return without drawing.
            switch (this.buttonStyle)
            {
                case ImageButton.ButtonStyleType.Image:
                case ImageButton.ButtonStyleType.ImageAndText:
                case ImageButton.ButtonStyleType.ImageAndText2:
                    break;

                default:
                    return;
            }

            // The disabled image is used only when the control is disabled and that image exists.
            // Otherwise control falls through to the enabled image.
            if (!this.Enabled && this.ImageDisabled != null)
            {
                if (TransparenceImage)
                {
                    Color t = this.ImageDisabled.GetPixel(0, 0);
                    // SetColorKey with equal low and high values makes exactly the sampled
                    // top-left colour transparent. For example, a magenta corner pixel hides all
                    // magenta pixels.
                    this.imageAttr.SetColorKey(t, t);
                    c.DrawImage(this.ImageDisabled, this.imageRectangle, 0, 0,
                        this.ImageDisabled.Width, this.ImageDisabled.Height, GraphicsUnit.Pixel, this.imageAttr);
                }
                else
                {
                    // Scales the whole source bitmap into imageRectangle, so the image is
                    // stretched when the sizes differ.
                    c.DrawImage(this.ImageDisabled, this.imageRectangle,
                        new Rectangle(0, 0,
                        this.ImageDisabled.Width, this.ImageDisabled.Height), GraphicsUnit.Pixel);
                }
                return;
            }

            // No enabled image means nothing is drawn, even while disabled with no disabled image.
            if (this.ImageEnabled == null)
                return;

            if (TransparenceImage)
            {
                // Samples the key colour again on each paint, so replacing ImageEnabled after
                // setting TransparenceImage still uses the new image's corner pixel.
                this.transparenceColor = this.ImageEnabled.GetPixel(0, 0);
                this.imageAttr.SetColorKey(this.transparenceColor, this.transparenceColor);
                c.DrawImage(this.ImageEnabled, this.imageRectangle, 0, 0,
                    this.ImageEnabled.Width, this.ImageEnabled.Height, GraphicsUnit.Pixel, this.imageAttr);
            }
            else
            {
                c.DrawImage(this.ImageEnabled, this.imageRectangle,
                    new Rectangle(0, 0, this.ImageEnabled.Width, this.ImageEnabled.Height), GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Calculates the text and image rectangles.
        /// </summary>
        private void CalculateLayout(Graphics c)
        {
            // Calcute text and rectangle binding box.
            SizeF textSize = c.MeasureString(this.Text, Font);

            // Each case writes only the rectangles its style uses. For Image the text rectangle
            // keeps stale values, but DrawButtonText skips that style.
            switch (this.buttonStyle)
            {
                case ButtonStyleType.Image:
                    // Image style stretches the picture over the whole client area and ignores
                    // ImageSize.
                    this.imageRectangle = this.ClientRectangle;
                    break;

                case ButtonStyleType.Text:
                    // Centers with round-half-up. For example, Width 100 and text width 41.3 give
                    // (58.7 / 2 + 0.5) = 29.85, truncated to 29.
                    this.textRectangle.X =
                        (int)((this.Width - textSize.Width) / 2 + 0.5);
                    this.textRectangle.Y =
                        (int)((this.Height - textSize.Height) / 2 + 0.5);
                    this.textRectangle.Width = (int)(textSize.Width + 0.5);
                    this.textRectangle.Height = (int)(textSize.Height + 0.5);
                    break;

                case ButtonStyleType.ImageAndText:
                case ButtonStyleType.ImageAndText2:
                    // The image and text sizes are set here first, because both layout helpers
                    // read these widths and heights when they compute positions.
                    this.imageRectangle.Width = this.controlSize.Width;
                    this.imageRectangle.Height = this.controlSize.Height;
                    this.textRectangle.Width = (int)(textSize.Width + 0.5);
                    this.textRectangle.Height = (int)(textSize.Height + 0.5);

                    if (this.buttonStyle == ButtonStyleType.ImageAndText)
                        LayoutImageAndText(textSize);
                    else
                        LayoutImageAndText2(textSize);
                    break;

                case ButtonStyleType.None:
                default:
                    // None zeroes every coordinate, so the pressed offset below moves both
                    // rectangles to (1,1) at most.
                    this.imageRectangle.X =
                        this.imageRectangle.Y =
                        this.imageRectangle.Width =
                        this.imageRectangle.Height =
                        this.textRectangle.X =
                        this.textRectangle.Y =
                        this.textRectangle.Width = this.textRectangle.Height = 0;
                    break;
            }

            // When button pressed or checked then moving the image and text
            if (this.mousedown() || (this.IsCheckButton && this.Checked))
            {
                this.imageRectangle.X++;
                this.imageRectangle.Y++;

                if (this.MoveText)
                {
                    this.textRectangle.X++;
                    this.textRectangle.Y++;
                }
            }
        }

        /// <summary>
        /// Places the image and the text side by side, centered as a block.
        /// </summary>
        private void LayoutImageAndText(SizeF textSize)
        {
            // Centers image and text together as one block, with the text position derived from
            // the image or the reverse.
            switch (this.imageAlign)
            {
                case ImageButton.Align.Left:
                    this.bothSize.Width =
                        this.imageRectangle.Width + this.textRectangle.Width + this.Space;
                    this.bothSize.Height =
                        Math.Max(this.imageRectangle.Height, this.textRectangle.Height);

                    // Example: Width 100, image 16, text 40, Space 2 give a block width of 58. The
                    // image X is (100 − 58) / 2 = 21, and the text X is 37 + 2 = 39.
                    this.imageRectangle.X = (this.Width - this.bothSize.Width) / 2;
                    this.imageRectangle.Y = (this.Height - this.controlSize.Height) / 2;

                    this.textRectangle.X = this.imageRectangle.Right + this.Space;
                    this.textRectangle.Y =
                        (int)((this.Height - textSize.Height) / 2 + 0.5);
                    break;

                case ImageButton.Align.Right:
                    this.bothSize.Width =
                        this.imageRectangle.Width + this.textRectangle.Width + this.Space;
                    this.bothSize.Height =
                        Math.Max(this.imageRectangle.Height, this.textRectangle.Height);

                    // The text comes first here. The image is placed after the text's right edge
                    // plus Space.
                    this.textRectangle.X = (int)((this.Width - this.bothSize.Width) / 2 + 0.5);
                    this.textRectangle.Y =
                        (int)((this.Height - textSize.Height) / 2 + 0.5);

                    this.imageRectangle.X = this.textRectangle.Right + this.Space;
                    this.imageRectangle.Y = (this.Height - this.controlSize.Height) / 2;
                    break;

                case ImageButton.Align.Top:
                    this.bothSize.Width =
                        Math.Max(this.imageRectangle.Width, this.textRectangle.Width);
                    this.bothSize.Height =
                        this.imageRectangle.Height + this.textRectangle.Height + this.Space;

                    // The image is centered horizontally by its own width. Vertically the block is
                    // centered, with the text Space pixels below the image.
                    this.imageRectangle.X = (this.Width - this.controlSize.Width) / 2;
                    this.imageRectangle.Y = (this.Height - this.bothSize.Height) / 2;

                    this.textRectangle.X =
                        (int)((this.Width - textSize.Width) / 2 + 0.5);
                    this.textRectangle.Y = this.imageRectangle.Bottom + this.Space;
                    break;

                case ImageButton.Align.Bottom:
                    this.bothSize.Width =
                        Math.Max(this.imageRectangle.Width, this.textRectangle.Width);
                    this.bothSize.Height =
                        this.imageRectangle.Height + this.textRectangle.Height + this.Space;

                    // The text is on top and centered. The image follows Space pixels below the
                    // text's bottom edge.
                    this.textRectangle.X =
                        (int)((this.Width - textSize.Width) / 2 + 0.5);
                    this.textRectangle.Y = (int)((this.Height - this.bothSize.Height) / 2 + 0.5);

                    this.imageRectangle.X = (this.Width - this.controlSize.Width) / 2;
                    this.imageRectangle.Y = this.textRectangle.Bottom + this.Space;
                    break;

                case ImageButton.Align.Center:
                    // Center overlays the text on an image stretched over the whole client area,
                    // ignoring ImageSize.
                    this.imageRectangle = this.ClientRectangle;

                    this.textRectangle.X =
                        (int)((this.Width - textSize.Width) / 2 + 0.5);
                    this.textRectangle.Y =
                        (int)((this.Height - textSize.Height) / 2 + 0.5);
                    break;
            }
        }

        /// <summary>
        /// Places the image at the button edge and centers the text in the remaining space.
        /// </summary>
        private void LayoutImageAndText2(SizeF textSize)
        {
            // Pins the image Space pixels from the chosen edge, then centers the text within the
            // area left over on that axis.
            switch (this.imageAlign)
            {
                case ImageButton.Align.Left:
                    this.bothSize.Width =
                        this.imageRectangle.Width + this.textRectangle.Width + this.Space;
                    this.bothSize.Height =
                        Math.Max(this.imageRectangle.Height, this.textRectangle.Height);

                    // Example: Width 100, image 16, Space 2 give an image right edge of 18. Text
                    // 40 wide gets X = (100 − 18 − 40) / 2 + 0.5 = 21.5, truncated to 21, plus 18,
                    // which is 39.
                    this.imageRectangle.X = this.Space;
                    this.imageRectangle.Y =
                        (int)(((float)this.Height - this.imageRectangle.Height) / 2 + 0.5);

                    this.textRectangle.X =
                        (int)(((float)this.Width - this.imageRectangle.Right - textSize.Width) / 2 + 0.5) +
                        this.imageRectangle.Right;
                    this.textRectangle.Y =
                        (int)((this.Height - textSize.Height) / 2 + 0.5);
                    break;

                case ImageButton.Align.Right:
                    this.bothSize.Width =
                        this.imageRectangle.Width + this.textRectangle.Width + this.Space;
                    this.bothSize.Height =
                        Math.Max(this.imageRectangle.Height, this.textRectangle.Height);

                    // The image sits Space pixels from the right edge. The text is centered in the
                    // strip from 0 to the image's left edge.
                    this.imageRectangle.X = this.Width - this.Space - this.imageRectangle.Width;
                    this.imageRectangle.Y = (this.Height - this.controlSize.Height) / 2;

                    this.textRectangle.X =
                        (int)((this.imageRectangle.Left - textSize.Width) / 2 + 0.5);
                    this.textRectangle.Y =
                        (int)((this.Height - textSize.Height) / 2 + 0.5);
                    break;

                case ImageButton.Align.Top:
                    this.bothSize.Width =
                        Math.Max(this.imageRectangle.Width, this.textRectangle.Width);
                    this.bothSize.Height =
                        this.imageRectangle.Height + this.textRectangle.Height + this.Space;

                    // The image is centered horizontally and placed Space pixels from the top. The
                    // text is centered vertically in the area below the image.
                    this.imageRectangle.X =
                        (int)(((float)this.Width - this.imageRectangle.Width) / 2 + 0.5);
                    this.imageRectangle.Y = this.Space;

                    this.textRectangle.X =
                        (int)((this.Width - textSize.Width) / 2 + 0.5);
                    this.textRectangle.Y =
                        (int)(((float)this.Height - this.imageRectangle.Bottom - textSize.Height) / 2 + 0.5) +
                        this.imageRectangle.Bottom;
                    break;

                case ImageButton.Align.Bottom:
                    this.bothSize.Width =
                        Math.Max(this.imageRectangle.Width, this.textRectangle.Width);
                    this.bothSize.Height =
                        this.imageRectangle.Height + this.textRectangle.Height + this.Space;

                    this.imageRectangle.X =
                        (int)(((float)this.Width - this.imageRectangle.Width) / 2 + 0.5);
                    // The image sits Space pixels above the bottom edge. The text is centered
                    // vertically in the strip above the image.
                    this.imageRectangle.Y = this.Height - this.Space - this.imageRectangle.Height;

                    this.textRectangle.X =
                        (int)((this.Width - textSize.Width) / 2 + 0.5);
                    this.textRectangle.Y =
                        (int)((this.imageRectangle.Top - textSize.Height) / 2 + 0.5);
                    break;

                case ImageButton.Align.Center:
                    // Same as the Center case of the side-by-side layout: stretched image with
                    // centered text on top.
                    this.imageRectangle = this.ClientRectangle;

                    this.textRectangle.X =
                        (int)((this.Width - textSize.Width) / 2 + 0.5);
                    this.textRectangle.Y =
                        (int)((this.Height - textSize.Height) / 2 + 0.5);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Performs a virtual click in the button.
        /// </summary>
        public void PerformClick(object sender, EventArgs e)
        {
            // Raises Click through OnClick with the given args. The sender argument is not used,
            // and no check toggle or repaint happens, unlike a real mouse release.
            OnClick(e);
        }
    }
}
