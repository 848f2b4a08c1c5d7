/*
 * A small circular button that draws an X. Hovering sets a flag and forces a repaint, and leaving
 * clears it. Each paint draws through OnDraw into an off-screen buffer that is then copied to the
 * screen. OnDraw also trims the control's Region to the ellipse of its client area on every paint,
 * so the clipped shape follows any resize.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ixteVo.Forms
{
	/// <summary>
	/// 系统关闭按钮
	/// </summary>
	public class SystemClose : System.Windows.Forms.UserControl
	{
		public SystemClose()
		{
            this.DoubleBuffered = true; // 开启双缓冲
            this.ResizeRedraw = true;
            this.Size = new Size(15, 15);
			this.BackColor = Color.FromArgb(64,64,64);
			this.ForeColor = Color.Wheat;
			this.MouseHover += new EventHandler(SystemClose_MouseHover);
			this.MouseLeave += new EventHandler(SystemClose_MouseLeave);
		}
		/// <summary>
		/// Read by OnDraw to pick the background: translucent red while hovered, BackColor
		/// otherwise.
		/// </summary>
		private bool ShowOuter = false;
		public virtual void SystemClose_MouseHover(object sender, EventArgs e)
		{
			ShowOuter = true;
			this.Refresh();
		}
		public virtual void SystemClose_MouseLeave(object sender, EventArgs e)
		{
			ShowOuter = false;
			this.Refresh();
		}
        public virtual void OnDraw(Graphics g)
		{
			GraphicsPath gp = new GraphicsPath();
			Rectangle rect = this.ClientRectangle;
			gp.AddEllipse(rect);
			// The corners outside the circle stop being part of the control, both for drawing and
			// for mouse hits.
			this.Region = new Region(gp);
			if(ShowOuter)
			{
				g.Clear(Color.FromArgb(128,Color.Red));
			}
			else
			{
				g.Clear(this.BackColor);
			}
			Pen p = new Pen(this.ForeColor,1f);
			// The two corner-to-corner diagonals form the X. At 15x15, the first runs from (0,0)
			// to (15,15).
			g.DrawLine(p,0,0,this.Width,this.Height);
			g.DrawLine(p,this.Width,0,0,this.Height);
			p = new Pen(this.BackColor,2f);
			// Drawn after the lines, this 2-pixel BackColor ring covers the ends of the X along
			// the circle's edge.
			g.DrawEllipse(p,rect);
			p.Dispose();
		}
		
        //缓冲对象
        private BufferedGraphicsContext bgc = null;
        private BufferedGraphics bg = null;
        protected override void OnPaint(PaintEventArgs e)
        {
            
            bgc = BufferedGraphicsManager.Current;
            bg = bgc.Allocate(e.Graphics, new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height));
            OnDraw(bg.Graphics);//在内存DC上绘图
            bg.Render(e.Graphics);//将内存映像绘制到屏幕上
            bg.Dispose();
        }
    }
}
