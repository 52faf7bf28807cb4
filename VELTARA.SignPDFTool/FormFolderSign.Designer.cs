namespace VELTARA.SignPDFTool
{
    partial class FormFolderSign
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFolderSign));
            this.tabControl_main = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.lbl_Status = new System.Windows.Forms.Label();
            this.lbl_StatusCaption = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.lbl_Result = new System.Windows.Forms.Label();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.cmdEnd = new System.Windows.Forms.Button();
            this.lbl_Signer = new System.Windows.Forms.Label();
            this.tb_SignInfo = new System.Windows.Forms.TextBox();
            this.btn_seeSignInfo = new System.Windows.Forms.Button();
            this.lbl_FolderIn = new System.Windows.Forms.Label();
            this.tb_FolderIn = new System.Windows.Forms.TextBox();
            this.lbl_FolderOut = new System.Windows.Forms.Label();
            this.tb_FolderOut = new System.Windows.Forms.TextBox();
            this.tabControl_main.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl_main
            // 
            this.tabControl_main.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabControl_main.Controls.Add(this.tabPage1);
            this.tabControl_main.Controls.Add(this.tabPage2);
            this.tabControl_main.Location = new System.Drawing.Point(16, 95);
            this.tabControl_main.Name = "tabControl_main";
            this.tabControl_main.SelectedIndex = 0;
            this.tabControl_main.Size = new System.Drawing.Size(588, 219);
            this.tabControl_main.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.lbl_Status);
            this.tabPage1.Controls.Add(this.lbl_StatusCaption);
            this.tabPage1.Controls.Add(this.progressBar1);
            this.tabPage1.Location = new System.Drawing.Point(4, 25);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(580, 190);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // lbl_Status
            // 
            this.lbl_Status.Location = new System.Drawing.Point(87, 61);
            this.lbl_Status.Name = "lbl_Status";
            this.lbl_Status.Size = new System.Drawing.Size(462, 49);
            this.lbl_Status.TabIndex = 2;
            this.lbl_Status.Text = "";
            // 
            // lbl_StatusCaption
            // 
            this.lbl_StatusCaption.AutoSize = true;
            this.lbl_StatusCaption.Location = new System.Drawing.Point(27, 61);
            this.lbl_StatusCaption.Name = "lbl_StatusCaption";
            this.lbl_StatusCaption.Size = new System.Drawing.Size(54, 13);
            this.lbl_StatusCaption.TabIndex = 1;
            this.lbl_StatusCaption.Text = "";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(30, 113);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(519, 23);
            this.progressBar1.TabIndex = 0;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.lbl_Result);
            this.tabPage2.Controls.Add(this.listView1);
            this.tabPage2.Location = new System.Drawing.Point(4, 25);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(580, 190);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // lbl_Result
            // 
            this.lbl_Result.AutoSize = true;
            this.lbl_Result.Location = new System.Drawing.Point(6, 3);
            this.lbl_Result.Name = "lbl_Result";
            this.lbl_Result.Size = new System.Drawing.Size(132, 13);
            this.lbl_Result.TabIndex = 1;
            this.lbl_Result.Text = "";
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView1.Location = new System.Drawing.Point(6, 19);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(576, 157);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "";
            this.columnHeader1.Width = 43;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "";
            this.columnHeader2.Width = 489;
            // 
            // cmdEnd
            // 
            this.cmdEnd.Location = new System.Drawing.Point(506, 320);
            this.cmdEnd.Name = "cmdEnd";
            this.cmdEnd.Size = new System.Drawing.Size(94, 30);
            this.cmdEnd.TabIndex = 1;
            this.cmdEnd.Text = "";
            this.cmdEnd.UseVisualStyleBackColor = true;
            this.cmdEnd.Click += new System.EventHandler(this.cmdEnd_Click);
            // 
            // lbl_Signer
            // 
            this.lbl_Signer.AutoSize = true;
            this.lbl_Signer.Location = new System.Drawing.Point(13, 20);
            this.lbl_Signer.Name = "lbl_Signer";
            this.lbl_Signer.Size = new System.Drawing.Size(110, 13);
            this.lbl_Signer.TabIndex = 2;
            this.lbl_Signer.Text = "";
            // 
            // tb_SignInfo
            // 
            this.tb_SignInfo.Location = new System.Drawing.Point(129, 17);
            this.tb_SignInfo.Name = "tb_SignInfo";
            this.tb_SignInfo.ReadOnly = true;
            this.tb_SignInfo.Size = new System.Drawing.Size(375, 20);
            this.tb_SignInfo.TabIndex = 3;
            // 
            // btn_seeSignInfo
            // 
            this.btn_seeSignInfo.Location = new System.Drawing.Point(525, 15);
            this.btn_seeSignInfo.Name = "btn_seeSignInfo";
            this.btn_seeSignInfo.Size = new System.Drawing.Size(75, 23);
            this.btn_seeSignInfo.TabIndex = 4;
            this.btn_seeSignInfo.Text = "";
            this.btn_seeSignInfo.UseVisualStyleBackColor = true;
            this.btn_seeSignInfo.Click += new System.EventHandler(this.btn_seeSignInfo_Click);
            // 
            // lbl_FolderIn
            // 
            this.lbl_FolderIn.AutoSize = true;
            this.lbl_FolderIn.Location = new System.Drawing.Point(46, 46);
            this.lbl_FolderIn.Name = "lbl_FolderIn";
            this.lbl_FolderIn.Size = new System.Drawing.Size(77, 13);
            this.lbl_FolderIn.TabIndex = 2;
            this.lbl_FolderIn.Text = "";
            // 
            // tb_FolderIn
            // 
            this.tb_FolderIn.Location = new System.Drawing.Point(129, 43);
            this.tb_FolderIn.Name = "tb_FolderIn";
            this.tb_FolderIn.ReadOnly = true;
            this.tb_FolderIn.Size = new System.Drawing.Size(471, 20);
            this.tb_FolderIn.TabIndex = 3;
            // 
            // lbl_FolderOut
            // 
            this.lbl_FolderOut.AutoSize = true;
            this.lbl_FolderOut.Location = new System.Drawing.Point(38, 72);
            this.lbl_FolderOut.Name = "lbl_FolderOut";
            this.lbl_FolderOut.Size = new System.Drawing.Size(85, 13);
            this.lbl_FolderOut.TabIndex = 2;
            this.lbl_FolderOut.Text = "";
            // 
            // tb_FolderOut
            // 
            this.tb_FolderOut.Location = new System.Drawing.Point(129, 69);
            this.tb_FolderOut.Name = "tb_FolderOut";
            this.tb_FolderOut.ReadOnly = true;
            this.tb_FolderOut.Size = new System.Drawing.Size(471, 20);
            this.tb_FolderOut.TabIndex = 3;
            // 
            // FormFolderSign
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(620, 362);
            this.Controls.Add(this.btn_seeSignInfo);
            this.Controls.Add(this.tb_FolderOut);
            this.Controls.Add(this.lbl_FolderOut);
            this.Controls.Add(this.tb_FolderIn);
            this.Controls.Add(this.lbl_FolderIn);
            this.Controls.Add(this.tb_SignInfo);
            this.Controls.Add(this.lbl_Signer);
            this.Controls.Add(this.cmdEnd);
            this.Controls.Add(this.tabControl_main);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(636, 401);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(636, 401);
            this.Name = "FormFolderSign";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "";
            this.Shown += new System.EventHandler(this.FormFolderSign_Shown);
            this.tabControl_main.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl_main;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button cmdEnd;
        private System.Windows.Forms.Label lbl_Signer;
        private System.Windows.Forms.TextBox tb_SignInfo;
        private System.Windows.Forms.Button btn_seeSignInfo;
        private System.Windows.Forms.Label lbl_FolderIn;
        private System.Windows.Forms.TextBox tb_FolderIn;
        private System.Windows.Forms.Label lbl_FolderOut;
        private System.Windows.Forms.TextBox tb_FolderOut;
        private System.Windows.Forms.Label lbl_Status;
        private System.Windows.Forms.Label lbl_StatusCaption;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label lbl_Result;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
    }
}
