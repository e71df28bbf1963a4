namespace ValdaBex
{
    class OptionsPage1 : AddinExpress.MSO.ADXOlPropertyPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public OptionsPage1()
        {
            InitializeComponent();
        }

        #region Component Designer generated code

		private ValdaBexSettings valdaBexSettings1;
		
		/// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.valdaBexSettings1 = new ValdaBexSettings();
			this.SuspendLayout();
			// 
			// valdaBexSettings1
			// 
			this.valdaBexSettings1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.valdaBexSettings1.Location = new System.Drawing.Point(0, 0);
			this.valdaBexSettings1.Name = "valdaBexSettings1";
			this.valdaBexSettings1.Size = new System.Drawing.Size(383, 324);
			this.valdaBexSettings1.TabIndex = 0;
			this.valdaBexSettings1.StatusChanged += new System.EventHandler(this.valdaBexSettings1_StatusChanged);
			// 
			// OptionsPage1
			// 
			this.Controls.Add(this.valdaBexSettings1);
			this.Name = "OptionsPage1";
			this.Size = new System.Drawing.Size(383, 324);
			this.Apply += new System.EventHandler(this.OptionsPage1_Apply);
			this.Dirty += new AddinExpress.MSO.ADXDirty_EventHandler(this.OptionsPage1_Dirty);
			this.ResumeLayout(false);

        }
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void OnStatusChange()
        {
            try
            {
                if (this.clientSite == null)
                    this.GetType().InvokeMember("GetClientSite", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.NonPublic,
                        null, this, null);
                this.clientSite.GetType().InvokeMember("OnStatusChange", System.Reflection.BindingFlags.InvokeMethod, null, this.clientSite, null);
            }
            catch
            {
                this.clientSite = null;
                base.OnStatusChange();
            }
        }

        private void OptionsPage1_Dirty(object sender, AddinExpress.MSO.ADXDirtyEventArgs e)
        {
            e.Dirty = true;
        }

        private void OptionsPage1_Apply(object sender, System.EventArgs e)
        {
			valdaBexSettings1.SaveData();
        }

		private void valdaBexSettings1_StatusChanged(object sender, System.EventArgs e)
		{
			OnStatusChange();
		}
	}
}
