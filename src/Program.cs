/*
 * Launches the update check: it loads license and machine identifiers, asks the update server for
 * a newer build, and then either opens the update form with the new file name and minor version or
 * starts the installed program at a fixed path and exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace Brametra
{
    static class Program
    {
        /// <summary>
        /// 해당 응용 프로그램의 주 진입점입니다.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            common.commonfunction.CheckInfo();

            Dictionary<string, string> newFileInfo = common.commonfunction.ChkNewVersion();

            // new_version is present only when the server reply yielded fields, so an empty or
            // failed check runs the installed program instead.
            if (newFileInfo.ContainsKey("new_version") && newFileInfo["new_version"].Equals("true"))
            {
                string newFileName = newFileInfo["file"];
                string newMinorVersion = newFileInfo["minor_ver"];
                Application.Run(new Form1(newFileName, newMinorVersion));
            }
            else
            {
                string file = "C:\\TALDAZA\\taldaza.exe";
                Process.Start(file);
                Application.Exit();
            }
        }
    }
}
