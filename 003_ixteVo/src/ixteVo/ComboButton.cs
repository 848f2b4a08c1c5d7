/*
 * A round on-screen direction pad: four arrows around a central "ok" disc, and each zone raises
 * its own event when pressed. Mouse movement sets ComboButtonAction from where the cursor sits
 * relative to a center square of half-width InsSize. Every move, enter, leave and button change
 * triggers a repaint. OnPaint draws through a freshly allocated buffer into OnDraw, which clips
 * the control to an ellipse and colours the hovered arrow purple. A press fires the event for the
 * zone recorded by the last mouse move, and the arrow highlight stays off until the button is
 * released.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ixteVo
{
    public class ComboButton : UserControl
    {
        public ComboButton()
		{
			this.DoubleBuffered = true;
			// ResizeRedraw repaints on resize, which matters because OnDraw derives the clip
			// ellipse and every arrow position from the current Width and Height.
			this.ResizeRedraw = true;
			this.BackColor = Color.FromArgb(64, 64, 64);
			this.ForeColor = Color.FromArgb(192, 192, 192);
			this.Size = new Size(50, 50);
			
			// Half the side of the center square that separates the four arrow zones; with the
			// 50x50 default the square spans 10 to 40 on each axis.
			this.InsSize = 15;
			
			this.MouseMove += new MouseEventHandler(this.ComboButton_MouseMove);
			this.Enter += new EventHandler(this.ComboButton_Enter);
			this.Leave += new EventHandler(this.ComboButton_Leave);
			this.MouseLeave += new EventHandler(this.ComboButton_MouseLeave);
			this.MouseDown += new MouseEventHandler(this.ComboButton_MouseDown);
            
            this.MouseUp += new MouseEventHandler(this.ComboButton_MouseUp);
        }


        #region Private Declarations
        /// <summary>
        /// Zone under the cursor, written by ValidateAction and MouseLeave and read by MouseDown
        /// and OnDraw.
        /// </summary>
        private ComboButtonAction ComboButtonAction = ComboButtonAction.None;
		/// <summary>
		/// Cleared between MouseDown and MouseUp, so a pressed arrow is drawn in ForeColor instead
		/// of purple.
		/// </summary>
		private bool EnableHighlight = true;
		private BufferedGraphicsContext bgc;
		private BufferedGraphics bg;
		
		public int InsSize {get;set;}
		#endregion
		
		#region Public
		
		public event EventHandler evtUp;
		public event EventHandler evtDown;
		public event EventHandler evtLeft;
		public event EventHandler evtRight;
		public event EventHandler evtCenter;
		#endregion

        public bool draw_outline = true;
		
		#region Button Events
		public virtual void ComboButton_Enter(object sender, System.EventArgs e)
		{
			this.Refresh();
		}
		
		public virtual void ComboButton_Leave(object sender, System.EventArgs e)
		{
			this.Refresh();
		}
		
		public virtual void ComboButton_MouseMove(object sender, System.EventArgs e)
		{
			this.ValidateAction();
			this.Refresh();
		}
		
		public virtual void ComboButton_MouseLeave(object sender, System.EventArgs e)
		{
			// Resetting the zone here keeps an arrow from staying purple once the cursor is
			// outside the control.
			this.ComboButtonAction = ComboButtonAction.None;
			this.Refresh();
		}
		
		/// <summary>
		/// Maps the cursor to a zone using strict comparisons against middle plus or minus InsSize.
		/// With a 50x50 control and InsSize 15: X&lt;10 with 10&lt;Y&lt;40 is Left, X&gt;40 in that
		/// Y band is Right, and 10&lt;X&lt;40 is Up for Y&lt;10, Down for Y&gt;40, otherwise
		/// Center. Corners, and points exactly on a boundary such as X=10, give None.
		/// </summary>
		private void ValidateAction()
		{
			int middle_x=this.Width/2;
			int middle_y = this.Height/2;
			// MousePosition is in screen coordinates, so it is converted to client coordinates
			// before the comparisons.
			Point _point = this.PointToClient(MousePosition);

            if (_point.X < (middle_x-InsSize) && (_point.Y > (middle_y - InsSize) && _point.Y < (middle_y + InsSize)))
            {
                this.ComboButtonAction = ComboButtonAction.Left;
            }
            else if (_point.X > (middle_x+InsSize) && (_point.Y > (middle_y - InsSize) && _point.Y < (middle_y + InsSize)))
            {
                this.ComboButtonAction = ComboButtonAction.Right;
            }
            else if (_point.X >(middle_x-InsSize) && _point.X <(middle_x+InsSize))
            {
                if (_point.Y < (middle_y - InsSize))
                {
                    this.ComboButtonAction = ComboButtonAction.Up;
                }
                else if (_point.Y > (middle_y + InsSize))
                {
                    this.ComboButtonAction = ComboButtonAction.Down;
                }
                else
                {
                    this.ComboButtonAction = ComboButtonAction.Center;
                }				
			}
            else
            {
                this.ComboButtonAction = ComboButtonAction.None;
            }
		}
		
		
		/// <summary>
		/// The zone is not recomputed here; the press acts on whatever the last MouseMove stored,
		/// and None fires no event.
		/// </summary>
		public virtual void ComboButton_MouseDown(object sender, System.EventArgs e)
		{
			// The repaint runs before any handler, so the pressed arrow already shows in ForeColor
			// while handlers execute.
			this.EnableHighlight = false;
			this.Refresh();

			switch(this.ComboButtonAction)
			{
				case ComboButtonAction.Up:
					if (this.evtUp!=null) this.evtUp(this,new EventArgs());
					break;
				case ComboButtonAction.Down:
					if (this.evtDown!=null) this.evtDown(this,new EventArgs());
					break;
				case ComboButtonAction.Left:
					if (this.evtLeft!=null) this.evtLeft(this,new EventArgs());
					break;
				case ComboButtonAction.Right:
					if (this.evtRight!=null) this.evtRight(this,new EventArgs());
					break;
				case ComboButtonAction.Center:
					if (this.evtCenter!=null) this.evtCenter(this,new EventArgs());
					break;
			}
		}
		
		public virtual void ComboButton_MouseUp(object sender, System.EventArgs e)
		{
			this.EnableHighlight = true;
			this.Refresh();
		}
		#endregion
		
		#region Drawing
		/// <summary>
		/// Paints the whole control onto g; OnPaint calls it with the buffer's Graphics.
		/// </summary>
		public void OnDraw(Graphics g)
		{
		// Background Color.
			g.Clear(this.BackColor);
			
			System.Drawing.Drawing2D.GraphicsPath circlePath = new System.Drawing.Drawing2D.GraphicsPath();
			
			Rectangle rect=this.ClientRectangle;
			rect.Inflate(-1,-1);
			
			circlePath.AddEllipse(rect);
			// Setting Region clips both drawing and mouse hit-testing to the ellipse one pixel
			// inside the client area, so the corners outside it are not part of the control.
			this.Region = new Region(circlePath);
			
			Color gray = Color.FromArgb(32,32,32);
			Color purple = Color.Purple;
		// Outside Ellipse.
			rect.Inflate(-1,-1);
			
			Pen mypen;
			
			mypen = new Pen(gray, 1.0F);
			g.DrawEllipse( mypen, rect);

		// Middle Button.
			int cx=this.Width/2;
			int cy=this.Height/2;
			// Square of side 2*InsSize centered on the control, shrunk by one pixel for the middle
			// ring; a 50x50 control with InsSize 15 gives (10,10,30,30), then (11,11,28,28).
			rect = new Rectangle(cx-InsSize, cy-InsSize, InsSize+InsSize, InsSize+InsSize);
			rect.Inflate(-1,-1);
			
			mypen = new Pen(gray, 1.0F);
			g.DrawEllipse( mypen, rect);
			
		// Up Button.	
			if (this.ComboButtonAction==ComboButtonAction.Up && this.EnableHighlight==true)
			{
				mypen = new Pen(purple, 8.0F);
			}
			else
			{
				mypen = new Pen(this.ForeColor, 8.0F);
			}
			mypen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			mypen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
		//up
			g.DrawLine( mypen, cx , cy-InsSize-5, cx, 5);

			
		// Down Button.
			if (this.ComboButtonAction==ComboButtonAction.Down && this.EnableHighlight==true)
			{
				mypen = new Pen(purple, 8.0F);
			}
			else
			{
				mypen = new Pen(this.ForeColor, 8.0F);
			}
			mypen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			mypen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
			g.DrawLine( mypen, cx , cy+InsSize+5, cx, this.Height-5);
			
			
			
		// Left Button.
			if (this.ComboButtonAction==ComboButtonAction.Left && this.EnableHighlight==true)
			{
				mypen = new Pen(purple, 8.0F);
			}
			else
			{
				mypen = new Pen(this.ForeColor, 8.0F);
			}
			mypen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			mypen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
		//left
			g.DrawLine( mypen, cx-InsSize-5 , cy, 5, cy);
			
			
		// Right Button.
			if (this.ComboButtonAction==ComboButtonAction.Right && this.EnableHighlight==true)
			{
				mypen = new Pen(purple, 8.0F);
			}
			else
			{
				mypen = new Pen(this.ForeColor, 8.0F);
			}
			mypen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
			mypen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
			g.DrawLine( mypen, cx+InsSize+5 , cy, this.Width-5, cy);


			SolidBrush mybrush;
			// Center highlighting ignores EnableHighlight: while Center is the zone, the ring is
			// filled in ForeColor and "ok" is drawn in purple, first bold and then regular on top.
			if (this.ComboButtonAction==ComboButtonAction.Center)
			{
				mybrush = new SolidBrush(this.ForeColor);
				// Shrinks the middle-ring rectangle once more so the fill sits inside the ring
				// outline.
				rect.Inflate(-1,-1);

				g.FillEllipse(mybrush, rect);

				mybrush = new SolidBrush(purple);
				g.DrawString("ok",new System.Drawing.Font("Arial",12,FontStyle.Bold),mybrush,cx-InsSize,cy-InsSize+2);
			}
			else
			{
				mybrush = new SolidBrush(this.ForeColor);
			}
			
			g.DrawString("ok",new System.Drawing.Font("Arial",12),mybrush,cx-InsSize,cy-InsSize+2);

			mypen.Dispose();
			mybrush.Dispose();
		}
		#endregion
		
		#region Paint Event
		/// <summary>
		/// A buffer is allocated and disposed on every paint; OnDraw renders into it and Render
		/// copies the finished image to the screen in one step.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pevent)
		{
			bgc = BufferedGraphicsManager.Current;
			this.bg = this.bgc.Allocate(pevent.Graphics, new Rectangle(0, 0, this.ClientSize.Width, ClientSize.Height));
			this.OnDraw(this.bg.Graphics);
			this.bg.Render(pevent.Graphics);
			this.bg.Dispose();
		}       
		#endregion
    }
}
