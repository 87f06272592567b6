namespace TemplateFields.Controls
{
    partial class FieldPanelContainer
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.controlerHost = new System.Windows.Forms.Integration.ElementHost();
            this.FieldPanelControl = new TemplateFields.Controls.FieldPanelControl();
            this.SuspendLayout();
            // 
            // controlerHost
            // 
            this.controlerHost.AutoSize = true;
            this.controlerHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlerHost.Location = new System.Drawing.Point(0, 0);
            this.controlerHost.Name = "controlerHost";
            this.controlerHost.Child = this.FieldPanelControl;
            this.controlerHost.Size = new System.Drawing.Size(530, 376);
            this.controlerHost.TabIndex = 0;
            this.controlerHost.Text = "elementHost1";
            // 
            // FieldPanelContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.controlerHost);
            this.Name = "FieldPanelContainer";
            this.Size = new System.Drawing.Size(530, 376);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        public System.Windows.Forms.Integration.ElementHost controlerHost;
        public TemplateFields.Controls.FieldPanelControl FieldPanelControl;
    }
}
