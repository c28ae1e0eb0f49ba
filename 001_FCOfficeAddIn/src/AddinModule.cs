/*
 * Builds the add-in's ribbon and frees its components. InitializeComponent creates the ribbon
 * controls and image list inside the components container, adds one TalteRex tab holding a Word,
 * an Excel and a PowerPoint group of four buttons each, and wires the button clicks, the save
 * dialog's FileOk and AddinInitialize to their handlers. Dispose releases that container before
 * the base cleanup.
 */
namespace FC_Office_AddIn
{
    partial class AddinModule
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
            // components stays null until InitializeComponent or GetContainer creates it, so
            // disposal is skipped in that case.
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FC_Office_AddIn.AddinModule));
			this.adxRibbonTab1 = new AddinExpress.MSO.ADXRibbonTab(this.components);
			this.adxRibbonGroup2 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
			this.btnWordOpen = new AddinExpress.MSO.ADXRibbonButton(this.components);
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.btnWordSave = new AddinExpress.MSO.ADXRibbonButton(this.components);
			this.btnWordSaveAs = new AddinExpress.MSO.ADXRibbonButton(this.components);
			this.btnWordSettings = new AddinExpress.MSO.ADXRibbonButton(this.components);
			this.adxRibbonGroup1 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
			this.btnExcelOpen = new AddinExpress.MSO.ADXRibbonButton(this.components);
			this.btnExcelSave = new AddinExpress.MSO.ADXRibbonButton(this.components);
			this.btnExcelSaveAs = new AddinExpress.MSO.ADXRibbonButton(this.components);
			this.btnExcelSettings = new AddinExpress.MSO.ADXRibbonButton(this.components);
			this.adxRibbonGroup3 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
			this.btnPowerpointOpen = new AddinExpress.MSO.ADXRibbonButton(this.components);
			this.btnPowerpointSave = new AddinExpress.MSO.ADXRibbonButton(this.components);
			this.btnPowerpointSaveAs = new AddinExpress.MSO.ADXRibbonButton(this.components);
			this.btnPowerpointSettings = new AddinExpress.MSO.ADXRibbonButton(this.components);
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			// 
			// adxRibbonTab1
			// 
			this.adxRibbonTab1.Caption = "TalteRex";
			this.adxRibbonTab1.Controls.Add(this.adxRibbonGroup2);
			this.adxRibbonTab1.Controls.Add(this.adxRibbonGroup1);
			this.adxRibbonTab1.Controls.Add(this.adxRibbonGroup3);
			this.adxRibbonTab1.Id = "adxRibbonTab_b2383b43a31c4a55936842ee1d711066";
			this.adxRibbonTab1.Ribbons = ((AddinExpress.MSO.ADXRibbons)(((AddinExpress.MSO.ADXRibbons.adxrbWord2007Document | AddinExpress.MSO.ADXRibbons.adxrbExcel2007Workbook) 
            | AddinExpress.MSO.ADXRibbons.adxrbPowerPoint2007Presentation)));
			// 
			// adxRibbonGroup2
			// 
			this.adxRibbonGroup2.Caption = "TalteRex";
			this.adxRibbonGroup2.Controls.Add(this.btnWordOpen);
			this.adxRibbonGroup2.Controls.Add(this.btnWordSave);
			this.adxRibbonGroup2.Controls.Add(this.btnWordSaveAs);
			this.adxRibbonGroup2.Controls.Add(this.btnWordSettings);
			this.adxRibbonGroup2.Id = "adxRibbonGroup_dd4924cc6fe4494ba8ef6aead1d7b604";
			this.adxRibbonGroup2.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.adxRibbonGroup2.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbWord2007Document;
			// 
			// btnWordOpen
			// 
			this.btnWordOpen.Caption = "Open";
			this.btnWordOpen.Description = "Open From TalteRex";
			this.btnWordOpen.Id = "adxRibbonButton_a12c08313afc4a7992257b932317b85c";
			this.btnWordOpen.Image = 1;
			this.btnWordOpen.ImageList = this.imageList1;
			this.btnWordOpen.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.btnWordOpen.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbWord2007Document;
			this.btnWordOpen.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
			this.btnWordOpen.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.btnWordOpen_OnClick);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "apple-touch-icon.png");
			this.imageList1.Images.SetKeyName(1, "Open.png");
			this.imageList1.Images.SetKeyName(2, "Save.png");
			this.imageList1.Images.SetKeyName(3, "SaveAs.png");
			this.imageList1.Images.SetKeyName(4, "Settings.png");
			// 
			// btnWordSave
			// 
			this.btnWordSave.Caption = "Save";
			this.btnWordSave.Description = "Save to TalteRex";
			this.btnWordSave.Id = "adxRibbonButton_8fd97607e2034b5e84686037e7174073";
			this.btnWordSave.Image = 2;
			this.btnWordSave.ImageList = this.imageList1;
			this.btnWordSave.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.btnWordSave.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbWord2007Document;
			this.btnWordSave.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
			this.btnWordSave.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.btnWordSave_OnClick);
			// 
			// btnWordSaveAs
			// 
			this.btnWordSaveAs.Caption = "SaveAs";
			this.btnWordSaveAs.Description = "Save As to TalteRex";
			this.btnWordSaveAs.Id = "adxRibbonButton_7c5eccf98817432aa7ea658d78c013d1";
			this.btnWordSaveAs.Image = 3;
			this.btnWordSaveAs.ImageList = this.imageList1;
			this.btnWordSaveAs.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.btnWordSaveAs.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbWord2007Document;
			this.btnWordSaveAs.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
			this.btnWordSaveAs.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.btnWordSaveAs_OnClick);
			// 
			// btnWordSettings
			// 
			this.btnWordSettings.Caption = "Settings";
			this.btnWordSettings.Description = "Settings";
			this.btnWordSettings.Id = "adxRibbonButton_b59d515503a34cf1b0a7f6a82f4fa33a";
			this.btnWordSettings.Image = 4;
			this.btnWordSettings.ImageList = this.imageList1;
			this.btnWordSettings.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.btnWordSettings.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbWord2007Document;
			this.btnWordSettings.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
			this.btnWordSettings.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.btnWordSettings_OnClick);
			// 
			// adxRibbonGroup1
			// 
			this.adxRibbonGroup1.Caption = "TalteRex";
			this.adxRibbonGroup1.Controls.Add(this.btnExcelOpen);
			this.adxRibbonGroup1.Controls.Add(this.btnExcelSave);
			this.adxRibbonGroup1.Controls.Add(this.btnExcelSaveAs);
			this.adxRibbonGroup1.Controls.Add(this.btnExcelSettings);
			this.adxRibbonGroup1.Id = "adxRibbonGroup_bc6869a648b5435db5893f9eae3b7b20";
			this.adxRibbonGroup1.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.adxRibbonGroup1.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbExcel2007Workbook;
			// 
			// btnExcelOpen
			// 
			this.btnExcelOpen.Caption = "Open";
			this.btnExcelOpen.Id = "adxRibbonButton_14aff0c77a044f17bfa43ab415821647";
			this.btnExcelOpen.Image = 1;
			this.btnExcelOpen.ImageList = this.imageList1;
			this.btnExcelOpen.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.btnExcelOpen.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbExcel2007Workbook;
			this.btnExcelOpen.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
			this.btnExcelOpen.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.btnExcelOpen_OnClick);
			// 
			// btnExcelSave
			// 
			this.btnExcelSave.Caption = "Save";
			this.btnExcelSave.Id = "adxRibbonButton_0032f18253c447a28f8683921c4674e7";
			this.btnExcelSave.Image = 2;
			this.btnExcelSave.ImageList = this.imageList1;
			this.btnExcelSave.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.btnExcelSave.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbExcel2007Workbook;
			this.btnExcelSave.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
			this.btnExcelSave.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.btnExcelSave_OnClick);
			// 
			// btnExcelSaveAs
			// 
			this.btnExcelSaveAs.Caption = "SaveAs";
			this.btnExcelSaveAs.Id = "adxRibbonButton_7508a2ab140f4e9f9ffcb39d6484830b";
			this.btnExcelSaveAs.Image = 3;
			this.btnExcelSaveAs.ImageList = this.imageList1;
			this.btnExcelSaveAs.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.btnExcelSaveAs.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbExcel2007Workbook;
			this.btnExcelSaveAs.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
			this.btnExcelSaveAs.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.btnExcelSaveAs_OnClick);
			// 
			// btnExcelSettings
			// 
			this.btnExcelSettings.Caption = "Settings";
			this.btnExcelSettings.Id = "adxRibbonButton_ad1379d6e4994f4fb1b35f71b1c7f79e";
			this.btnExcelSettings.Image = 4;
			this.btnExcelSettings.ImageList = this.imageList1;
			this.btnExcelSettings.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.btnExcelSettings.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbExcel2007Workbook;
			this.btnExcelSettings.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
			this.btnExcelSettings.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.Settings_OnClick);
			// 
			// adxRibbonGroup3
			// 
			this.adxRibbonGroup3.Caption = "TalteRex";
			this.adxRibbonGroup3.Controls.Add(this.btnPowerpointOpen);
			this.adxRibbonGroup3.Controls.Add(this.btnPowerpointSave);
			this.adxRibbonGroup3.Controls.Add(this.btnPowerpointSaveAs);
			this.adxRibbonGroup3.Controls.Add(this.btnPowerpointSettings);
			this.adxRibbonGroup3.Id = "adxRibbonGroup_1a17cdfd65074ea685e77a7c2e6cb3d8";
			this.adxRibbonGroup3.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.adxRibbonGroup3.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbPowerPoint2007Presentation;
			// 
			// btnPowerpointOpen
			// 
			this.btnPowerpointOpen.Caption = "Open";
			this.btnPowerpointOpen.Id = "adxRibbonButton_059bb74fd51f4e85b65a18f3f91a70f8";
			this.btnPowerpointOpen.Image = 1;
			this.btnPowerpointOpen.ImageList = this.imageList1;
			this.btnPowerpointOpen.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.btnPowerpointOpen.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbPowerPoint2007Presentation;
			this.btnPowerpointOpen.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
			this.btnPowerpointOpen.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.btnPowerpointOpen_OnClick);
			// 
			// btnPowerpointSave
			// 
			this.btnPowerpointSave.Caption = "Save";
			this.btnPowerpointSave.Id = "adxRibbonButton_ac43c0258ca04b369107152dd1f4b6de";
			this.btnPowerpointSave.Image = 2;
			this.btnPowerpointSave.ImageList = this.imageList1;
			this.btnPowerpointSave.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.btnPowerpointSave.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbPowerPoint2007Presentation;
			this.btnPowerpointSave.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
			this.btnPowerpointSave.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.btnPowerpointSave_OnClick);
			// 
			// btnPowerpointSaveAs
			// 
			this.btnPowerpointSaveAs.Caption = "SaveAs";
			this.btnPowerpointSaveAs.Id = "adxRibbonButton_6eaa5b32a24e45e79b4c3331981bc71a";
			this.btnPowerpointSaveAs.Image = 3;
			this.btnPowerpointSaveAs.ImageList = this.imageList1;
			this.btnPowerpointSaveAs.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.btnPowerpointSaveAs.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbPowerPoint2007Presentation;
			this.btnPowerpointSaveAs.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
			this.btnPowerpointSaveAs.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.btnPowerpointSaveAs_OnClick);
			// 
			// btnPowerpointSettings
			// 
			this.btnPowerpointSettings.Caption = "Settings";
			this.btnPowerpointSettings.Id = "adxRibbonButton_e261368c898b498dae4c315513f864bc";
			this.btnPowerpointSettings.Image = 4;
			this.btnPowerpointSettings.ImageList = this.imageList1;
			this.btnPowerpointSettings.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.btnPowerpointSettings.Ribbons = AddinExpress.MSO.ADXRibbons.adxrbPowerPoint2007Presentation;
			this.btnPowerpointSettings.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
			this.btnPowerpointSettings.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.btnPowerpointSettings_OnClick);
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog1_FileOk);
			// 
			// AddinModule
			// 
			this.AddinName = "FC_Office_AddIn";
			this.SupportedApps = ((AddinExpress.MSO.ADXOfficeHostApp)((((((AddinExpress.MSO.ADXOfficeHostApp.ohaExcel | AddinExpress.MSO.ADXOfficeHostApp.ohaWord) 
            | AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook) 
            | AddinExpress.MSO.ADXOfficeHostApp.ohaPowerPoint) 
            | AddinExpress.MSO.ADXOfficeHostApp.ohaAccess) 
            | AddinExpress.MSO.ADXOfficeHostApp.ohaProject)));
			this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinInitialize);

        }

        #endregion

		private AddinExpress.MSO.ADXRibbonTab adxRibbonTab1;
		private AddinExpress.MSO.ADXRibbonGroup adxRibbonGroup1;
		private AddinExpress.MSO.ADXRibbonGroup adxRibbonGroup2;
		private AddinExpress.MSO.ADXRibbonGroup adxRibbonGroup3;
		private AddinExpress.MSO.ADXRibbonButton btnWordOpen;
		private AddinExpress.MSO.ADXRibbonButton btnExcelSettings;
		/// <summary>
		/// Buttons choose images by index (Open 1, Save 2, SaveAs 3, Settings 4), so reordering
		/// these keys changes every group's icons.
		/// </summary>
		private System.Windows.Forms.ImageList imageList1;
		private AddinExpress.MSO.ADXRibbonButton btnExcelOpen;
		private AddinExpress.MSO.ADXRibbonButton btnExcelSave;
		private AddinExpress.MSO.ADXRibbonButton btnWordSave;
		private AddinExpress.MSO.ADXRibbonButton btnWordSettings;
		private AddinExpress.MSO.ADXRibbonButton btnWordSaveAs;
		/// <summary>
		/// One dialog serves all Save and SaveAs buttons, each setting its Tag and Filter before
		/// showing it.
		/// </summary>
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private AddinExpress.MSO.ADXRibbonButton btnExcelSaveAs;
		private AddinExpress.MSO.ADXRibbonButton btnPowerpointOpen;
		private AddinExpress.MSO.ADXRibbonButton btnPowerpointSave;
		private AddinExpress.MSO.ADXRibbonButton btnPowerpointSaveAs;
		private AddinExpress.MSO.ADXRibbonButton btnPowerpointSettings;
	}
}
