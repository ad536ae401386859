namespace Installer
{
	partial class InstallerMainForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label_lightGreyProgressMessage = new System.Windows.Forms.Label();
			this.GUItimer = new System.Windows.Forms.Timer( this.components );
			this.textBoxInstallPath = new System.Windows.Forms.TextBox();
			this.buttonNext = new System.Windows.Forms.Button();
			this.buttonBrowseForInstallFolder = new System.Windows.Forms.Button();
			this.labelFolder = new System.Windows.Forms.Label();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.panel1 = new System.Windows.Forms.Panel();
			this.textBox_mainTopLeftText = new System.Windows.Forms.TextBox();
			this.pictureBox_topRightLogo = new System.Windows.Forms.PictureBox();
			this.panelCentreLargeGreyPanel = new System.Windows.Forms.Panel();
			this.checkBox_launchAppOnExit = new System.Windows.Forms.CheckBox();
			this.labelWarningMessage = new System.Windows.Forms.Label();
			this.labelPleaseWait = new System.Windows.Forms.Label();
			this.progressBar_installation = new LordeZo.CWProgressBarControl();
			this.label_InstallerSubText_line2 = new LordeZo.GrowLabel();
			this.label_InstallerSubText_line1 = new LordeZo.GrowLabel();
			this.buttonBack = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelSoftwareVersion = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			( (System.ComponentModel.ISupportInitialize)( this.pictureBox_topRightLogo ) ).BeginInit();
			this.panelCentreLargeGreyPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// label_lightGreyProgressMessage
			// 
			this.label_lightGreyProgressMessage.AutoSize = true;
			this.label_lightGreyProgressMessage.Font = new System.Drawing.Font( "Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.label_lightGreyProgressMessage.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.label_lightGreyProgressMessage.Location = new System.Drawing.Point( 261, 236 );
			this.label_lightGreyProgressMessage.Name = "label_lightGreyProgressMessage";
			this.label_lightGreyProgressMessage.Size = new System.Drawing.Size( 113, 15 );
			this.label_lightGreyProgressMessage.TabIndex = 0;
			this.label_lightGreyProgressMessage.Text = "progress message";
			this.label_lightGreyProgressMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// GUItimer
			// 
			this.GUItimer.Enabled = true;
			this.GUItimer.Tick += new System.EventHandler( this.GUItimerTick );
			// 
			// textBoxInstallPath
			// 
			this.textBoxInstallPath.Location = new System.Drawing.Point( 3, 114 );
			this.textBoxInstallPath.Name = "textBoxInstallPath";
			this.textBoxInstallPath.Size = new System.Drawing.Size( 413, 20 );
			this.textBoxInstallPath.TabIndex = 2;
			// 
			// buttonNext
			// 
			this.buttonNext.Location = new System.Drawing.Point( 435, 365 );
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.Size = new System.Drawing.Size( 88, 26 );
			this.buttonNext.TabIndex = 3;
			this.buttonNext.Text = "Next >";
			this.buttonNext.UseVisualStyleBackColor = true;
			this.buttonNext.Click += new System.EventHandler( this.buttonNEXT_Click );
			// 
			// buttonBrowseForInstallFolder
			// 
			this.buttonBrowseForInstallFolder.Location = new System.Drawing.Point( 422, 114 );
			this.buttonBrowseForInstallFolder.Name = "buttonBrowseForInstallFolder";
			this.buttonBrowseForInstallFolder.Size = new System.Drawing.Size( 101, 21 );
			this.buttonBrowseForInstallFolder.TabIndex = 4;
			this.buttonBrowseForInstallFolder.Text = "Browse";
			this.buttonBrowseForInstallFolder.UseVisualStyleBackColor = true;
			this.buttonBrowseForInstallFolder.Click += new System.EventHandler( this.buttonBROWSE_click );
			// 
			// labelFolder
			// 
			this.labelFolder.AutoSize = true;
			this.labelFolder.Location = new System.Drawing.Point( 3, 98 );
			this.labelFolder.Name = "labelFolder";
			this.labelFolder.Size = new System.Drawing.Size( 39, 13 );
			this.labelFolder.TabIndex = 5;
			this.labelFolder.Text = "Folder:";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.Add( this.textBox_mainTopLeftText );
			this.panel1.Controls.Add( this.pictureBox_topRightLogo );
			this.panel1.Location = new System.Drawing.Point( -1, 0 );
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size( 537, 90 );
			this.panel1.TabIndex = 6;
			// 
			// textBox_mainTopLeftText
			// 
			this.textBox_mainTopLeftText.BackColor = System.Drawing.Color.White;
			this.textBox_mainTopLeftText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox_mainTopLeftText.Enabled = false;
			this.textBox_mainTopLeftText.Font = new System.Drawing.Font( "Roboto", 12F );
			this.textBox_mainTopLeftText.ForeColor = System.Drawing.Color.Black;
			this.textBox_mainTopLeftText.Location = new System.Drawing.Point( 18, 16 );
			this.textBox_mainTopLeftText.Multiline = true;
			this.textBox_mainTopLeftText.Name = "textBox_mainTopLeftText";
			this.textBox_mainTopLeftText.ReadOnly = true;
			this.textBox_mainTopLeftText.Size = new System.Drawing.Size( 381, 56 );
			this.textBox_mainTopLeftText.TabIndex = 1;
			this.textBox_mainTopLeftText.Text = "mainTopLeftText";
			// 
			// pictureBox_topRightLogo
			// 
			this.pictureBox_topRightLogo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.pictureBox_topRightLogo.Location = new System.Drawing.Point( 405, 0 );
			this.pictureBox_topRightLogo.Name = "pictureBox_topRightLogo";
			this.pictureBox_topRightLogo.Size = new System.Drawing.Size( 125, 83 );
			this.pictureBox_topRightLogo.TabIndex = 0;
			this.pictureBox_topRightLogo.TabStop = false;
			// 
			// panelCentreLargeGreyPanel
			// 
			this.panelCentreLargeGreyPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelCentreLargeGreyPanel.Controls.Add( this.checkBox_launchAppOnExit );
			this.panelCentreLargeGreyPanel.Controls.Add( this.labelWarningMessage );
			this.panelCentreLargeGreyPanel.Controls.Add( this.labelPleaseWait );
			this.panelCentreLargeGreyPanel.Controls.Add( this.progressBar_installation );
			this.panelCentreLargeGreyPanel.Controls.Add( this.label_InstallerSubText_line2 );
			this.panelCentreLargeGreyPanel.Controls.Add( this.label_InstallerSubText_line1 );
			this.panelCentreLargeGreyPanel.Controls.Add( this.labelFolder );
			this.panelCentreLargeGreyPanel.Controls.Add( this.label_lightGreyProgressMessage );
			this.panelCentreLargeGreyPanel.Controls.Add( this.textBoxInstallPath );
			this.panelCentreLargeGreyPanel.Controls.Add( this.buttonBrowseForInstallFolder );
			this.panelCentreLargeGreyPanel.Location = new System.Drawing.Point( -1, 89 );
			this.panelCentreLargeGreyPanel.Name = "panelCentreLargeGreyPanel";
			this.panelCentreLargeGreyPanel.Size = new System.Drawing.Size( 537, 270 );
			this.panelCentreLargeGreyPanel.TabIndex = 7;
			// 
			// checkBox_launchAppOnExit
			// 
			this.checkBox_launchAppOnExit.AutoSize = true;
			this.checkBox_launchAppOnExit.Location = new System.Drawing.Point( 401, 190 );
			this.checkBox_launchAppOnExit.Name = "checkBox_launchAppOnExit";
			this.checkBox_launchAppOnExit.Size = new System.Drawing.Size( 121, 17 );
			this.checkBox_launchAppOnExit.TabIndex = 9;
			this.checkBox_launchAppOnExit.Text = "Launch App On Exit";
			this.checkBox_launchAppOnExit.UseVisualStyleBackColor = true;
			this.checkBox_launchAppOnExit.Visible = false;
			// 
			// labelWarningMessage
			// 
			this.labelWarningMessage.AutoSize = true;
			this.labelWarningMessage.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.labelWarningMessage.Location = new System.Drawing.Point( 43, 217 );
			this.labelWarningMessage.Name = "labelWarningMessage";
			this.labelWarningMessage.Size = new System.Drawing.Size( 120, 15 );
			this.labelWarningMessage.TabIndex = 8;
			this.labelWarningMessage.Text = "warning Message";
			this.labelWarningMessage.Visible = false;
			// 
			// labelPleaseWait
			// 
			this.labelPleaseWait.AutoSize = true;
			this.labelPleaseWait.Location = new System.Drawing.Point( 3, 147 );
			this.labelPleaseWait.Name = "labelPleaseWait";
			this.labelPleaseWait.Size = new System.Drawing.Size( 73, 13 );
			this.labelPleaseWait.TabIndex = 7;
			this.labelPleaseWait.Text = "Please Wait...";
			// 
			// progressBar_installation
			// 
			this.progressBar_installation.ForeColor = System.Drawing.Color.FromArgb( 192, 192, 255 );
			this.progressBar_installation.Location = new System.Drawing.Point( 6, 163 );
			this.progressBar_installation.Name = "progressBar_installation";
			this.progressBar_installation.Size = new System.Drawing.Size( 519, 21 );
			this.progressBar_installation.TabIndex = 6;
			// 
			// label_InstallerSubText_line2
			// 
			this.label_InstallerSubText_line2.AutoSize = true;
			this.label_InstallerSubText_line2.Location = new System.Drawing.Point( 14, 45 );
			this.label_InstallerSubText_line2.MaximumSize = new System.Drawing.Size( 500, 500 );
			this.label_InstallerSubText_line2.Name = "label_InstallerSubText_line2";
			this.label_InstallerSubText_line2.Size = new System.Drawing.Size( 110, 13 );
			this.label_InstallerSubText_line2.TabIndex = 1;
			this.label_InstallerSubText_line2.Text = "installer sub text line 2";
			// 
			// label_InstallerSubText_line1
			// 
			this.label_InstallerSubText_line1.AutoSize = true;
			this.label_InstallerSubText_line1.BackColor = System.Drawing.SystemColors.Control;
			this.label_InstallerSubText_line1.Location = new System.Drawing.Point( 14, 12 );
			this.label_InstallerSubText_line1.MaximumSize = new System.Drawing.Size( 500, 500 );
			this.label_InstallerSubText_line1.Name = "label_InstallerSubText_line1";
			this.label_InstallerSubText_line1.Size = new System.Drawing.Size( 110, 13 );
			this.label_InstallerSubText_line1.TabIndex = 0;
			this.label_InstallerSubText_line1.Text = "installer sub text line 1";
			// 
			// buttonBack
			// 
			this.buttonBack.Location = new System.Drawing.Point( 341, 365 );
			this.buttonBack.Name = "buttonBack";
			this.buttonBack.Size = new System.Drawing.Size( 88, 26 );
			this.buttonBack.TabIndex = 8;
			this.buttonBack.Text = "< Back";
			this.buttonBack.UseVisualStyleBackColor = true;
			this.buttonBack.Click += new System.EventHandler( this.buttonBACK_Click );
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point( 247, 365 );
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size( 88, 26 );
			this.buttonCancel.TabIndex = 9;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler( this.buttonCANCEL_Click );
			// 
			// labelSoftwareVersion
			// 
			this.labelSoftwareVersion.AutoSize = true;
			this.labelSoftwareVersion.Font = new System.Drawing.Font( "Microsoft Sans Serif", 7.25F );
			this.labelSoftwareVersion.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.labelSoftwareVersion.Location = new System.Drawing.Point( 14, 372 );
			this.labelSoftwareVersion.Name = "labelSoftwareVersion";
			this.labelSoftwareVersion.Size = new System.Drawing.Size( 82, 13 );
			this.labelSoftwareVersion.TabIndex = 10;
			this.labelSoftwareVersion.Text = "softwareVersion";
			// 
			// InstallerMainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 534, 398 );
			this.Controls.Add( this.labelSoftwareVersion );
			this.Controls.Add( this.buttonCancel );
			this.Controls.Add( this.buttonBack );
			this.Controls.Add( this.panelCentreLargeGreyPanel );
			this.Controls.Add( this.panel1 );
			this.Controls.Add( this.buttonNext );
			this.MaximizeBox = false;
			this.Name = "InstallerMainForm";
			this.Text = "Installer";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.FormClosing_event );
			this.panel1.ResumeLayout( false );
			this.panel1.PerformLayout();
			( (System.ComponentModel.ISupportInitialize)( this.pictureBox_topRightLogo ) ).EndInit();
			this.panelCentreLargeGreyPanel.ResumeLayout( false );
			this.panelCentreLargeGreyPanel.PerformLayout();
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label label_lightGreyProgressMessage;
		private System.Windows.Forms.Timer GUItimer;
		private System.Windows.Forms.TextBox textBoxInstallPath;
		private System.Windows.Forms.Button buttonNext;
		private System.Windows.Forms.Button buttonBrowseForInstallFolder;
		private System.Windows.Forms.Label labelFolder;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBox_topRightLogo;
		private System.Windows.Forms.Panel panelCentreLargeGreyPanel;
		private System.Windows.Forms.TextBox textBox_mainTopLeftText;
		private LordeZo.GrowLabel label_InstallerSubText_line2;
		private LordeZo.GrowLabel label_InstallerSubText_line1;
		private System.Windows.Forms.Button buttonBack;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelSoftwareVersion;
		private System.Windows.Forms.Label labelPleaseWait;
		private LordeZo.CWProgressBarControl progressBar_installation;
		private System.Windows.Forms.Label labelWarningMessage;
		private System.Windows.Forms.CheckBox checkBox_launchAppOnExit;
	}
}
