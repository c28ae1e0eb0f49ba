namespace FC_Office_AddIn
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Resources;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using AddinExpress.MSO;
    using ZENLANIX.Office.Common;
    using Word = Microsoft.Office.Interop.Word;
    using Excel = Microsoft.Office.Interop.Excel;
    using PowerPoint = Microsoft.Office.Interop.PowerPoint;
    using Access = Microsoft.Office.Interop.Access;
    using Office = Microsoft.Office.Core;

    [ProgId("FC_Office_AddIn.AddinModule")]
    [Guid("1AF41757-5ADD-40CE-9B15-D77B4CCEA5DC")]
    public partial class AddinModule : AddinExpress.MSO.ADXAddinModule
    {
        public AddinModule()
        {
            Application.EnableVisualStyles();
            InitializeComponent();
        }

        public override IContainer GetContainer()
        {
            if (components == null)
                components = new Container();
            return components;
        }
        [ComRegisterFunction()]
        public static void AddinRegister(Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXRegister(t);
        }
        [ComUnregisterFunction()]
        public static void AddinUnregister(Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXUnregister(t);
        }
        public override void UninstallControls()
        {
            base.UninstallControls();
        }
        #region Add-in Express automatic code
        // Required by Add-in Express — do not modify
        // the methods within this region

        public static AddinModule CurrentInstance
        {
            get
            {
                return AddinExpress.MSO.ADXAddinModule.CurrentInstance as AddinModule;
            }
        }

        public Access._Application AccessApp
        {
            get
            {
                return this.HostApplication as Access._Application;
            }
        }

        public Excel._Application ExcelApp
        {
            get
            {
                return this.HostApplication as Excel._Application;
            }
        }

        public Word._Application WordApp
        {
            get
            {
                return this.HostApplication as Word._Application;
            }
        }

        public PowerPoint._Application PowerPointApp
        {
            get
            {
                return this.HostApplication as PowerPoint._Application;
            }
        }
        #endregion

        private void btnWordOpen_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Constants.ApplicationType = ApplicationType.WORD;
            FileManager fileManager = new FileManager();
            fileManager.OpenFile();
        }



        private void Settings_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Constants.ApplicationType = ApplicationType.EXCEL;
            FrmSettingsNew.getInstance.Show();
        }

        private void btnExcelOpen_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Constants.ApplicationType = ApplicationType.EXCEL;
            FileManager fileManager = new FileManager();
            fileManager.OpenFile();
        }

        private void btnExcelSave_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Constants.ApplicationType = ApplicationType.EXCEL;
            if (ExcelApp.ActiveWorkbook.Path == "")
            {
                saveFileDialog1.Tag = null;
                saveFileDialog1.Filter = "Excel Workbook|*.xlsx|Excel 97-2003 Workbook|*.xls|All files|*.*";
                saveFileDialog1.ShowDialog();
            }
            else
            {
                ExcelApp.ActiveWorkbook.Save();
                FileManager fileManager = new FileManager();
                fileManager.SaveFile();
            }
        }

        private void btnWordSave_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Constants.ApplicationType = ApplicationType.WORD;
            if (WordApp.ActiveDocument.Path == "")
            {
                saveFileDialog1.Tag = null;
                saveFileDialog1.Filter = "Word Document|*.docx|Word 97-2003|*.doc|All files|*.*";
                saveFileDialog1.ShowDialog();
            }
            else
            {
                WordApp.ActiveDocument.Save();
                FileManager fileManager = new FileManager();
                fileManager.SaveFile();
            }
        }

        private void btnWordSettings_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Constants.ApplicationType = ApplicationType.WORD;
            FrmSettingsNew.getInstance.Show();
        }

        private void AddinModule_AddinInitialize(object sender, EventArgs e)
        {
            try
            {
                bool alltasksDone = false;
                Utility.APPFOLDERNAME = @"talterexofficeaddin";
                Utility.DeleteTempFolder(ref alltasksDone);
                if (alltasksDone)
                {
                    List<string> activeFolders = Utility.GetDirectoriesInTempFolder();
                    FileData fileData = new FileData();
                    fileData.CleanFileRecords(activeFolders);
                }
            }
            catch (Exception objException)
            {
                Logger.LogError("AddinModule Initializer " + objException.Message);
            }
        }

        private void btnWordSaveAs_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Constants.ApplicationType = ApplicationType.WORD;
            saveFileDialog1.Tag = "newremotelocation";
            saveFileDialog1.Filter = "Word Documents|*.docx|Word 97-2003|*.doc|All files|*.*";
            saveFileDialog1.ShowDialog();
        }

        private void saveFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                string finalOutputPath = saveFileDialog1.FileName;
                // The 97-2003 types (.doc, .xls, .ppt) are written in their own format; any other
                // name in the application's default one.
                string extension = System.IO.Path.GetExtension(finalOutputPath).ToLower();
                switch (Constants.ApplicationType)
                {
                    case ApplicationType.WORD:
                        WordApp.ActiveDocument.SaveAs(finalOutputPath, extension == ".doc" ? Word.WdSaveFormat.wdFormatDocument97 : Word.WdSaveFormat.wdFormatDocumentDefault);
                        break;
                    case ApplicationType.EXCEL:
                        ExcelApp.ActiveWorkbook.SaveAs(finalOutputPath, extension == ".xls" ? Excel.XlFileFormat.xlExcel8 : Excel.XlFileFormat.xlWorkbookDefault, AccessMode: Excel.XlSaveAsAccessMode.xlNoChange);
                        break;
                    case ApplicationType.POWERPOINT:
                        PowerPointApp.ActivePresentation.SaveCopyAs(finalOutputPath, extension == ".ppt" ? PowerPoint.PpSaveAsFileType.ppSaveAsPresentation : PowerPoint.PpSaveAsFileType.ppSaveAsDefault, Office.MsoTriState.msoTriStateMixed);
                        PowerPointApp.Presentations.Open(finalOutputPath, Office.MsoTriState.msoFalse, Office.MsoTriState.msoFalse, Office.MsoTriState.msoTrue);
                        break;
                }

                FileManager fileManager = new FileManager();
                if (saveFileDialog1.Tag != null && Convert.ToString(saveFileDialog1.Tag) == "newremotelocation")
                {
                    fileManager.SaveFile(true);
                }
                else { fileManager.SaveFile(); }
            }
            catch (Exception ex)
            {
                Logger.LogError("Save File Dialog Error. " + ex.Message);
                MessageBox.Show("Cannot Save to Local Path. Upload Cancelled. " + ex.Message);
            }
        }

        private void btnExcelSaveAs_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Constants.ApplicationType = ApplicationType.EXCEL;
            saveFileDialog1.Tag = "newremotelocation";
            saveFileDialog1.Filter = "Excel Workbook|*.xlsx|Excel 97-2003 Workbook|*.xls|All files|*.*";
            saveFileDialog1.ShowDialog();
        }

        FrmFileFolderChooser filefolderChooser = new FrmFileFolderChooser();

        private void btnPowerpointOpen_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Constants.ApplicationType = ApplicationType.POWERPOINT;
            FileManager fileManager = new FileManager();
            fileManager.OpenFile();
        }

        private void btnPowerpointSave_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Constants.ApplicationType = ApplicationType.POWERPOINT;
            if (PowerPointApp.ActivePresentation.Path == "")
            {
                saveFileDialog1.Tag = null;
                saveFileDialog1.Filter = "Powerpoint Presentation|*.pptx|Powerpoint 97-2003|*.ppt|All files|*.*";
                saveFileDialog1.ShowDialog();
            }
            else
            {
                PowerPointApp.ActivePresentation.Save();
                FileManager fileManager = new FileManager();
                fileManager.SaveFile();
            }
        }

        private void btnPowerpointSaveAs_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Constants.ApplicationType = ApplicationType.POWERPOINT;
            saveFileDialog1.Tag = "newremotelocation";
            saveFileDialog1.Filter = "Powerpoint Presentation|*.pptx|Powerpoint 97-2003|*.ppt|All files|*.*";
            saveFileDialog1.ShowDialog();
        }

        private void btnPowerpointSettings_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Constants.ApplicationType = ApplicationType.POWERPOINT;
            FrmSettingsNew.getInstance.Show();
        }
    }
    internal class Constants
    {
        public static ApplicationType ApplicationType;

        public static string RmcClientID
        {
            get
            {
                KeyValueData keyValueData = new KeyValueData();
                string value = keyValueData.getKeyValue("office-guid");
                if (value == null || value == "")
                {
                    value = Guid.NewGuid().ToString();
                    keyValueData.upsertKeyValue("office-guid", value);
                    return value;
                }
                return keyValueData.getKeyValue("office-guid");
            }
        }
    }
}
