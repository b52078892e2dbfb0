/*
 * A Windows Forms button that draws itself entirely in OnPaintBackground onto one off-screen
 * bitmap shared by all instances, then copies that bitmap to the screen, while OnPaint draws
 * nothing. Mouse handlers set the private pressed flag _Down through HasFocus, and a Checked state
 * is toggled on each click and, outside switch mode, follows keyboard focus. Each paint picks a
 * fill colour and text brush, draws the optional background image, a shadow or flat border, a
 * dashed focus rectangle and the centred text. On click, a DialogResult other than None is copied
 * to the nearest Form up the parent chain.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using QUADATIA.UI.Drawing;

namespace QUADATIA.UI.Controls
{
	/// <summary>
	/// Control Button personalizado para QUADATIA
	/// </summary>
	public class QUADATIAButton : System.Windows.Forms.Control
	{
		private System.ComponentModel.IContainer components;

		//Imagenes, bitmaps y color del control
		static private System.Drawing.Bitmap mPShadowBitmap = null;
		private System.Drawing.Image _ButtonBackground = null;
		private System.Drawing.Color _ButtonPressedColor;
		
		private bool _ButtonTransparanceBackground = true;
		/// <summary>
		/// Reused on every paint, so its colour key is cleared before a new one is set.
		/// </summary>
		private System.Drawing.Imaging.ImageAttributes ImgAtri;

		private bool _ButtonBorder = true;
		private int _ButtonBorderWidth = 1;
		private System.Drawing.Color _ButtonBorderColor;
		private System.Drawing.Color _ButtonBorderPressedColor;

		//Opcion de borde
		private bool _FlatApperance = false;

        //Opciones de cheked
		private bool __SwitchState = false;
		/// <summary>
		/// In switch mode Checked controls the pressed look; otherwise OnGotFocus and OnLostFocus
		/// set Checked to match focus and it has no effect on drawing.
		/// </summary>
		private bool _AsSwitch = false;

		//Dialog Result
		private DialogResult btn_DialogResult = DialogResult.None;

		/// <summary>
		/// True while the left button is held with the pointer inside the client area; it is
		/// changed only through HasFocus.
		/// </summary>
		private bool _Down = false;
		public override string Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
				//Refrescar el control
				this.Invalidate();
			}
		}
		public System.Drawing.Color ButtonBorderPressedColor
		{
			get { return _ButtonBorderPressedColor; }
			set
			{
				_ButtonBorderPressedColor = value;
				this.Invalidate();
			}
		}

		[DefaultValue(true)]
		public bool ButtonBorder
		{
			get { return _ButtonBorder; }
			set
			{
				_ButtonBorder = value;
				this.Invalidate();
			}
		}

		public bool FlatApperance
		{
			get { return _FlatApperance; }
			set
			{
				if(_FlatApperance != value)
				{
					_FlatApperance = value;
					this.Refresh();
				}
			}
		}
		//Activar modo de botones conmutadores
		public bool AsSwitch
		{
			get { return _AsSwitch; }
			set
			{
				// Checked is cleared whenever the mode changes and also whenever it is set, even
				// to the same mode; e.g. AsSwitch true with Checked true, then setting AsSwitch =
				// true, clears Checked and repaints.
				if ((__SwitchState) || (_AsSwitch != value))
				{
					__SwitchState = false;
					_AsSwitch = value;
					this.Refresh();
				}
			}
		}

		public bool Checked
		{
			get { return __SwitchState; }
			set
			{
				if (__SwitchState != value)
				{
					__SwitchState = value;

					// Outside switch mode Checked does not change the drawing, so no repaint is
					// needed.
					if (_AsSwitch)
						this.Refresh();
				}
			}
		}
		public System.Drawing.Color ButtonBorderColor
		{
			get { return _ButtonBorderColor; }
			set
			{
				_ButtonBorderColor = value;
				this.Invalidate();
			}
		}
		public int ButtonBorderWidth
		{
			get { return _ButtonBorderWidth; }
			set
			{
				_ButtonBorderWidth = value;
				this.Invalidate();
			}
		}

		[DefaultValue(true)]
		public bool ButtonTransparanceBackground
		{
			get { return _ButtonTransparanceBackground; }
			set
			{
				_ButtonTransparanceBackground = value;
				this.Invalidate();
			}
		}

		public System.Drawing.Image ButtonBackground
		{
			get { return _ButtonBackground; }
			set
			{
				_ButtonBackground = value;
				// Assigning null does not invalidate, so the old image stays on screen until the
				// next repaint.
				if (value != null)
				{
					this.Invalidate();
				}
			}
		}

		public System.Drawing.Color ButtonPressedColor
		{
			get { return _ButtonPressedColor; }
			set
			{
				_ButtonPressedColor = value;
				this.Invalidate();
			}
		}
		public DialogResult DialogResult
		{
			get { return btn_DialogResult; }
			set { btn_DialogResult = value; }
		}

		/// <summary>
		/// Write-only, and it sets the pressed flag _Down rather than keyboard focus; it repaints
		/// only on a real change, so repeated mouse moves with the same state cause no redraw.
		/// </summary>
		private bool HasFocus
		{
			set
			{
				if (_Down != value)
				{
					_Down = value;
					this.Refresh();
				}
			}
		}

		public QUADATIAButton()
		{
			InitializeComponent();

			//Colores por defecto
			_ButtonPressedColor = Color.LightBlue;
            _ButtonBorderColor = Color.Black;
			_ButtonBorderPressedColor = Color.Black;
            _ButtonBorderWidth = 1;

			_ButtonTransparanceBackground = true;
			ImgAtri = new ImageAttributes();
		}

		/// <summary>
		/// Registers with the designer container first, then sets the same defaults as the
		/// parameterless constructor.
		/// </summary>
		public QUADATIAButton(System.ComponentModel.IContainer container)
		{
			///
			/// Necesario para la compatibilidad del Diseñador de Windows Forms
			///
			container.Add(this);
			InitializeComponent();

			//Colores por defecto
			_ButtonPressedColor = Color.LightBlue;
			_ButtonBorderColor = Color.Black;
			_ButtonBorderPressedColor = Color.Black;
			_ButtonBorderWidth = 1;

			_ButtonTransparanceBackground = true;
			ImgAtri = new ImageAttributes();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Codigo generado por el Diseñador de Windows Forms
		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Eventos del control
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);

			//Refrescar
			this.Invalidate();
			// Update forces the invalidated area to repaint at once, so the disabled look appears
			// immediately.
			this.Update();
		}

		/// <summary>
		/// Only the left button gives the pressed look; a right or middle press clears it.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			//Dar foco
			this.Focus();
			//Determinar posible foco
			this.HasFocus = e.Button == MouseButtons.Left;

			//Disparar evento
			base.OnMouseDown(e);
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			//Determinar posible foco
			this.HasFocus = false;

			//Disparar evento
			base.OnMouseUp(e);
		}
		/// <summary>
		/// While the left button stays down, dragging out of the client area releases the pressed
		/// look and dragging back in restores it.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			//Si el mouse no se encuentra dentro del area de dibujo de este control, quitar el foco
			this.HasFocus = ((this.ClientRectangle.Contains(e.X, e.Y)) && (e.Button == MouseButtons.Left));
			
			//Disparar evento
			base.OnMouseMove(e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			//Rectangulo que paso como parametro para los formularios personalizados
			int PersonalizedForm = 0;
			// The offset is 1 only for a bordered, non-flat button that is pressed or switched on;
			// it shifts the image, text and focus rectangle one pixel down and right to look
			// pushed in.
			if ((!_FlatApperance) && (_ButtonBorder))
				if ((_Down) || ((_AsSwitch) && (__SwitchState)))
					PersonalizedForm = 1;

			//Si el bitmap no fue creado crearlo
			if(mPShadowBitmap == null)
			{
				// The shared bitmap only grows to fit the control being painted; e.g. after a
				// 100x30 button, an 80x40 one forces a new 80x40 bitmap, and the 100x30 button's
				// next paint replaces it again.
				mPShadowBitmap = new Bitmap(this.Width,this.Height);
			}
			else if(mPShadowBitmap.Width < this.Width || mPShadowBitmap.Height < this.Height)
			{
				mPShadowBitmap.Dispose();
				mPShadowBitmap = new Bitmap(this.Width,this.Height);
			}

			//Hacemos referencia a un objeto graphics a partir del bitmap
			Graphics MyGraphics = Graphics.FromImage(mPShadowBitmap);

			try
			{
				//Borde de el boton
				bool ButtonBorder = this._ButtonBorder;

				// The image rectangle starts at the offset and is also enlarged by it, so a
				// background image is stretched to cover the whole control even when shifted.
				System.Drawing.Rectangle btnrec = new System.Drawing.Rectangle(PersonalizedForm, PersonalizedForm,
					this.Width + PersonalizedForm, this.Height + PersonalizedForm);
				SolidBrush MyBrush;

				//Tamaño del texto que se va a colocar en el botón
				SizeF TextSize = MyGraphics.MeasureString(this.Text,this.Font);

				// Centres the text; e.g. Width 100 and text 40 wide gives x = 30, or 31 when
				// pressed.
				System.Drawing.Point point = new System.Drawing.Point(
						(int)((this.Width - TextSize.Width) / 2f) + PersonalizedForm,
						(int)((this.Height - TextSize.Height) / 2f) + PersonalizedForm);

				System.Drawing.Color cbp;


				if(this.Enabled)
				{
					// Flat buttons show the press by filling with the pressed colour instead of
					// shifting.
					if((_Down) && (_FlatApperance))
					{
						//Limpiar la zona del control
						MyGraphics.Clear(_ButtonPressedColor);
						
						if(this._ButtonBackground == null)
						{
							// XOR with 16777215 flips the three colour bytes and keeps alpha,
							// giving text that contrasts with the fill; e.g. LightBlue
							// (173,216,230) gives (82,39,25).
							MyBrush = new System.Drawing.SolidBrush(Color.FromArgb((this._ButtonPressedColor.ToArgb() ^ 16777215)));
						}else
						{
							MyBrush = new System.Drawing.SolidBrush(this.ForeColor);
						}
					}else
					{
						//Limpiar la zona del control
						if((_AsSwitch)&&(__SwitchState))
						{
							MyGraphics.Clear(this._ButtonPressedColor);
						}else
						{
							MyGraphics.Clear(this.BackColor);
						}
						
						MyBrush = new System.Drawing.SolidBrush(this.ForeColor);
					}
				}else
				{
					//Limpiar la zona del control
					MyGraphics.Clear(System.Drawing.Color.FromArgb(212,208,200));
					// A disabled button gets a fixed grey fill; this white brush draws the offset
					// copy of the text further down.
					MyBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White);
				}

				if(_ButtonBackground != null)
				{
					if (_ButtonTransparanceBackground)
					{
						// ButtonBackground must be a Bitmap here for the cast, and its top-left
						// pixel becomes the transparent colour.
						cbp = ((Bitmap)_ButtonBackground).GetPixel(0, 0);
						this.ImgAtri.ClearColorKey();
						this.ImgAtri.SetColorKey(cbp, cbp);
						MyGraphics.DrawImage(this._ButtonBackground, btnrec, 0, 0, _ButtonBackground.Width, _ButtonBackground.Height, GraphicsUnit.Pixel, this.ImgAtri);
					}else
					{
						MyGraphics.DrawImage(this._ButtonBackground, btnrec, new Rectangle(0, 0, _ButtonBackground.Width, _ButtonBackground.Height), GraphicsUnit.Pixel);
					}	
				}
				
				//Bordes de el boton
				if(ButtonBorder)
				{
					Pen ClipPen;
                    
					// Non-flat buttons get a shadow border whose last argument is true when the
					// button is neither pressed nor switched on; disabled flat buttons get no
					// border.
					if(!this.FlatApperance)
					{
                        cbp = (Enabled ? this.BackColor : Color.FromArgb(212, 208, 200));

                        Border.DrawShadowBorder(MyGraphics,new System.Drawing.Point(0,0),this.Size,cbp, !(_Down) && (!(_AsSwitch) || !(__SwitchState)));
					}else if (this.Enabled)
					{
						//Si el boton se encuentra presionado, usar el borde presionado
						if(_Down)
						{
							ClipPen = new System.Drawing.Pen(this._ButtonBorderPressedColor, _ButtonBorderWidth);
						}else
						{
							ClipPen = new System.Drawing.Pen(this._ButtonBorderColor, _ButtonBorderWidth);
						}											

                        // A pen strokes centred on the path, so insetting by half its width keeps
                        // the line inside; e.g. width 3 draws at (1,1) with size Width-3 by
                        // Height-3.
                        MyGraphics.DrawRectangle(ClipPen, (int)(ClipPen.Width / 2), (int)(ClipPen.Width / 2),
                            this.ClientRectangle.Width - (int)ClipPen.Width, Height - (int)ClipPen.Width);

                        ClipPen.Dispose();
					}
				}

				//Clip region
				if(this.Focused)
				{
					// The dashed focus rectangle, inset 3 pixels, uses the inverted pressed colour
					// while pressed and the inverted back colour otherwise, so it contrasts with
					// the fill.
					System.Drawing.Pen DottedForDrawRectangle = new Pen(Color.FromArgb((_Down)?
						this.ButtonPressedColor.ToArgb()^16777215:this.BackColor.ToArgb()^16777215));

					try
					{
						DottedForDrawRectangle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
						MyGraphics.DrawRectangle(DottedForDrawRectangle, 3 + PersonalizedForm, 3 + PersonalizedForm, this.Width - 7, this.Height - 7);
					}
					finally
					{
						if(DottedForDrawRectangle != null)
							DottedForDrawRectangle.Dispose();
					}
				}

                bool isBackgroundValid = true;

                if (this.ButtonBackground != null)
                {
                    // With a background image, text is drawn only when the image is at least
                    // 2 pixels wide and 2 pixels tall.
                    isBackgroundValid = ButtonBackground.Width >= 2
                        && ButtonBackground.Height >= 2;
                }

                //Texto del control
                if ((this.Text != null) && (this.Text != ""))
                {
                    //Pintar sólo si el fondo es coherente
                    if (isBackgroundValid)
                    {
                        if (this.Enabled)
                        {
                            MyGraphics.DrawString(this.Text, this.Font, MyBrush, point.X, point.Y);
                        }
                        else
                        {
                            // Disabled text is drawn twice: white shifted by one pixel, then gray
                            // on top, for an engraved look.
                            MyGraphics.DrawString(this.Text, this.Font, MyBrush, point.X + 1, point.Y + 1);
                            MyBrush.Color = System.Drawing.Color.Gray;
                            MyGraphics.DrawString(this.Text, this.Font, MyBrush, point.X, point.Y);
                        }
                    }
                }

				//Liberar objetos de memoria
				if(MyBrush != null) MyBrush.Dispose();

			}
			finally
			{
				// The bitmap's Graphics is released even if drawing throws, before the bitmap is
				// copied to the screen.
				if(MyGraphics != null) 
					MyGraphics.Dispose();
			}

			//Imagen final dibujada
			e.Graphics.DrawImage(mPShadowBitmap, 0, 0);
		}

		/// <summary>
		/// The Refresh redraws the dashed focus rectangle, which depends on Focused.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			//Lanzar evento
			base.OnGotFocus(e);

			//Seleccionar checkbox
			if (!_AsSwitch)
				this.Checked = true;

			//Dar refresco
			this.Refresh();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			//Lanzar evento
			base.OnLostFocus(e);

			//Deseleccionar checkbox
			if (!_AsSwitch)
				this.Checked = false;

			//Redibujar control
			this.Refresh();
		}

		/// <summary>
		/// Takes an event-handler signature so it can be attached directly to another control's
		/// event; sender is ignored.
		/// </summary>
		public void PerformClick(object sender, System.EventArgs e)
		{
			this.OnClick(e);
		}

		/// <summary>
		/// Each click toggles Checked, whether or not the button is in switch mode.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			//Check checkbox
			this.Checked = !__SwitchState;
			// The base Click event receives a new EventArgs, not the one passed in.
			base.OnClick(new EventArgs());

			//Close dialog
			if(btn_DialogResult != DialogResult.None)
			{
				try
				{
					System.Windows.Forms.Control Padre = this.Parent;
				
					// Only the nearest Form ancestor gets the result; setting it on a modally
					// shown form closes it, and an InvalidOperationException from the assignment
					// is ignored.
					while(Padre != null)
					{
						if(Padre is System.Windows.Forms.Form)
						{
							((System.Windows.Forms.Form)Padre).DialogResult = this.btn_DialogResult;
							break;
						}

						Padre = Padre.Parent;
					}
				}
				catch(System.InvalidOperationException) {}
			}
		}

		/// <summary>
		/// Everything is drawn in OnPaintBackground; since base.OnPaint is not called, Paint event
		/// subscribers are never invoked.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			//Evitar el dibujo del control
			return;
		}
		#endregion

	}	
}
