/*
 * Options dialog for a USB source: it fills the port list from GetActivePorts, and each button
 * opens the chosen port, sends one command and closes it again. Apply sends "EXREF " with "1" for
 * the external or "0" for the internal reference and warns if the write reports failure; Identify
 * sends "FLASH?" and ignores the result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Management;
using System.Windows.Forms;
using Usg303;

namespace ixteVo
{
	/// <summary>
	/// Description of FormOptions.
	/// </summary>
	public class FormOptions : Forms.GrayForm
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton radioExternal;
		private System.Windows.Forms.RadioButton radioInternal;
		private System.Windows.Forms.Button bIdentify;
		private System.Windows.Forms.Button bApply;
		private System.Windows.Forms.ComboBox comPorts;
		private System.Windows.Forms.Button bOK;
        /// <summary>
        /// Shared by every handler; each one sets PortName from the combo box text before calling
        /// Open.
        /// </summary>
        public viUsbCwSource usb = new viUsbCwSource(CWSPN.USG303);

		public FormOptions()
		{
			InitializeComponent();

            this.comPorts.Items.Clear();

			var ports = usb.GetActivePorts();
			
			foreach(var port in ports )
			{
                this.comPorts.Items.Add(port);
			}

            if (ports.Count > 0)
            {
                // Selecting index 0 raises SelectedIndexChanged, which copies the first port into
                // usb.PortName.
                this.comPorts.SelectedIndex = 0;
            }
		}

		void InitializeComponent()
		{
			this.comPorts = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.radioExternal = new System.Windows.Forms.RadioButton();
			this.radioInternal = new System.Windows.Forms.RadioButton();
			this.bIdentify = new System.Windows.Forms.Button();
			this.bApply = new System.Windows.Forms.Button();
			this.bOK = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// comPorts
			// 
			this.comPorts.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.comPorts.ForeColor = System.Drawing.Color.White;
			this.comPorts.FormattingEnabled = true;
			this.comPorts.Location = new System.Drawing.Point(68, 28);
			this.comPorts.Name = "comPorts";
			this.comPorts.Size = new System.Drawing.Size(121, 27);
			this.comPorts.TabIndex = 2;
			this.comPorts.Text = "ActivePorts";
			this.comPorts.SelectedIndexChanged += new System.EventHandler(this.comPorts_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 31);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(50, 19);
			this.label1.TabIndex = 3;
			this.label1.Text = "[Port]";
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.groupBox1.Controls.Add(this.radioExternal);
			this.groupBox1.Controls.Add(this.radioInternal);
			this.groupBox1.ForeColor = System.Drawing.Color.White;
			this.groupBox1.Location = new System.Drawing.Point(16, 62);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(173, 85);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Reference";
			// 
			// radioExternal
			// 
			this.radioExternal.AutoSize = true;
			this.radioExternal.Location = new System.Drawing.Point(7, 52);
			this.radioExternal.Name = "radioExternal";
			this.radioExternal.Size = new System.Drawing.Size(158, 23);
			this.radioExternal.TabIndex = 1;
			this.radioExternal.Text = "External Reference";
			this.radioExternal.UseVisualStyleBackColor = true;
			// 
			// radioInternal
			// 
			this.radioInternal.AutoSize = true;
			this.radioInternal.Checked = true;
			this.radioInternal.Location = new System.Drawing.Point(7, 23);
			this.radioInternal.Name = "radioInternal";
			this.radioInternal.Size = new System.Drawing.Size(156, 23);
			this.radioInternal.TabIndex = 0;
			this.radioInternal.TabStop = true;
			this.radioInternal.Text = "Internal Reference";
			this.radioInternal.UseVisualStyleBackColor = true;
			// 
			// bIdentify
			// 
			this.bIdentify.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bIdentify.BackColor = System.Drawing.Color.Gray;
			this.bIdentify.ForeColor = System.Drawing.Color.White;
			this.bIdentify.Location = new System.Drawing.Point(213, 27);
			this.bIdentify.Name = "bIdentify";
			this.bIdentify.Size = new System.Drawing.Size(75, 30);
			this.bIdentify.TabIndex = 5;
			this.bIdentify.Text = "Identify";
			this.bIdentify.UseVisualStyleBackColor = false;
			this.bIdentify.Click += new System.EventHandler(this.bIdentify_Click);
			// 
			// bApply
			// 
			this.bApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bApply.BackColor = System.Drawing.Color.Gray;
			this.bApply.ForeColor = System.Drawing.Color.White;
			this.bApply.Location = new System.Drawing.Point(213, 114);
			this.bApply.Name = "bApply";
			this.bApply.Size = new System.Drawing.Size(75, 30);
			this.bApply.TabIndex = 6;
			this.bApply.Text = "Apply";
			this.bApply.UseVisualStyleBackColor = false;
			this.bApply.Click += new System.EventHandler(this.bApply_Click);
			// 
			// bOK
			// 
			this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bOK.BackColor = System.Drawing.Color.Gray;
			this.bOK.ForeColor = System.Drawing.Color.White;
			this.bOK.Location = new System.Drawing.Point(213, 117);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(75, 30);
			this.bOK.TabIndex = 7;
			this.bOK.Text = "Close";
			this.bOK.UseVisualStyleBackColor = false;
			this.bOK.Visible = false;
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// FormOptions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 19F);
			this.ClientSize = new System.Drawing.Size(300, 159);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.bApply);
			this.Controls.Add(this.bIdentify);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comPorts);
			this.Name = "FormOptions";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Options";
			this.Controls.SetChildIndex(this.comPorts, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.groupBox1, 0);
			this.Controls.SetChildIndex(this.bIdentify, 0);
			this.Controls.SetChildIndex(this.bApply, 0);
			this.Controls.SetChildIndex(this.bOK, 0);
			this.Controls.SetChildIndex(this.systemClose, 0);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		void bApply_Click(object sender, System.EventArgs e)
		{
			bool success = false;
			usb.PortName = this.comPorts.Text;
			usb.Open();
			string value=string.Empty;
			if( radioExternal.Checked )
			{
				value = "1";
			} else
			{
				value = "0";
			}
			
			usb.Write("EXREF ",value, out success);
			
			if(success == false )
			{
				MessageBox.Show("Fail To Select Reference" , "USG402B"  , MessageBoxButtons.OK , MessageBoxIcon.Warning ); 
			}
			usb.Close();	
		}
		void bOK_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}
		
		void bIdentify_Click(object sender, System.EventArgs e)
		{
			bool success=false;
			usb.PortName = this.comPorts.Text;
			usb.Open();		
			usb.Write("FLASH?", out success);
			usb.Close();
		}

        void comPorts_SelectedIndexChanged(object sender, EventArgs e)
        {
            usb.PortName = this.comPorts.Text;
        }
	}
}
