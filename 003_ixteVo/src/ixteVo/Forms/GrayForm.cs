/*
 * Borderless dark-gray base form whose close button, pinned to the top-right corner, closes the
 * window.
 */
using System.Windows.Forms;

namespace ixteVo.Forms
{
	/// <summary>
	/// Gray base form of the program's windows, closed by its systemClose button.
	/// </summary>
	public class GrayForm : Form
	{
		protected SystemClose systemClose;

		public GrayForm()
		{
			InitializeComponent();
		}

		void InitializeComponent()
		{
			this.systemClose = new SystemClose();
			this.SuspendLayout();
			// 
			// systemClose
			// 
			this.systemClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.systemClose.Name = "systemClose";
			this.systemClose.Click += new System.EventHandler(this.systemClose_Click);
			// 
			// GrayForm
			// 
			this.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.ForeColor = System.Drawing.Color.White;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Controls.Add(this.systemClose);
			this.Load += new System.EventHandler(this.GrayForm_Load);
			this.ResumeLayout(false);
		}

		void GrayForm_Load(object sender, System.EventArgs e)
		{
			// This runs at load, so it uses the form's final client width, for example x = 780 in
			// an 800-wide form; the Top|Right anchor then keeps the button there on resize.
			this.systemClose.Location = new System.Drawing.Point(this.ClientSize.Width - 20, 5);
		}

		void systemClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
