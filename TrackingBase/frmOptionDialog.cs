using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ValdaBex
{
	public class frmOptionDialog : Form
	{
		private System.ComponentModel.IContainer components = null;
		private ValdaBexSettings valdaBexSettings1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;

		public frmOptionDialog()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmOptionDialog));
			this.valdaBexSettings1 = new ValdaBexSettings();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// valdaBexSettings1
			// 
			resources.ApplyResources(this.valdaBexSettings1, "valdaBexSettings1");
			this.valdaBexSettings1.Name = "valdaBexSettings1";
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.button2, "button2");
			this.button2.Name = "button2";
			this.button2.UseVisualStyleBackColor = true;
			// 
			// frmOptionDialog
			// 
			this.AcceptButton = this.button1;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button2;
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.valdaBexSettings1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmOptionDialog";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmOptionDialog_FormClosed);
			this.ResumeLayout(false);
		}

		private void frmOptionDialog_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (this.DialogResult == DialogResult.OK)
				this.valdaBexSettings1.SaveData();
		}

	}
}
