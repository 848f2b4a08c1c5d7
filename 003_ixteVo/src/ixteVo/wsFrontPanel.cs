/*
 * Drives a USB CW source from a form. Two NumberBoxes hold frequency and power, and a ComboButton
 * steps or edits whichever box last got focus. Every device action opens the port, sends one
 * setting, closes the port, then writes the outcome to labelState. RF output state is kept locally
 * in rfOn and shown by the output button image. The options dialog can replace the port name used
 * by later calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Usg303;

namespace ixteVo
{
	/// <summary>
	/// Front panel of the CW source: frequency, power, RF output and options.
	/// </summary>
	public class wsFrontPanel : Forms.GrayForm
	{
		private ixteVo.NumberBox numFrequency;
		private ixteVo.NumberBox numPower;
		private System.Windows.Forms.Label labelHz;
		private System.Windows.Forms.Label labelDbm;
		private ixteVo.ComboButton comboButton;
		private ixteVo.ImageButton bOutput;
		private ixteVo.Forms.UserButton bOptions;
		private System.Windows.Forms.Label labelState;
		private viUsbCwSource usb = new viUsbCwSource(CWSPN.USG303);
		/// <summary>
		/// Box the ComboButton acts on. It starts as numFrequency and follows whichever box last
		/// raised Enter.
		/// </summary>
		private NumberBox activeBox;
		/// <summary>
		/// Tracks the output state locally and changes only after the device confirms a toggle.
		/// </summary>
		private bool rfOn = false;
		private Bitmap imageOn = Placeholder(Color.LimeGreen);
		private Bitmap imageOff = Placeholder(Color.DimGray);

		public wsFrontPanel()
		{
			InitializeComponent();

			this.activeBox = this.numFrequency;
			this.bOutput.Image = this.imageOff;
			this.labelState.Text = usb.PortName;
		}

		static Bitmap Placeholder(Color color)
		{
			Bitmap image = new Bitmap(50, 50);
			using (Graphics g = Graphics.FromImage(image))
			{
				g.Clear(color);
				g.DrawString("RF", new Font(FontFamily.GenericSansSerif, 12F), Brushes.White, 12, 15);
			}
			return image;
		}

		void InitializeComponent()
		{
			this.numFrequency = new ixteVo.NumberBox();
			this.numPower = new ixteVo.NumberBox();
			this.labelHz = new System.Windows.Forms.Label();
			this.labelDbm = new System.Windows.Forms.Label();
			this.comboButton = new ixteVo.ComboButton();
			this.bOutput = new ixteVo.ImageButton();
			this.bOptions = new ixteVo.Forms.UserButton();
			this.labelState = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// numFrequency
			// 
			this.numFrequency.Location = new System.Drawing.Point(12, 30);
			this.numFrequency.Name = "numFrequency";
			this.numFrequency.TabIndex = 0;
			this.numFrequency.NumberChanged += new System.EventHandler(this.number_NumberChanged);
			this.numFrequency.Enter += new System.EventHandler(this.number_Enter);
			// 
			// numPower
			// 
			this.numPower.DecimalPlaces = 2;
			this.numPower.Interval = 0.01M;
			this.numPower.NumberMax = 10M;
			this.numPower.NumberMin = -40M;
			this.numPower.Number = 0M;
			this.numPower.Location = new System.Drawing.Point(12, 72);
			this.numPower.Name = "numPower";
			this.numPower.TabIndex = 1;
			this.numPower.NumberChanged += new System.EventHandler(this.number_NumberChanged);
			this.numPower.Enter += new System.EventHandler(this.number_Enter);
			// 
			// labelHz
			// 
			this.labelHz.AutoSize = true;
			this.labelHz.Location = new System.Drawing.Point(192, 34);
			this.labelHz.Name = "labelHz";
			this.labelHz.Text = "Hz";
			// 
			// labelDbm
			// 
			this.labelDbm.AutoSize = true;
			this.labelDbm.Location = new System.Drawing.Point(192, 76);
			this.labelDbm.Name = "labelDbm";
			this.labelDbm.Text = "dBm";
			// 
			// comboButton
			// 
			this.comboButton.Location = new System.Drawing.Point(245, 20);
			this.comboButton.Name = "comboButton";
			this.comboButton.Size = new System.Drawing.Size(110, 110);
			this.comboButton.TabIndex = 2;
			this.comboButton.evtUp += new System.EventHandler(this.comboButton_evtUp);
			this.comboButton.evtDown += new System.EventHandler(this.comboButton_evtDown);
			this.comboButton.evtLeft += new System.EventHandler(this.comboButton_evtLeft);
			this.comboButton.evtRight += new System.EventHandler(this.comboButton_evtRight);
			this.comboButton.evtCenter += new System.EventHandler(this.comboButton_evtCenter);
			// 
			// bOutput
			// 
			this.bOutput.Location = new System.Drawing.Point(370, 25);
			this.bOutput.Name = "bOutput";
			this.bOutput.Size = new System.Drawing.Size(50, 50);
			this.bOutput.TabIndex = 3;
			this.bOutput.Click += new System.EventHandler(this.bOutput_Click);
			// 
			// bOptions
			// 
			this.bOptions.Lab = "Opt";
			this.bOptions.Location = new System.Drawing.Point(375, 90);
			this.bOptions.Name = "bOptions";
			this.bOptions.Size = new System.Drawing.Size(40, 40);
			this.bOptions.TabIndex = 4;
			this.bOptions.Click += new System.EventHandler(this.bOptions_Click);
			// 
			// labelState
			// 
			this.labelState.AutoSize = true;
			this.labelState.Location = new System.Drawing.Point(12, 140);
			this.labelState.Name = "labelState";
			// 
			// wsFrontPanel
			// 
			this.ClientSize = new System.Drawing.Size(430, 170);
			this.Controls.Add(this.numFrequency);
			this.Controls.Add(this.numPower);
			this.Controls.Add(this.labelHz);
			this.Controls.Add(this.labelDbm);
			this.Controls.Add(this.comboButton);
			this.Controls.Add(this.bOutput);
			this.Controls.Add(this.bOptions);
			this.Controls.Add(this.labelState);
			this.Name = "wsFrontPanel";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ixteVo";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		bool OpenPort()
		{
			if (usb.Open())
			{
				return true;
			}
			this.labelState.Text = "Port " + usb.PortName + " does not open";
			return false;
		}

		void ShowState(bool success)
		{
			if (success)
			{
				// Frequency is divided by 1,000,000 before display, so 2,400,000 shows as 2.4.
				this.labelState.Text = new uState(numFrequency.Number / 1000000, numPower.Number).Info;
			}
			else
			{
				this.labelState.Text = "No answer from " + usb.PortName;
			}
		}

		void Send(NumberBox box)
		{
			if (!OpenPort())
			{
				return;
			}
			bool success = false;
			if (box == this.numFrequency)
			{
				usb.SetFrequency((double)box.Number, out success);
			}
			else
			{
				usb.SetPower((double)box.Number, out success);
			}
			// The port is closed before the result is shown, so each send holds it for only one
			// command.
			usb.Close();
			ShowState(success);
		}

		void number_NumberChanged(object sender, EventArgs e)
		{
			Send((NumberBox)sender);
		}

		void number_Enter(object sender, EventArgs e)
		{
			this.activeBox = (NumberBox)sender;
		}

		void comboButton_evtUp(object sender, EventArgs e)
		{
			this.activeBox.NumberUp();
		}

		void comboButton_evtDown(object sender, EventArgs e)
		{
			this.activeBox.NumberDown();
		}

		void comboButton_evtLeft(object sender, EventArgs e)
		{
			// The caret stops at position 1 and never moves to 0.
			if (this.activeBox.SelectionStart > 1)
			{
				this.activeBox.SelectionStart--;
			}
			this.activeBox.Focus();
		}

		void comboButton_evtRight(object sender, EventArgs e)
		{
			if (this.activeBox.SelectionStart < this.activeBox.Text.Length)
			{
				this.activeBox.SelectionStart++;
			}
			this.activeBox.Focus();
		}

		void comboButton_evtCenter(object sender, EventArgs e)
		{
			// Typed text is sent only if ValidateText accepts it.
			if (this.activeBox.ValidateText())
			{
				Send(this.activeBox);
			}
		}

		void bOutput_Click(object sender, EventArgs e)
		{
			if (!OpenPort())
			{
				return;
			}
			bool success = false;
			// Requests the opposite of the current local state. On failure, rfOn and the image
			// stay unchanged.
			usb.SetOutput(!rfOn, out success);
			usb.Close();
			if (success)
			{
				this.rfOn = !rfOn;
				this.bOutput.Image = rfOn ? imageOn : imageOff;
			}
			ShowState(success);
		}

		void bOptions_Click(object sender, EventArgs e)
		{
			using (FormOptions options = new FormOptions())
			{
				options.ShowDialog(this);
				// The port name is taken from the dialog however the dialog was closed.
				usb.PortName = options.usb.PortName;
			}
			this.labelState.Text = usb.PortName;
		}
	}
}
