namespace VELTARA.SignPDFTool
{
    partial class FormMain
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblMessage = new System.Windows.Forms.ToolStripStatusLabel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpSignSingle = new System.Windows.Forms.TabPage();
            this.btnSign1 = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.grpCert = new System.Windows.Forms.GroupBox();
            this.lblCertInfor = new System.Windows.Forms.Label();
            this.picVerifyStatus = new System.Windows.Forms.PictureBox();
            this.Combo_Certs = new System.Windows.Forms.ComboBox();
            this.grpOutput = new System.Windows.Forms.GroupBox();
            this.btnSavePdfTo = new System.Windows.Forms.Button();
            this.txt_SignFilePath = new System.Windows.Forms.TextBox();
            this.grpInput = new System.Windows.Forms.GroupBox();
            this.btnChoosePdf = new System.Windows.Forms.Button();
            this.txt_PDFFilePath = new System.Windows.Forms.TextBox();
            this.tpSignMulti = new System.Windows.Forms.TabPage();
            this.btnSign2 = new System.Windows.Forms.Button();
            this.btnClose2 = new System.Windows.Forms.Button();
            this.grpCert2 = new System.Windows.Forms.GroupBox();
            this.lblCertInfor2 = new System.Windows.Forms.Label();
            this.pic2VerifyStatus = new System.Windows.Forms.PictureBox();
            this.combo_Certs2 = new System.Windows.Forms.ComboBox();
            this.grpOutputFolder = new System.Windows.Forms.GroupBox();
            this.lblOutputNote = new System.Windows.Forms.Label();
            this.btnChangeSaveFolderSignAll = new System.Windows.Forms.Button();
            this.txt_OutputFolder = new System.Windows.Forms.TextBox();
            this.grpInputFolder = new System.Windows.Forms.GroupBox();
            this.btnChangeFolderSignAll = new System.Windows.Forms.Button();
            this.txt_InputFolder = new System.Windows.Forms.TextBox();
            this.tpCfgDefault = new System.Windows.Forms.TabPage();
            this.btnSave = new System.Windows.Forms.Button();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tpCfgGeneral = new System.Windows.Forms.TabPage();
            this.lblTsaUrl = new System.Windows.Forms.Label();
            this.chbTSA = new System.Windows.Forms.CheckBox();
            this.txtTsaUrl = new System.Windows.Forms.TextBox();
            this.chbOnlineCheckingCert = new System.Windows.Forms.CheckBox();
            this.chbOCSPforCheckingCert = new System.Windows.Forms.CheckBox();
            this.tpCfgSignature = new System.Windows.Forms.TabPage();
            this.btnChangeImage = new System.Windows.Forms.Button();
            this.txtHeight = new System.Windows.Forms.TextBox();
            this.txtWidth = new System.Windows.Forms.TextBox();
            this.lblHeight = new System.Windows.Forms.Label();
            this.lblWidth = new System.Windows.Forms.Label();
            this.cboPosition = new System.Windows.Forms.ComboBox();
            this.lblPosition = new System.Windows.Forms.Label();
            this.lblImage = new System.Windows.Forms.Label();
            this.lblMode = new System.Windows.Forms.Label();
            this.cboMode = new System.Windows.Forms.ComboBox();
            this.picImage = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblSubTitle = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblFontSize = new System.Windows.Forms.Label();
            this.txtFontSize = new System.Windows.Forms.TextBox();
            this.chbSigningDate = new System.Windows.Forms.CheckBox();
            this.chbOrg = new System.Windows.Forms.CheckBox();
            this.chbEmail = new System.Windows.Forms.CheckBox();
            this.chbLabel = new System.Windows.Forms.CheckBox();
            this.grpShowInfo = new System.Windows.Forms.GroupBox();
            this.statusStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tpSignSingle.SuspendLayout();
            this.grpCert.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picVerifyStatus)).BeginInit();
            this.grpOutput.SuspendLayout();
            this.grpInput.SuspendLayout();
            this.tpSignMulti.SuspendLayout();
            this.grpCert2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic2VerifyStatus)).BeginInit();
            this.grpOutputFolder.SuspendLayout();
            this.grpInputFolder.SuspendLayout();
            this.tpCfgDefault.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tpCfgGeneral.SuspendLayout();
            this.tpCfgSignature.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picImage)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.grpShowInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblMessage});
            this.statusStrip1.Location = new System.Drawing.Point(0, 391);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(690, 22);
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lblMessage
            // 
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(16, 17);
            this.lblMessage.Text = "Sẵn sàng.";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tpSignSingle);
            this.tabControl1.Controls.Add(this.tpSignMulti);
            this.tabControl1.Controls.Add(this.tpCfgDefault);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 59);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(690, 332);
            this.tabControl1.TabIndex = 2;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tpSignSingle
            // 
            this.tpSignSingle.Controls.Add(this.btnSign1);
            this.tpSignSingle.Controls.Add(this.btnClose);
            this.tpSignSingle.Controls.Add(this.grpCert);
            this.tpSignSingle.Controls.Add(this.grpOutput);
            this.tpSignSingle.Controls.Add(this.grpInput);
            this.tpSignSingle.Location = new System.Drawing.Point(4, 22);
            this.tpSignSingle.Name = "tpSignSingle";
            this.tpSignSingle.Padding = new System.Windows.Forms.Padding(3);
            this.tpSignSingle.Size = new System.Drawing.Size(682, 306);
            this.tpSignSingle.TabIndex = 0;
            this.tpSignSingle.Text = "";
            this.tpSignSingle.UseVisualStyleBackColor = true;
            // 
            // btnSign1
            // 
            this.btnSign1.Font = new System.Drawing.Font(System.Windows.Forms.Control.DefaultFont.FontFamily, 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSign1.Location = new System.Drawing.Point(421, 251);
            this.btnSign1.Name = "btnSign1";
            this.btnSign1.Size = new System.Drawing.Size(118, 30);
            this.btnSign1.TabIndex = 4;
            this.btnSign1.Text = "";
            this.btnSign1.UseVisualStyleBackColor = true;
            this.btnSign1.Click += new System.EventHandler(this.btnSign1_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(569, 251);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(86, 30);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btn_Close_Click);
            // 
            // grpCert
            // 
            this.grpCert.Controls.Add(this.lblCertInfor);
            this.grpCert.Controls.Add(this.picVerifyStatus);
            this.grpCert.Controls.Add(this.Combo_Certs);
            this.grpCert.Location = new System.Drawing.Point(6, 150);
            this.grpCert.Name = "grpCert";
            this.grpCert.Size = new System.Drawing.Size(668, 85);
            this.grpCert.TabIndex = 2;
            this.grpCert.TabStop = false;
            this.grpCert.Text = "";
            // 
            // lblCertInfor
            // 
            this.lblCertInfor.AutoSize = true;
            this.lblCertInfor.Location = new System.Drawing.Point(7, 52);
            this.lblCertInfor.Name = "lblCertInfor";
            this.lblCertInfor.Size = new System.Drawing.Size(316, 13);
            this.lblCertInfor.TabIndex = 5;
            this.lblCertInfor.Text = "";
            // 
            // picVerifyStatus
            // 
            this.picVerifyStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picVerifyStatus.Image = global::VELTARA.SignPDFTool.Properties.Resources.alert2;
            this.picVerifyStatus.Location = new System.Drawing.Point(587, 28);
            this.picVerifyStatus.Name = "picVerifyStatus";
            this.picVerifyStatus.Size = new System.Drawing.Size(24, 24);
            this.picVerifyStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picVerifyStatus.TabIndex = 4;
            this.picVerifyStatus.TabStop = false;
            // 
            // Combo_Certs
            // 
            this.Combo_Certs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Combo_Certs.BackColor = System.Drawing.SystemColors.Control;
            this.Combo_Certs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Combo_Certs.FormattingEnabled = true;
            this.Combo_Certs.Location = new System.Drawing.Point(10, 28);
            this.Combo_Certs.Name = "Combo_Certs";
            this.Combo_Certs.Size = new System.Drawing.Size(542, 21);
            this.Combo_Certs.TabIndex = 3;
            this.Combo_Certs.DropDown += new System.EventHandler(this.combo_Certs_DropDown);
            this.Combo_Certs.SelectedIndexChanged += new System.EventHandler(this.combo_Certs_SelectedIndexChanged);
            this.Combo_Certs.TextChanged += new System.EventHandler(this.combo_Certs_TextChanged);
            // 
            // grpOutput
            // 
            this.grpOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpOutput.Controls.Add(this.btnSavePdfTo);
            this.grpOutput.Controls.Add(this.txt_SignFilePath);
            this.grpOutput.Location = new System.Drawing.Point(6, 83);
            this.grpOutput.Name = "grpOutput";
            this.grpOutput.Size = new System.Drawing.Size(668, 61);
            this.grpOutput.TabIndex = 1;
            this.grpOutput.TabStop = false;
            this.grpOutput.Text = "";
            // 
            // btnSavePdfTo
            // 
            this.btnSavePdfTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSavePdfTo.Location = new System.Drawing.Point(563, 20);
            this.btnSavePdfTo.Name = "btnSavePdfTo";
            this.btnSavePdfTo.Size = new System.Drawing.Size(86, 23);
            this.btnSavePdfTo.TabIndex = 2;
            this.btnSavePdfTo.Text = "";
            this.btnSavePdfTo.UseVisualStyleBackColor = true;
            this.btnSavePdfTo.Click += new System.EventHandler(this.btnSavePdfTo_Click);
            // 
            // txt_SignFilePath
            // 
            this.txt_SignFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_SignFilePath.Location = new System.Drawing.Point(10, 22);
            this.txt_SignFilePath.Name = "txt_SignFilePath";
            this.txt_SignFilePath.ReadOnly = true;
            this.txt_SignFilePath.Size = new System.Drawing.Size(542, 20);
            this.txt_SignFilePath.TabIndex = 0;
            // 
            // grpInput
            // 
            this.grpInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpInput.Controls.Add(this.btnChoosePdf);
            this.grpInput.Controls.Add(this.txt_PDFFilePath);
            this.grpInput.Location = new System.Drawing.Point(6, 16);
            this.grpInput.Name = "grpInput";
            this.grpInput.Size = new System.Drawing.Size(668, 61);
            this.grpInput.TabIndex = 0;
            this.grpInput.TabStop = false;
            this.grpInput.Text = "";
            // 
            // btnChoosePdf
            // 
            this.btnChoosePdf.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChoosePdf.Location = new System.Drawing.Point(563, 23);
            this.btnChoosePdf.Name = "btnChoosePdf";
            this.btnChoosePdf.Size = new System.Drawing.Size(86, 23);
            this.btnChoosePdf.TabIndex = 1;
            this.btnChoosePdf.Text = "";
            this.btnChoosePdf.UseVisualStyleBackColor = true;
            this.btnChoosePdf.Click += new System.EventHandler(this.btnChoosePdf_Click);
            // 
            // txt_PDFFilePath
            // 
            this.txt_PDFFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_PDFFilePath.Location = new System.Drawing.Point(10, 25);
            this.txt_PDFFilePath.Name = "txt_PDFFilePath";
            this.txt_PDFFilePath.ReadOnly = true;
            this.txt_PDFFilePath.Size = new System.Drawing.Size(542, 20);
            this.txt_PDFFilePath.TabIndex = 0;
            // 
            // tpSignMulti
            // 
            this.tpSignMulti.Controls.Add(this.btnSign2);
            this.tpSignMulti.Controls.Add(this.btnClose2);
            this.tpSignMulti.Controls.Add(this.grpCert2);
            this.tpSignMulti.Controls.Add(this.grpOutputFolder);
            this.tpSignMulti.Controls.Add(this.grpInputFolder);
            this.tpSignMulti.Location = new System.Drawing.Point(4, 22);
            this.tpSignMulti.Name = "tpSignMulti";
            this.tpSignMulti.Size = new System.Drawing.Size(682, 306);
            this.tpSignMulti.TabIndex = 2;
            this.tpSignMulti.Text = "";
            this.tpSignMulti.UseVisualStyleBackColor = true;
            // 
            // btnSign2
            // 
            this.btnSign2.Font = new System.Drawing.Font(System.Windows.Forms.Control.DefaultFont.FontFamily, 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSign2.Location = new System.Drawing.Point(419, 253);
            this.btnSign2.Name = "btnSign2";
            this.btnSign2.Size = new System.Drawing.Size(118, 30);
            this.btnSign2.TabIndex = 6;
            this.btnSign2.Text = "";
            this.btnSign2.UseVisualStyleBackColor = true;
            this.btnSign2.Click += new System.EventHandler(this.btnSignAllFile_Click);
            // 
            // btnClose2
            // 
            this.btnClose2.Location = new System.Drawing.Point(567, 253);
            this.btnClose2.Name = "btnClose2";
            this.btnClose2.Size = new System.Drawing.Size(86, 30);
            this.btnClose2.TabIndex = 7;
            this.btnClose2.Text = "";
            this.btnClose2.UseVisualStyleBackColor = true;
            this.btnClose2.Click += new System.EventHandler(this.btn_Close_Click);
            // 
            // grpCert2
            // 
            this.grpCert2.Controls.Add(this.lblCertInfor2);
            this.grpCert2.Controls.Add(this.pic2VerifyStatus);
            this.grpCert2.Controls.Add(this.combo_Certs2);
            this.grpCert2.Location = new System.Drawing.Point(6, 163);
            this.grpCert2.Name = "grpCert2";
            this.grpCert2.Size = new System.Drawing.Size(668, 75);
            this.grpCert2.TabIndex = 5;
            this.grpCert2.TabStop = false;
            this.grpCert2.Text = "";
            // 
            // lblCertInfor2
            // 
            this.lblCertInfor2.AutoSize = true;
            this.lblCertInfor2.Location = new System.Drawing.Point(7, 52);
            this.lblCertInfor2.Name = "lblCertInfor2";
            this.lblCertInfor2.Size = new System.Drawing.Size(316, 13);
            this.lblCertInfor2.TabIndex = 5;
            this.lblCertInfor2.Text = "";
            // 
            // pic2VerifyStatus
            // 
            this.pic2VerifyStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pic2VerifyStatus.Image = global::VELTARA.SignPDFTool.Properties.Resources.alert2;
            this.pic2VerifyStatus.Location = new System.Drawing.Point(587, 28);
            this.pic2VerifyStatus.Name = "pic2VerifyStatus";
            this.pic2VerifyStatus.Size = new System.Drawing.Size(24, 24);
            this.pic2VerifyStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pic2VerifyStatus.TabIndex = 4;
            this.pic2VerifyStatus.TabStop = false;
            // 
            // combo_Certs2
            // 
            this.combo_Certs2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.combo_Certs2.BackColor = System.Drawing.SystemColors.Control;
            this.combo_Certs2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combo_Certs2.FormattingEnabled = true;
            this.combo_Certs2.Location = new System.Drawing.Point(10, 28);
            this.combo_Certs2.Name = "combo_Certs2";
            this.combo_Certs2.Size = new System.Drawing.Size(542, 21);
            this.combo_Certs2.TabIndex = 3;
            this.combo_Certs2.DropDown += new System.EventHandler(this.combo_Certs_DropDown);
            this.combo_Certs2.SelectedIndexChanged += new System.EventHandler(this.combo_Certs_SelectedIndexChanged);
            this.combo_Certs2.TextChanged += new System.EventHandler(this.combo_Certs_TextChanged);
            // 
            // grpOutputFolder
            // 
            this.grpOutputFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpOutputFolder.Controls.Add(this.lblOutputNote);
            this.grpOutputFolder.Controls.Add(this.btnChangeSaveFolderSignAll);
            this.grpOutputFolder.Controls.Add(this.txt_OutputFolder);
            this.grpOutputFolder.Location = new System.Drawing.Point(6, 83);
            this.grpOutputFolder.Name = "grpOutputFolder";
            this.grpOutputFolder.Size = new System.Drawing.Size(668, 74);
            this.grpOutputFolder.TabIndex = 4;
            this.grpOutputFolder.TabStop = false;
            this.grpOutputFolder.Text = "";
            // 
            // lblOutputNote
            // 
            this.lblOutputNote.AutoSize = true;
            this.lblOutputNote.Location = new System.Drawing.Point(7, 45);
            this.lblOutputNote.Name = "lblOutputNote";
            this.lblOutputNote.Size = new System.Drawing.Size(380, 13);
            this.lblOutputNote.TabIndex = 5;
            this.lblOutputNote.Text = "";
            // 
            // btnChangeSaveFolderSignAll
            // 
            this.btnChangeSaveFolderSignAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChangeSaveFolderSignAll.Location = new System.Drawing.Point(563, 20);
            this.btnChangeSaveFolderSignAll.Name = "btnChangeSaveFolderSignAll";
            this.btnChangeSaveFolderSignAll.Size = new System.Drawing.Size(86, 23);
            this.btnChangeSaveFolderSignAll.TabIndex = 2;
            this.btnChangeSaveFolderSignAll.Text = "";
            this.btnChangeSaveFolderSignAll.UseVisualStyleBackColor = true;
            this.btnChangeSaveFolderSignAll.Click += new System.EventHandler(this.btnChangeSaveFolderSignAll_Click);
            // 
            // txt_OutputFolder
            // 
            this.txt_OutputFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_OutputFolder.Location = new System.Drawing.Point(10, 22);
            this.txt_OutputFolder.Name = "txt_OutputFolder";
            this.txt_OutputFolder.ReadOnly = true;
            this.txt_OutputFolder.Size = new System.Drawing.Size(542, 20);
            this.txt_OutputFolder.TabIndex = 0;
            // 
            // grpInputFolder
            // 
            this.grpInputFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpInputFolder.Controls.Add(this.btnChangeFolderSignAll);
            this.grpInputFolder.Controls.Add(this.txt_InputFolder);
            this.grpInputFolder.Location = new System.Drawing.Point(6, 16);
            this.grpInputFolder.Name = "grpInputFolder";
            this.grpInputFolder.Size = new System.Drawing.Size(668, 61);
            this.grpInputFolder.TabIndex = 3;
            this.grpInputFolder.TabStop = false;
            this.grpInputFolder.Text = "";
            // 
            // btnChangeFolderSignAll
            // 
            this.btnChangeFolderSignAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChangeFolderSignAll.Location = new System.Drawing.Point(563, 23);
            this.btnChangeFolderSignAll.Name = "btnChangeFolderSignAll";
            this.btnChangeFolderSignAll.Size = new System.Drawing.Size(86, 23);
            this.btnChangeFolderSignAll.TabIndex = 1;
            this.btnChangeFolderSignAll.Text = "";
            this.btnChangeFolderSignAll.UseVisualStyleBackColor = true;
            this.btnChangeFolderSignAll.Click += new System.EventHandler(this.btnChangeFolderSignAll_Click);
            // 
            // txt_InputFolder
            // 
            this.txt_InputFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txt_InputFolder.Location = new System.Drawing.Point(10, 25);
            this.txt_InputFolder.Name = "txt_InputFolder";
            this.txt_InputFolder.ReadOnly = true;
            this.txt_InputFolder.Size = new System.Drawing.Size(542, 20);
            this.txt_InputFolder.TabIndex = 0;
            // 
            // tpCfgDefault
            // 
            this.tpCfgDefault.Controls.Add(this.btnSave);
            this.tpCfgDefault.Controls.Add(this.tabControl2);
            this.tpCfgDefault.Location = new System.Drawing.Point(4, 22);
            this.tpCfgDefault.Name = "tpCfgDefault";
            this.tpCfgDefault.Padding = new System.Windows.Forms.Padding(3);
            this.tpCfgDefault.Size = new System.Drawing.Size(682, 306);
            this.tpCfgDefault.TabIndex = 1;
            this.tpCfgDefault.Text = "";
            this.tpCfgDefault.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(569, 277);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(101, 23);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // tabControl2
            // 
            this.tabControl2.Controls.Add(this.tpCfgGeneral);
            this.tabControl2.Controls.Add(this.tpCfgSignature);
            this.tabControl2.Location = new System.Drawing.Point(6, 6);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(668, 265);
            this.tabControl2.TabIndex = 0;
            // 
            // tpCfgGeneral
            // 
            this.tpCfgGeneral.Controls.Add(this.lblTsaUrl);
            this.tpCfgGeneral.Controls.Add(this.chbTSA);
            this.tpCfgGeneral.Controls.Add(this.txtTsaUrl);
            this.tpCfgGeneral.Controls.Add(this.chbOnlineCheckingCert);
            this.tpCfgGeneral.Controls.Add(this.chbOCSPforCheckingCert);
            this.tpCfgGeneral.Location = new System.Drawing.Point(4, 22);
            this.tpCfgGeneral.Name = "tpCfgGeneral";
            this.tpCfgGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpCfgGeneral.Size = new System.Drawing.Size(660, 239);
            this.tpCfgGeneral.TabIndex = 0;
            this.tpCfgGeneral.Text = "";
            this.tpCfgGeneral.UseVisualStyleBackColor = true;
            // 
            // lblTsaUrl
            // 
            this.lblTsaUrl.AutoSize = true;
            this.lblTsaUrl.Location = new System.Drawing.Point(41, 45);
            this.lblTsaUrl.Name = "lblTsaUrl";
            this.lblTsaUrl.Size = new System.Drawing.Size(63, 13);
            this.lblTsaUrl.TabIndex = 7;
            this.lblTsaUrl.Text = "";
            // 
            // chbTSA
            // 
            this.chbTSA.AutoSize = true;
            this.chbTSA.Checked = true;
            this.chbTSA.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbTSA.Location = new System.Drawing.Point(23, 17);
            this.chbTSA.Name = "chbTSA";
            this.chbTSA.Size = new System.Drawing.Size(219, 17);
            this.chbTSA.TabIndex = 3;
            this.chbTSA.Text = "";
            this.chbTSA.UseVisualStyleBackColor = true;
            // 
            // txtTsaUrl
            // 
            this.txtTsaUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTsaUrl.Font = new System.Drawing.Font(System.Windows.Forms.Control.DefaultFont.FontFamily, 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtTsaUrl.Location = new System.Drawing.Point(110, 40);
            this.txtTsaUrl.Name = "txtTsaUrl";
            this.txtTsaUrl.Size = new System.Drawing.Size(277, 21);
            this.txtTsaUrl.TabIndex = 6;
            this.txtTsaUrl.Text = "";
            // 
            // chbOnlineCheckingCert
            // 
            this.chbOnlineCheckingCert.AutoSize = true;
            this.chbOnlineCheckingCert.Checked = true;
            this.chbOnlineCheckingCert.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbOnlineCheckingCert.Location = new System.Drawing.Point(23, 88);
            this.chbOnlineCheckingCert.Name = "chbOnlineCheckingCert";
            this.chbOnlineCheckingCert.Size = new System.Drawing.Size(259, 17);
            this.chbOnlineCheckingCert.TabIndex = 4;
            this.chbOnlineCheckingCert.Text = "";
            this.chbOnlineCheckingCert.UseVisualStyleBackColor = true;
            // 
            // chbOCSPforCheckingCert
            // 
            this.chbOCSPforCheckingCert.AutoSize = true;
            this.chbOCSPforCheckingCert.Checked = true;
            this.chbOCSPforCheckingCert.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbOCSPforCheckingCert.Location = new System.Drawing.Point(23, 124);
            this.chbOCSPforCheckingCert.Name = "chbOCSPforCheckingCert";
            this.chbOCSPforCheckingCert.Size = new System.Drawing.Size(273, 17);
            this.chbOCSPforCheckingCert.TabIndex = 5;
            this.chbOCSPforCheckingCert.Text = "";
            this.chbOCSPforCheckingCert.UseVisualStyleBackColor = true;
            // 
            // tpCfgSignature
            // 
            this.tpCfgSignature.Controls.Add(this.grpShowInfo);
            this.tpCfgSignature.Controls.Add(this.btnChangeImage);
            this.tpCfgSignature.Controls.Add(this.txtHeight);
            this.tpCfgSignature.Controls.Add(this.txtFontSize);
            this.tpCfgSignature.Controls.Add(this.txtWidth);
            this.tpCfgSignature.Controls.Add(this.lblFontSize);
            this.tpCfgSignature.Controls.Add(this.lblHeight);
            this.tpCfgSignature.Controls.Add(this.lblWidth);
            this.tpCfgSignature.Controls.Add(this.cboPosition);
            this.tpCfgSignature.Controls.Add(this.lblPosition);
            this.tpCfgSignature.Controls.Add(this.lblImage);
            this.tpCfgSignature.Controls.Add(this.lblMode);
            this.tpCfgSignature.Controls.Add(this.cboMode);
            this.tpCfgSignature.Controls.Add(this.picImage);
            this.tpCfgSignature.Location = new System.Drawing.Point(4, 22);
            this.tpCfgSignature.Name = "tpCfgSignature";
            this.tpCfgSignature.Padding = new System.Windows.Forms.Padding(3);
            this.tpCfgSignature.Size = new System.Drawing.Size(660, 239);
            this.tpCfgSignature.TabIndex = 1;
            this.tpCfgSignature.Text = "";
            this.tpCfgSignature.UseVisualStyleBackColor = true;
            // 
            // btnChangeImage
            // 
            this.btnChangeImage.Location = new System.Drawing.Point(265, 165);
            this.btnChangeImage.Name = "btnChangeImage";
            this.btnChangeImage.Size = new System.Drawing.Size(75, 23);
            this.btnChangeImage.TabIndex = 7;
            this.btnChangeImage.Text = "";
            this.btnChangeImage.UseVisualStyleBackColor = true;
            this.btnChangeImage.Click += new System.EventHandler(this.btnChangeImage_Click);
            // 
            // txtHeight
            // 
            this.txtHeight.Location = new System.Drawing.Point(140, 138);
            this.txtHeight.Name = "txtHeight";
            this.txtHeight.Size = new System.Drawing.Size(78, 20);
            this.txtHeight.TabIndex = 5;
            this.txtHeight.Text = "";
            this.txtHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // txtWidth
            // 
            this.txtWidth.Location = new System.Drawing.Point(17, 138);
            this.txtWidth.Name = "txtWidth";
            this.txtWidth.Size = new System.Drawing.Size(84, 20);
            this.txtWidth.TabIndex = 5;
            this.txtWidth.Text = "";
            this.txtWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            // 
            // lblHeight
            // 
            this.lblHeight.AutoSize = true;
            this.lblHeight.Location = new System.Drawing.Point(137, 122);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(45, 13);
            this.lblHeight.TabIndex = 4;
            this.lblHeight.Text = "";
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.Location = new System.Drawing.Point(14, 122);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(48, 13);
            this.lblWidth.TabIndex = 4;
            this.lblWidth.Text = "";
            // 
            // cboPosition
            // 
            this.cboPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPosition.FormattingEnabled = true;
            this.cboPosition.Items.AddRange(new object[] {
            "",
            "",
            "",
            ""});
            this.cboPosition.Location = new System.Drawing.Point(17, 85);
            this.cboPosition.Name = "cboPosition";
            this.cboPosition.Size = new System.Drawing.Size(201, 21);
            this.cboPosition.TabIndex = 3;
            // 
            // lblPosition
            // 
            this.lblPosition.AutoSize = true;
            this.lblPosition.Location = new System.Drawing.Point(14, 69);
            this.lblPosition.Name = "lblPosition";
            this.lblPosition.Size = new System.Drawing.Size(104, 13);
            this.lblPosition.TabIndex = 2;
            this.lblPosition.Text = "";
            // 
            // lblImage
            // 
            this.lblImage.AutoSize = true;
            this.lblImage.Location = new System.Drawing.Point(262, 18);
            this.lblImage.Name = "lblImage";
            this.lblImage.Size = new System.Drawing.Size(88, 13);
            this.lblImage.TabIndex = 1;
            this.lblImage.Text = "";
            // 
            // lblMode
            // 
            this.lblMode.AutoSize = true;
            this.lblMode.Location = new System.Drawing.Point(14, 18);
            this.lblMode.Name = "lblMode";
            this.lblMode.Size = new System.Drawing.Size(103, 13);
            this.lblMode.TabIndex = 1;
            this.lblMode.Text = "";
            // 
            // cboMode
            // 
            this.cboMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMode.FormattingEnabled = true;
            this.cboMode.Items.AddRange(new object[] {
            "",
            "",
            ""});
            this.cboMode.Location = new System.Drawing.Point(17, 34);
            this.cboMode.Name = "cboMode";
            this.cboMode.Size = new System.Drawing.Size(201, 21);
            this.cboMode.TabIndex = 0;
            // 
            // picImage
            // 
            this.picImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picImage.Image = global::VELTARA.SignPDFTool.Properties.Resources.sigbg;
            this.picImage.Location = new System.Drawing.Point(265, 41);
            this.picImage.Name = "picImage";
            this.picImage.Size = new System.Drawing.Size(131, 117);
            this.picImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picImage.TabIndex = 6;
            this.picImage.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = global::VELTARA.SignPDFTool.Properties.Resources.banner;
            this.panel1.Controls.Add(this.lblSubTitle);
            this.panel1.Controls.Add(this.lblTitle);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(690, 59);
            this.panel1.TabIndex = 1;
            // 
            // lblSubTitle
            // 
            this.lblSubTitle.AutoSize = true;
            this.lblSubTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblSubTitle.Location = new System.Drawing.Point(14, 36);
            this.lblSubTitle.Name = "lblSubTitle";
            this.lblSubTitle.Size = new System.Drawing.Size(258, 13);
            this.lblSubTitle.TabIndex = 1;
            this.lblSubTitle.Text = "";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font(System.Windows.Forms.Control.DefaultFont.FontFamily, 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(12, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(150, 24);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::VELTARA.SignPDFTool.Properties.Resources.veltara;
            this.pictureBox1.Location = new System.Drawing.Point(573, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(113, 50);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // lblFontSize
            // 
            this.lblFontSize.AutoSize = true;
            this.lblFontSize.Location = new System.Drawing.Point(14, 175);
            this.lblFontSize.Name = "lblFontSize";
            this.lblFontSize.Size = new System.Drawing.Size(44, 13);
            this.lblFontSize.TabIndex = 4;
            this.lblFontSize.Text = "";
            // 
            // txtFontSize
            // 
            this.txtFontSize.Location = new System.Drawing.Point(17, 191);
            this.txtFontSize.Name = "txtFontSize";
            this.txtFontSize.Size = new System.Drawing.Size(84, 20);
            this.txtFontSize.TabIndex = 5;
            this.txtFontSize.Text = "0";
            this.txtFontSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_KeyPress);
            this.txtFontSize.Leave += new System.EventHandler(this.txtFontSize_Leave);
            // 
            // chbSigningDate
            // 
            this.chbSigningDate.AutoSize = true;
            this.chbSigningDate.Checked = true;
            this.chbSigningDate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbSigningDate.Location = new System.Drawing.Point(21, 160);
            this.chbSigningDate.Name = "chbSigningDate";
            this.chbSigningDate.Size = new System.Drawing.Size(84, 17);
            this.chbSigningDate.TabIndex = 8;
            this.chbSigningDate.Text = "";
            this.chbSigningDate.UseVisualStyleBackColor = true;
            // 
            // chbOrg
            // 
            this.chbOrg.AutoSize = true;
            this.chbOrg.Checked = true;
            this.chbOrg.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbOrg.Location = new System.Drawing.Point(21, 118);
            this.chbOrg.Name = "chbOrg";
            this.chbOrg.Size = new System.Drawing.Size(66, 17);
            this.chbOrg.TabIndex = 9;
            this.chbOrg.Text = "";
            this.chbOrg.UseVisualStyleBackColor = true;
            // 
            // chbEmail
            // 
            this.chbEmail.AutoSize = true;
            this.chbEmail.Checked = true;
            this.chbEmail.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbEmail.Location = new System.Drawing.Point(21, 76);
            this.chbEmail.Name = "chbEmail";
            this.chbEmail.Size = new System.Drawing.Size(51, 17);
            this.chbEmail.TabIndex = 10;
            this.chbEmail.Text = "";
            this.chbEmail.UseVisualStyleBackColor = true;
            // 
            // chbLabel
            // 
            this.chbLabel.AutoSize = true;
            this.chbLabel.Checked = true;
            this.chbLabel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbLabel.Location = new System.Drawing.Point(21, 34);
            this.chbLabel.Name = "chbLabel";
            this.chbLabel.Size = new System.Drawing.Size(96, 17);
            this.chbLabel.TabIndex = 11;
            this.chbLabel.Text = "";
            this.chbLabel.UseVisualStyleBackColor = true;
            // 
            // grpShowInfo
            // 
            this.grpShowInfo.Controls.Add(this.chbLabel);
            this.grpShowInfo.Controls.Add(this.chbSigningDate);
            this.grpShowInfo.Controls.Add(this.chbEmail);
            this.grpShowInfo.Controls.Add(this.chbOrg);
            this.grpShowInfo.Location = new System.Drawing.Point(465, 18);
            this.grpShowInfo.Name = "grpShowInfo";
            this.grpShowInfo.Size = new System.Drawing.Size(159, 199);
            this.grpShowInfo.TabIndex = 12;
            this.grpShowInfo.TabStop = false;
            this.grpShowInfo.Text = "";
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(690, 413);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(706, 452);
            this.MinimumSize = new System.Drawing.Size(706, 452);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.Shown += new System.EventHandler(this.FormMain_Shown);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tpSignSingle.ResumeLayout(false);
            this.grpCert.ResumeLayout(false);
            this.grpCert.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picVerifyStatus)).EndInit();
            this.grpOutput.ResumeLayout(false);
            this.grpOutput.PerformLayout();
            this.grpInput.ResumeLayout(false);
            this.grpInput.PerformLayout();
            this.tpSignMulti.ResumeLayout(false);
            this.grpCert2.ResumeLayout(false);
            this.grpCert2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pic2VerifyStatus)).EndInit();
            this.grpOutputFolder.ResumeLayout(false);
            this.grpOutputFolder.PerformLayout();
            this.grpInputFolder.ResumeLayout(false);
            this.grpInputFolder.PerformLayout();
            this.tpCfgDefault.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.tpCfgGeneral.ResumeLayout(false);
            this.tpCfgGeneral.PerformLayout();
            this.tpCfgSignature.ResumeLayout(false);
            this.tpCfgSignature.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picImage)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.grpShowInfo.ResumeLayout(false);
            this.grpShowInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lblMessage;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpSignSingle;
        private System.Windows.Forms.TabPage tpCfgDefault;
        private System.Windows.Forms.Label lblSubTitle;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.GroupBox grpInput;
        private System.Windows.Forms.Button btnChoosePdf;
        private System.Windows.Forms.TextBox txt_PDFFilePath;
        private System.Windows.Forms.GroupBox grpOutput;
        private System.Windows.Forms.Button btnSavePdfTo;
        private System.Windows.Forms.TextBox txt_SignFilePath;
        private System.Windows.Forms.GroupBox grpCert;
        private System.Windows.Forms.PictureBox picVerifyStatus;
        private System.Windows.Forms.ComboBox Combo_Certs;
        private System.Windows.Forms.Button btnSign1;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lblCertInfor;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tpCfgGeneral;
        private System.Windows.Forms.Label lblTsaUrl;
        private System.Windows.Forms.CheckBox chbTSA;
        private System.Windows.Forms.TextBox txtTsaUrl;
        private System.Windows.Forms.CheckBox chbOnlineCheckingCert;
        private System.Windows.Forms.CheckBox chbOCSPforCheckingCert;
        private System.Windows.Forms.TabPage tpCfgSignature;
        private System.Windows.Forms.Button btnChangeImage;
        private System.Windows.Forms.PictureBox picImage;
        private System.Windows.Forms.TextBox txtHeight;
        private System.Windows.Forms.TextBox txtWidth;
        private System.Windows.Forms.Label lblHeight;
        private System.Windows.Forms.Label lblWidth;
        private System.Windows.Forms.ComboBox cboPosition;
        private System.Windows.Forms.Label lblPosition;
        private System.Windows.Forms.Label lblImage;
        private System.Windows.Forms.Label lblMode;
        private System.Windows.Forms.ComboBox cboMode;
        private System.Windows.Forms.TabPage tpSignMulti;
        private System.Windows.Forms.GroupBox grpCert2;
        private System.Windows.Forms.Label lblCertInfor2;
        private System.Windows.Forms.PictureBox pic2VerifyStatus;
        private System.Windows.Forms.ComboBox combo_Certs2;
        private System.Windows.Forms.GroupBox grpOutputFolder;
        private System.Windows.Forms.Button btnChangeSaveFolderSignAll;
        private System.Windows.Forms.TextBox txt_OutputFolder;
        private System.Windows.Forms.GroupBox grpInputFolder;
        private System.Windows.Forms.Button btnChangeFolderSignAll;
        private System.Windows.Forms.TextBox txt_InputFolder;
        private System.Windows.Forms.Label lblOutputNote;
        private System.Windows.Forms.Button btnSign2;
        private System.Windows.Forms.Button btnClose2;
        private System.Windows.Forms.TextBox txtFontSize;
        private System.Windows.Forms.Label lblFontSize;
        private System.Windows.Forms.GroupBox grpShowInfo;
        private System.Windows.Forms.CheckBox chbLabel;
        private System.Windows.Forms.CheckBox chbSigningDate;
        private System.Windows.Forms.CheckBox chbEmail;
        private System.Windows.Forms.CheckBox chbOrg;
    }
}
