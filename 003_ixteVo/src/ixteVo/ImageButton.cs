/*
 * Draws a button as its image stretched over the whole control and clipped to an ellipse filling
 * the client area. Gaining or losing focus repaints it through handlers hooked up in the
 * constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ixteVo
{
    public class ImageButton : Button
    {
        public ImageButton()
        {
            this.BackColor = Color.FromArgb(64, 64, 64);
            
            this.Enter += new EventHandler(this.ImageButton_Enter);
            this.Leave += new EventHandler(this.ImageButton_Leave);
        }


        public bool draw_outline = false;

        #region Button Events

        public virtual void ImageButton_MouseHover(object sender, System.EventArgs e)
        {
            this.Refresh();
        }

        public virtual void ImageButton_Enter(object sender, System.EventArgs e)
        {
            this.Refresh();
        }

        public virtual void ImageButton_MouseLeave(object sender, System.EventArgs e)
        {
            this.Refresh();
        }

        public virtual void ImageButton_Leave(object sender, System.EventArgs e)
        {
            this.Refresh();
        }
        #endregion

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pevent)
        {
            // With no image, nothing is drawn, base painting is skipped and the Region is left as
            // it was.
            if (this.Image == null)
            {
                return;
            }

            // Stretches the image to the control's full size, ignoring its aspect ratio.
            pevent.Graphics.DrawImage(this.Image, 0, 0, this.Width, this.Height);


            System.Drawing.Drawing2D.GraphicsPath circlePath = new System.Drawing.Drawing2D.GraphicsPath();

            Rectangle rect = this.ClientRectangle;

            circlePath.AddEllipse(rect);
            // Setting Region on every paint clips both drawing and mouse hits to the ellipse, so a
            // 40x20 button becomes a 40x20 oval.
            this.Region = new Region(circlePath);
        }
    }
}
