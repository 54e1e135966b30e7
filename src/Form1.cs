using Brametra.common;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Brametra
{
    public partial class Form1 : Form
    {
        private string newFileName;
        private string newMinorVersion;

        public Form1(string newFileName, string newMinorVersion)
        {
            InitializeComponent();

            this.newFileName = newFileName;
            this.newMinorVersion = newMinorVersion;
            label1.Text = "신규 버전(" + newMinorVersion + ")을 설치하고 있습니다.";
        }

        private void Form1_Shown(object sender, EventArgs e)
        {
            Application.DoEvents();

            string url = commonfunction.UPDATE_URL + "/" + newFileName;

            if (webFile.WebExists(url) && webFile.DownloadFile(url, Application.StartupPath + @"\" + newFileName) > 0)
            {
                commonfunction.WritePrivateProfileString("LICENSE", "MINORVERSION", newMinorVersion, Application.StartupPath + @"\KEEA.ini");
            }

            string file = "C:\\TALDAZA\\taldaza.exe";
            Process.Start(file);
            Close();
        }
    }
}
