namespace TeldaTia
{
	partial class frmMain
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
			this.pBar = new System.Windows.Forms.ProgressBar();
			this.btnUpdate = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.lbStatus = new System.Windows.Forms.Label();
			this.pnlProgress = new System.Windows.Forms.Panel();
			this.pnlInfo = new System.Windows.Forms.Panel();
			this.lbDetails = new System.Windows.Forms.Label();
			this.picStatus = new System.Windows.Forms.PictureBox();
			this.lbTitle = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pnlProgress.SuspendLayout();
			this.pnlInfo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picStatus)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// pBar
			// 
			this.pBar.Location = new System.Drawing.Point(12, 44);
			this.pBar.Name = "pBar";
			this.pBar.Size = new System.Drawing.Size(392, 23);
			this.pBar.TabIndex = 0;
			// 
			// btnUpdate
			// 
			this.btnUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnUpdate.Location = new System.Drawing.Point(197, 218);
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.Size = new System.Drawing.Size(120, 23);
			this.btnUpdate.TabIndex = 1;
			this.btnUpdate.Text = "Tải && Cài đặt";
			this.btnUpdate.Visible = false;
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.Location = new System.Drawing.Point(354, 218);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "Đóng";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lbStatus
			// 
			this.lbStatus.AutoSize = true;
			this.lbStatus.Location = new System.Drawing.Point(12, 9);
			this.lbStatus.Name = "lbStatus";
			this.lbStatus.Size = new System.Drawing.Size(146, 13);
			this.lbStatus.TabIndex = 3;
			this.lbStatus.Text = "Kiểm tra thông tin cập nhật....";
			// 
			// pnlProgress
			// 
			this.pnlProgress.Controls.Add(this.lbStatus);
			this.pnlProgress.Controls.Add(this.pBar);
			this.pnlProgress.Location = new System.Drawing.Point(25, 94);
			this.pnlProgress.Name = "pnlProgress";
			this.pnlProgress.Size = new System.Drawing.Size(417, 96);
			this.pnlProgress.TabIndex = 4;
			// 
			// pnlInfo
			// 
			this.pnlInfo.Controls.Add(this.lbDetails);
			this.pnlInfo.Controls.Add(this.picStatus);
			this.pnlInfo.Controls.Add(this.lbTitle);
			this.pnlInfo.Location = new System.Drawing.Point(498, 84);
			this.pnlInfo.Name = "pnlInfo";
			this.pnlInfo.Size = new System.Drawing.Size(417, 96);
			this.pnlInfo.TabIndex = 5;
			this.pnlInfo.Visible = false;
			// 
			// lbDetails
			// 
			this.lbDetails.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbDetails.Location = new System.Drawing.Point(69, 40);
			this.lbDetails.Name = "lbDetails";
			this.lbDetails.Size = new System.Drawing.Size(335, 46);
			this.lbDetails.TabIndex = 2;
			this.lbDetails.Text = "Hãy cập nhật ngay để sử dụng phiên bản mới nhất.";
			// 
			// picStatus
			// 
			this.picStatus.Location = new System.Drawing.Point(12, 17);
			this.picStatus.Name = "picStatus";
			this.picStatus.Size = new System.Drawing.Size(50, 50);
			this.picStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picStatus.TabIndex = 1;
			this.picStatus.TabStop = false;
			// 
			// lbTitle
			// 
			this.lbTitle.Location = new System.Drawing.Point(68, 17);
			this.lbTitle.Name = "lbTitle";
			this.lbTitle.Size = new System.Drawing.Size(336, 23);
			this.lbTitle.TabIndex = 0;
			this.lbTitle.Text = "Đã có cập nhật mới.";
			this.lbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.SteelBlue;
			this.panel1.Controls.Add(this.pictureBox1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(465, 75);
			this.panel1.TabIndex = 6;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::TeldaTia.Properties.Resources.veltara;
			this.pictureBox1.Location = new System.Drawing.Point(3, 3);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(127, 68);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// frmMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(465, 269);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.pnlInfo);
			this.Controls.Add(this.pnlProgress);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnUpdate);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(481, 308);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(481, 308);
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "VELTARA Sign Service Updater";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
			this.pnlProgress.ResumeLayout(false);
			this.pnlProgress.PerformLayout();
			this.pnlInfo.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picStatus)).EndInit();
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.ProgressBar pBar;
		private System.Windows.Forms.Button btnUpdate;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label lbStatus;
		private System.Windows.Forms.Panel pnlProgress;
		private System.Windows.Forms.Panel pnlInfo;
		private System.Windows.Forms.PictureBox picStatus;
		private System.Windows.Forms.Label lbTitle;
		private System.Windows.Forms.Label lbDetails;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBox1;
	}
}
