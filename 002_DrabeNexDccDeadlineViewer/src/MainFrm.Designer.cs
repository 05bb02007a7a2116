namespace DrabeNex.DccDeadlineViewer {
    partial class MainFrm {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainFrm));
            this.viewerBox = new PictureBox();
            this.viewrSplitContainer = new SplitContainer();
            ((System.ComponentModel.ISupportInitialize)(this.viewerBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewrSplitContainer)).BeginInit();
            this.viewrSplitContainer.Panel2.SuspendLayout();
            this.viewrSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // viewerBox
            // 
            this.viewerBox.Location = new System.Drawing.Point(3, 3);
            this.viewerBox.Name = "viewerBox";
            this.viewerBox.Size = new System.Drawing.Size(1000, 589);
            this.viewerBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.viewerBox.TabIndex = 0;
            this.viewerBox.TabStop = false;
            this.viewerBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ViewerBox_MouseDown);
            this.viewerBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ViewerBox_MouseMove);
            this.viewerBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ViewerBox_MouseUp);
            this.viewerBox.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.ViewerBox_MouseWheel);
            // 
            // viewrSplitContainer
            // 
            this.viewrSplitContainer.Dock = DockStyle.Fill;
            this.viewrSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.viewrSplitContainer.Name = "viewrSplitContainer";
            // 
            // viewrSplitContainer.Panel2
            // 
            this.viewrSplitContainer.Panel2.Controls.Add(this.viewerBox);
            this.viewrSplitContainer.Size = new System.Drawing.Size(1300, 613);
            this.viewrSplitContainer.SplitterDistance = 243;
            this.viewrSplitContainer.TabIndex = 1;
            // 
            // MainFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1300, 613);
            this.Controls.Add(this.viewrSplitContainer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainFrm";
            this.Text = "好目标阅读";
            this.Load += new System.EventHandler(this.MainFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.viewerBox)).EndInit();
            this.viewrSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.viewrSplitContainer)).EndInit();
            this.viewrSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        private PictureBox viewerBox;
        private SplitContainer viewrSplitContainer;
    }
}
