/*
 * A circular button that shows the text in Lab centered inside an ellipse. A hover flag, set on
 * MouseHover and cleared on MouseLeave, inverts the colors. When hovered, the circle is filled
 * with ForeColor and the label is drawn in BackColor. Otherwise only the outline and the label are
 * drawn, both in ForeColor. Paints go through an off-screen buffer into OnDraw.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace ixteVo.Forms
{
	/// <summary>
	/// 自定义按钮
	/// </summary>
	public class UserButton : UserControl
	{
		private Rectangle rect;//按钮区域
		#region 构造函数
		/// <summary>
		/// 构造函数
		/// </summary>
		public UserButton()
		{
        	this.DoubleBuffered = true; // 开启双缓冲
            this.ResizeRedraw = true;
			Lab = "x";
			this.Size = new Size(15,15);
			this.BackColor = Color.FromArgb(64,64,64);
			this.ForeColor = Color.Wheat;
			// Inset by 1 on each side so the 1-pixel outline fits inside the bounds. A 15x15
			// control gives (1,1,13,13).
			rect = this.ClientRectangle;
			rect.Inflate(-1, -1);
			this.MouseHover += new EventHandler(UserButton_MouseHover);
			this.MouseLeave += new EventHandler(UserButton_MouseLeave);
			this.SizeChanged += new EventHandler(UserButton_SizeChanged);
		}
		
		private bool ShowOuter = false;
		public virtual void UserButton_MouseHover(object sender, EventArgs e)
		{
			ShowOuter = true;
			this.Refresh();
		}
		public virtual void UserButton_MouseLeave(object sender, EventArgs e)
		{
			ShowOuter = false;
			this.Refresh();
		}
		
		public string Lab {get;set;}
		
		void UserButton_SizeChanged(object sender, EventArgs e)
		{
			// Recomputed here because the constructor's value only matches the initial size.
			rect = this.ClientRectangle;
			rect.Inflate(-1, -1);
		}
		#endregion
		
		public virtual void OnDraw(Graphics g)
		{
			g.Clear(this.BackColor);
			SizeF size = g.MeasureString(Lab, this.Font);
			// Centers the label: with a width of 15 and a measured text width of 9, x is (15-9)/2
			// = 3.
			PointF p = new PointF((this.Width - size.Width) / 2, (this.Height - size.Height) / 2);
			if(ShowOuter)
			{
				// A 0 to 360 degree sweep fills the whole ellipse in rect.
				g.FillPie(new SolidBrush(this.ForeColor), rect, 0, 360);
				g.DrawString(Lab,this.Font,new SolidBrush(this.BackColor),p);
			}
			else
			{
				Pen outerE = new Pen(this.ForeColor, 1f);
				g.DrawString(Lab,this.Font,new SolidBrush(this.ForeColor),p);
				g.DrawEllipse(outerE,rect);
				outerE.Dispose();
			}
		}
		
		//缓冲对象
        private BufferedGraphicsContext bgc = null;
        private BufferedGraphics bg = null;
        protected override void OnPaint(PaintEventArgs e)
        {
            
            bgc = BufferedGraphicsManager.Current;
            // The buffer matches the client area and is allocated and disposed on every paint.
            bg = bgc.Allocate(e.Graphics, new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height));
            OnDraw(bg.Graphics);//在内存DC上绘图
            bg.Render(e.Graphics);//将内存映像绘制到屏幕上
            bg.Dispose();
        }
	}
}
