/*
 * Unregisters a SharePoint site from the image-insert add-on. The user picks or types a site URL,
 * then a worker thread removes the CW_MOSS_InsertImage button entry from the site's editing-menu
 * XML and drops the URL from RegisteredSites.txt under Program Files. The worker and the UI share
 * only the state and message fields, which timer1 reads on the UI thread: "return" re-enables
 * input after a failure or no-op, "remove" opens Setup.SetupFile, and "close" closes this form.
 * checkOut records whether the XML file is checked out, so the catch block and form closing can
 * undo the checkout.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.SharePoint;

namespace WizardBeforeRun
{
    public partial class Form2 : Form
    {
        public Form2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disabling the combo box and button blocks a second run while the thread works; the timer
        /// enables them again once state becomes "return".
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            state = "configure";

            if (isEng())
            {
                toolStripStatusLabel1.Text = "Wait...";
            }
            else
            {
                toolStripStatusLabel1.Text = "正在卸载...";
            }

            comboBox1.Enabled = false;
            button1.Enabled = false;

            // Configure runs off the UI thread so the SharePoint calls do not freeze the form; it
            // reports back only through state and message.
            thread1 = new System.Threading.Thread(new System.Threading.ThreadStart(Configure));
            thread1.Priority = System.Threading.ThreadPriority.Highest;
            thread1.Start();
        }

        /// <summary>
        /// Opens the site in strInput and finds RTE2ToolbarExtension.xml in the editing-menu
        /// folder. Each early exit sets state to "return", and usually a message for the timer to
        /// show. On success it checks the file back in, removes the URL from the record file, and
        /// sets state to "remove".
        /// </summary>
        private void Configure()
        {
            try
            {
                //检查文件是否被签出
                SPSite site = new SPSite(strInput);
                SPWeb web = site.RootWeb;
                web.AllowUnsafeUpdates = true;
                SPFolder folder = web.GetFolder("_catalogs/masterpage/editing menu/");
                file = folder.Files["RTE2ToolbarExtension.xml"];
            }
            catch (System.IO.FileNotFoundException exp)
            {
                // The exception's own text becomes the message the timer shows.
                message = exp.Message;
                state = "return";
                return;
            }
            catch (UriFormatException)
            {
                if (isEng())
                {
                    message = " The site address you input is error!please input again or select one from list!";
                }
                else
                {
                    message = "站点地址输入有误，请重输或从列表中选择！";
                }
                state = "return";
                return;
            }
            catch (ArgumentException)
            {
                if (isEng())
                {
                    message = " \" _catalogs/masterpage/editing menu/RTE2ToolbarExtension.xml\" doesnot exist,please check it again!";
                }
                else
                {
                    message = "文件_catalogs/masterpage/editing menu/RTE2ToolbarExtension.xml不存在！";
                }
                state = "return";
                return;
            }

            // A file that is already checked out is left as it is, and the user is asked to check
            // it in first.
            if (file != null && file.CheckOutStatus != SPFile.SPCheckOutStatus.None)
            {
                //已签出
                if (isEng())
                {
                    message = "The file \"RTE2ToolbarExtension.xml\" has been checked out!Please check it in!";
                }
                else
                {
                    message = "请确保文件RTE2ToolbarExtension.xml处于迁入状态！";
                }

                state = "return";
            }
            else
            {
                //开始处理
                try
                {
                    file.CheckOut();
                    // Set right after CheckOut so the catch block below and Form2_FormClosing know
                    // to undo the checkout.
                    checkOut = true;

                    //从文件中读取出字符串
                    byte[] bytes = file.OpenBinary();
                    string strXml = new System.IO.StreamReader(new System.IO.MemoryStream(bytes)).ReadToEnd();

                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.LoadXml(strXml);

                    System.Xml.XmlNode nodeRoot = doc.SelectSingleNode("RTE2ToolbarExtensions");
                    System.Xml.XmlElement nodeButton = doc.CreateElement("RTE2ToolbarExtraButton");

                    nodeButton.SetAttribute("id", "CW_MOSS_InsertImage");
                    nodeButton.SetAttribute("src", "../CW_MOSS_Modules/InsertImages.js");

                    //删除原来的记录(判断Root是否有节点RTE2ToolbarExtraButton)
                    bool blnFindButton = false;
                    // Every direct child whose id attribute is CW_MOSS_InsertImage is removed;
                    // other buttons stay in the document that is saved.
                    if (nodeRoot.HasChildNodes)
                    {
                        foreach (System.Xml.XmlNode node in nodeRoot.ChildNodes)
                        {
                            if (node.Attributes["id"].Value == "CW_MOSS_InsertImage")
                            {
                                nodeRoot.RemoveChild(node);
                                blnFindButton = true;
                            }
                        }
                    }
                    //说明从未安装过
                    if (!blnFindButton)
                    {
                        // No matching button means the site never had the add-on, so the checkout
                        // is undone and neither the XML nor the record file is changed.
                        file.UndoCheckOut();
                        checkOut = false;
                        state = "return";

                        if (isEng())
                        {
                            MessageBox.Show("The site has not been registered.");
                        }
                        else
                        {
                            MessageBox.Show("此网站未安装程序,不需要卸载。");
                        }

                        return;
                    }

                    string strNewXml = doc.InnerXml;
                    // Putting a newline after every ">" keeps the saved file readable line by
                    // line. The file is read as UTF-8 (or as its byte-order mark says) and saved
                    // as UTF-8.
                    strNewXml = strNewXml.Replace(">", ">\n");
                    byte[] newBytes = System.Text.Encoding.UTF8.GetBytes(strNewXml);

                    //保存到文档
                    file.SaveBinary(newBytes);

                    // The site is dropped from RegisteredSites.txt only after the save and
                    // check-in succeed, so a failure before this point leaves the record as it
                    // was.
                    file.CheckIn("");
                    checkOut = false;
                    record();

                    state = "remove";

                }
                catch (Exception exp)
                {
                    MessageBox.Show(exp.Message);
                    state = "return";
                    // Any failure after CheckOut lands here, and the checkout is undone so the
                    // file is not left checked out.
                    if (checkOut)
                    {
                        file.UndoCheckOut();
                        checkOut = false;
                    }
                }
            }
        }

        /// <summary>
        /// The timer fires every 50 ms. message is cleared before MessageBox.Show because the box
        /// keeps the message loop running and ticks still arrive; if it were cleared afterwards, a
        /// re-entered tick would show the same text again.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (message != string.Empty)
            {
                string temp = message;
                message = string.Empty;
                MessageBox.Show(temp, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            if (state == "return")
            {
                state = string.Empty;
                comboBox1.Focus();
                comboBox1.Enabled = true;
                button1.Enabled = true;
                toolStripStatusLabel1.Text = "";
            }
            else if (state == "remove")
            {
                state = string.Empty;

                // checkBox1 becomes bIsReplace, which makes SetupFile restore the backed-up
                // AssetPortalBrowser.aspx and dialog.master. The name_Remove title is neither
                // Setup nor Repair, so SetupFile takes its removal path and deletes the layout
                // files only when RegisteredSites.txt is now empty.
                Setup.SetupFile frmSetup = new Setup.SetupFile(checkBox1.Checked);
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager("WizardBeforeRun.Form2", System.Reflection.Assembly.GetExecutingAssembly());
                frmSetup.Text = rm.GetString("name_Remove");
                frmSetup.site = strInput;
                frmSetup.Show();

                // "close" is handled on the next tick, so this form closes only after the removal
                // form is shown.
                state = "close";
            }
            else if (state == "close")
            {
                state = string.Empty;
                this.Close();
            }
        }

        private void Form2_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Covers a close while a checkout is still open; errors from UndoCheckOut are
                // ignored so they cannot stop the form from closing.
                if (checkOut)
                {
                    file.UndoCheckOut();
                }
            }
            catch
            {
            }
        }

        private void comboBox1_TextChanged(object sender, EventArgs e)
        {
            // strInput is the URL that Configure opens and that record() removes, so it follows
            // every edit and list pick.
            strInput = comboBox1.Text;
        }

        private void Form2_Load(object sender, EventArgs e)
        {
            ReadRecord();
        }

        /// <summary>
        /// Fills the combo box from RegisteredSites.txt, where URLs are separated by '|'. A missing
        /// file is created empty and the list stays empty. An existing empty file splits into one
        /// empty item, which SelectedIndex 0 then selects.
        /// </summary>
        private void ReadRecord()
        {
            string programsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
            string dirPath = programsPath + "\\";
            string fileNameWithPath = dirPath + @"RegisteredSites.txt";

            string strsites = string.Empty;
            byte[] b = null;
            if (System.IO.File.Exists(fileNameWithPath))
            {
                using (System.IO.FileStream fileRead = new System.IO.FileStream(fileNameWithPath, System.IO.FileMode.Open))
                {
                    b = new byte[fileRead.Length];
                    fileRead.Read(b, 0, b.Length);
                    strsites = Encoding.ASCII.GetString(b, 0, b.Length);
                }
            }
            else
            {
                System.IO.File.Create(fileNameWithPath).Close();
                return;
            }

            //分别得到各行内容
            string[] sitesInfo;
            sitesInfo = strsites.Split('|');

            //分离URL
            foreach (string site in sitesInfo)
            {
                comboBox1.Items.Add(site);
            }

            comboBox1.SelectedIndex = 0;
        }

        /// <summary>
        /// English unless the form's title is exactly 卸载, so the messages follow the localized form
        /// title rather than the system culture.
        /// </summary>
        private bool isEng()
        {
            bool flag = true;

            if (this.Text == "卸载")
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Rewrites RegisteredSites.txt without any entry equal to strInput and joins the rest with
        /// '|'. For example, "a|b|c" with strInput "b" becomes "a|c", and removing the only entry
        /// leaves an empty file. The comparison is exact and case-sensitive. Nothing is written if
        /// the Program Files folder is missing.
        /// </summary>
        private void record()
        {
            string programsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
            string dirPath = programsPath + "\\";
            string fileNameWithPath = dirPath + @"RegisteredSites.txt";

            string strsites = "";
            byte[] b = null;
            if (!System.IO.Directory.Exists(dirPath))
            {
                return;
            }
            if (System.IO.File.Exists(fileNameWithPath))
            {
                using (System.IO.FileStream fileRead = new System.IO.FileStream(fileNameWithPath, System.IO.FileMode.Open))
                {
                    b = new byte[fileRead.Length];
                    fileRead.Read(b, 0, b.Length);
                    strsites = Encoding.ASCII.GetString(b, 0, b.Length);
                }
            }

            //分别得到各行内容
            string[] sitesInfo;
            sitesInfo = strsites.Split('|');

            strsites = string.Empty;

            //分离URL
            foreach (string site in sitesInfo)
            {
                if (site != strInput)
                {
                    if (strsites != "")
                    {
                        strsites += "|";
                    }
                    strsites += site;
                }

            }

            //保存到文档
            using (System.IO.FileStream fileWrite = new System.IO.FileStream(fileNameWithPath, System.IO.FileMode.Create))
            {
                byte[] newByte = System.Text.Encoding.ASCII.GetBytes(strsites);
                fileWrite.Write(newByte, 0, newByte.Length);
            }
        }
    }
}
