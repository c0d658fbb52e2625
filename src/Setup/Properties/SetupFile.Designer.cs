using System.Windows.Forms;

namespace Setup.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Setup.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
    }
}

namespace Setup {
    public class SetupFile : System.Windows.Forms.Form {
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupFile));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 30;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Step = 2;
            // 
            // SetupFile
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(231)))), ((int)(((byte)(231)))), ((int)(((byte)(231)))));
            this.Controls.Add(this.progressBar1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetupFile";
            this.Load += new System.EventHandler(this.Setup_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Setup_FormClosing);
            this.ResumeLayout(false);

        }
        #endregion
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ProgressBar progressBar1;
        public string site = string.Empty;
        private string state = string.Empty;
        private int wait = 0;
        private bool blnClose = false;
        private bool blnIsReplace = false;
        //用于安装
        private System.Resources.ResourceManager rm;
        public SetupFile(bool bIsReplace)
        {
            blnIsReplace = bIsReplace;
            InitializeComponent();
        }

        public SetupFile()
        {
            InitializeComponent();
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            if (progressBar1.Value < 70)
            {
                progressBar1.Value += 2;
            }
            else if (progressBar1.Value < 99)
            {
                progressBar1.Value += 1;
            }
            else if (progressBar1.Value == 99)
            {
                if (state == "Setup" || state == "Repair")
                {
                    setup();
                }
                else
                {
                    if (ReadRecord())
                    {
                        if (blnIsReplace)
                        {
                            RecoverSystemPage();
                        }
                        progressBar1.Value = 100;
                        wait = 1;
                    }
                    else
                    {
                        uninstall();
                    }
                }
            }
            else if (wait != 0 && wait < 20)
            {
                wait++;
            }
            else if (wait == 20)
            {
                timer1.Stop();
                if (state == "Setup")
                {
                    if (isEng())
                    {
                        MessageBox.Show("Setup Complete");
                        Class1.message = "The In Place Insert Image for HTML Editor has been installed in \"" + site + "\".";
                    }
                    else
                    {
                        MessageBox.Show("安装完成");
                        Class1.message = "文件已成功安装在\"" + site + "\"目录中！";
                    }
                }
                else if (state == "Repair")
                {
                    if (isEng())
                    {
                        MessageBox.Show("Repair Complete");
                        Class1.message = "The In Place Insert Image for HTML Editor installed in \"" + site + "\" has been repaired.";
                    }
                    else
                    {
                        MessageBox.Show("修复完成");
                        Class1.message = "\"" + site + "\"文件已成功修复！";
                    }
                }
                else
                {
                    if (isEng())
                    {
                        MessageBox.Show("Remove Complete");
                        Class1.message = "The In Place Insert Image for HTML Editor installed in \"" + site + "\" has been removed.";
                    }
                    else
                    {
                        MessageBox.Show("卸载完成");
                        Class1.message = "\"" + site + "\"文件已成功卸载！";
                    }
                }
                wait++;
                timer1.Start();
            }
            else if (wait < 35)
            {
                wait++;
            }
            else if (wait == 35)
            {
                timer1.Stop();
                blnClose = true;
                this.Close();
            }
        }

        private void setup()
        {
            string programsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
            string strPath = programsPath + @"\Common Files\Microsoft Shared\web server extensions\12\TEMPLATE\LAYOUTS\";

            //安装时检查目录是否存在
            if (!System.IO.Directory.Exists(strPath))
            {
                timer1.Stop();
                System.Windows.Forms.MessageBox.Show("Can not find \"" + strPath + "\"");
                blnClose = true;
                this.Close();
                return;
            }
            System.IO.Directory.CreateDirectory(strPath + @"CW_MOSS_Modules");
            rm = new System.Resources.ResourceManager("Setup.file", System.Reflection.Assembly.GetExecutingAssembly());


            //查看备份文件是否存在,不存在说明是第一次安装
            string strAssetPortalBrowserPath = strPath + @"AssetPortalBrowser.aspx";
            string strDialogMasterPath = strPath + @"dialog.master";
            System.IO.FileInfo fileAssetPortalBrowser = new System.IO.FileInfo(strAssetPortalBrowserPath);
            System.IO.FileInfo fileDialogMaster = new System.IO.FileInfo(strDialogMasterPath);
            
            if (blnIsReplace && !System.IO.File.Exists(strPath + @"CW_MOSS_Modules\AssetPortalBrowser.aspx_Bak"))
            {
                fileAssetPortalBrowser.MoveTo(strPath + @"CW_MOSS_Modules\AssetPortalBrowser.aspx_Bak");
            }

            if (blnIsReplace && !System.IO.File.Exists(strPath + @"CW_MOSS_Modules\dialog.master_Bak"))
            {
                fileDialogMaster.MoveTo(strPath + @"CW_MOSS_Modules\dialog.master_Bak");
            }

            //如果是安装，则需添加替代系统文件
            if (blnIsReplace)
            {
                //从补丁文件中释放AssetPortalBrowser.aspx文件
                byte[] bPortalBrowser = (byte[])rm.GetObject("AssetPortalBrowser.aspx");
                AddResources(strAssetPortalBrowserPath, bPortalBrowser);

                //从补丁文件中释放dialog.master
                byte[] bMaster = (byte[])rm.GetObject("dialog.master");
                AddResources(strDialogMasterPath, bMaster);
            }

            string[] arrDir = rm.GetString("dir").Split('|');
            //检查是否需要新建目录
            foreach (string strTemp in arrDir)
            {
                string strDir = strPath + strTemp;
                if (!System.IO.Directory.Exists(strDir)) System.IO.Directory.CreateDirectory(strDir);
            }

            string strSetupPath = string.Empty;
            for (int i = 1; ; i++)
            {
                if (i % 2 == 1)//文件路径
                {
                    string strFileName = rm.GetString(i.ToString());
                    if (strFileName == null) break;
                    strSetupPath = strPath + strFileName;
                }
                else//文件内容
                {
                    byte[] cByte = (byte[])rm.GetObject(i.ToString());
                    AddResources(strSetupPath, cByte);
                }
            }

            progressBar1.Value = 100;
            wait = 1;
        }

        private void AddResources(string strSetupPath, byte[] bData)
        {
            using (System.IO.FileStream fs = new System.IO.FileStream(strSetupPath, System.IO.FileMode.Create))
            {
                int length = bData.Length;
                int from = 0;
                const int PartSize = 1024;
                int size = PartSize;
                while (from < length)
                {
                    if (from + PartSize > length)
                    {
                        size = length - from;

                    }
                    fs.Write(bData, from, size);
                    from += PartSize;
                }
            }
        }
        private void uninstall()
        {
            string strPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + @"\Common Files\Microsoft Shared\web server extensions\12\TEMPLATE\LAYOUTS\";
            //删除Layout里的文件
            string[] arrFile = { "CW_MOSS_InsertImages.aspx", "CW_MOSS_InsertImages.master", 
                    "CW_MOSS_Modules\\InsertImages.js",
                    "CW_MOSS_Modules\\Images\\InsertImage.gif","CW_MOSS_Modules\\WebControls\\UploadFile.ascx"};

            RecoverSystemPage();

            for (int i = 0; i < arrFile.Length; i++)
            {
                string strFile = strPath + arrFile[i];
                if (System.IO.File.Exists(strFile)) System.IO.File.Delete(strFile);
            }

            string strDir = strPath + @"CW_MOSS_Modules\Images";
            if (System.IO.Directory.Exists(strDir))
            {
                System.IO.Directory.Delete(strDir);
            }
            //修改站点记录，将之去掉
            string programsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
            string strRecordPath = programsPath + @"\RegisteredSites.txt";
            if (System.IO.File.Exists(strRecordPath)) System.IO.File.Delete(strRecordPath);

            progressBar1.Value = 100;
            wait = 1;
        }

        private void RecoverSystemPage()
        {
            string strPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + @"\Common Files\Microsoft Shared\web server extensions\12\TEMPLATE\LAYOUTS\";
            //恢复系统原文件
            string strAssetPortalBrowserBakPath = strPath + @"CW_MOSS_Modules\AssetPortalBrowser.aspx_Bak";
            string strDialogMasterBakPath = strPath + @"CW_MOSS_Modules\dialog.master_Bak";

            if (System.IO.File.Exists(strAssetPortalBrowserBakPath))
            {
                //先删除原来文件
                if (System.IO.File.Exists(strPath + @"AssetPortalBrowser.aspx")) System.IO.File.Delete(strPath + @"AssetPortalBrowser.aspx");

                System.IO.FileInfo fileAssetPortalBrowser = new System.IO.FileInfo(strAssetPortalBrowserBakPath);
                fileAssetPortalBrowser.MoveTo(strPath + @"AssetPortalBrowser.aspx");
            }

            if (System.IO.File.Exists(strDialogMasterBakPath))
            {
                //先删除原来文件
                if (System.IO.File.Exists(strPath + @"dialog.master")) System.IO.File.Delete(strPath + @"dialog.master");

                System.IO.FileInfo fileDialogMaster = new System.IO.FileInfo(strDialogMasterBakPath);
                fileDialogMaster.MoveTo(strPath + @"dialog.master");
            }
        }

        private void Setup_Load(object sender, System.EventArgs e)
        {
            timer1.Stop();
            string strtext = this.Text;
            if (strtext == "Setup" || strtext == "安装")
            {
                state = "Setup";
            }
            else if (strtext == "Repair" || strtext == "修复")
            {
                state = "Repair";
            }
            timer1.Start();
        }

        private bool isEng()
        {
            bool flag = true;
            if (System.Globalization.CultureInfo.CurrentCulture.ToString() == "zh-CHS" || System.Globalization.CultureInfo.CurrentCulture.ToString() == "zh-CN")
            {
                flag = false;
            }
            return flag;
        }


        private bool ReadRecord()
        {
            string programsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
            string dirPath = programsPath + "\\";
            string fileNameWithPath = dirPath + @"RegisteredSites.txt";

            string strsites = "";
            bool bCFG = false;
            byte[] b = null;
            if (System.IO.File.Exists(fileNameWithPath))
            {
                using (System.IO.FileStream fileRead = new System.IO.FileStream(fileNameWithPath, System.IO.FileMode.Open))
                {
                    b = new byte[fileRead.Length];
                    fileRead.Read(b, 0, b.Length);
                    strsites = System.Text.Encoding.ASCII.GetString(b, 0, b.Length);
                }
            }
            else
            {
                System.IO.File.Create(fileNameWithPath).Close();
            }

            //分别得到各行内容
            string[] sitesInfo;
            sitesInfo = strsites.Split('|');
            if (sitesInfo.Length != 1 || sitesInfo[0] != "")
            {
                bCFG = true;
            }

            return bCFG;
        }

        private void Setup_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (!blnClose) e.Cancel = true;
        }

    }

}
