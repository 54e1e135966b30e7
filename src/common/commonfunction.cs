/*
 * Collects the identifiers the update check needs and queries the update server with them.
 * CheckInfo must run first: it sets the shared static properties to defaults, then overrides the
 * serial number and minor version from an INI file beside the executable and the volume serial
 * from WMI. checkVersion2 builds a GET path from those properties and flattens the JSON reply into
 * a string dictionary. ChkNewVersion marks that dictionary as a new version whenever it is
 * non-empty.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Management;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Brametra.common
{
    static class commonfunction
    {
        /// <summary>
        /// GetPrivateProfileString copies at most size characters into the buffer and falls back to
        /// def when the key is absent.
        /// </summary>
        [DllImport("kernel32")]
        public static extern long GetPrivateProfileString(string section,
            string key, string def, StringBuilder reVal, int size, string filepath);

        [DllImport("kernel32")]
        public static extern long WritePrivateProfileString(string section,
            string key, string val, string filePath);

        public static string MINOR_VER
        {
            get;
            set;
        }

        public static string KEC_SN
        {
            get;
            set;
        }

        public static string HDD_SN
        {
            get;
            set;
        }

        /// <summary>
        /// Read from appSettings on each access, so it returns null when the key is missing from
        /// the config.
        /// </summary>
        public static string UPDATE_URL
        {
            get { return ConfigurationManager.AppSettings["UpdateUrl"]; }
        }

        public static void CheckInfo()
        {
            HDD_SN = "VOLUME_PLACEHOLDER";
            KEC_SN = "SERIAL_PLACEHOLDER";
            MINOR_VER = "230804";

            // All three lookups run only when this file exists, so without it every default stays
            // and WMI is never queried.
            string iniFilePath = Application.StartupPath + @"\KEEA.ini";

            if (File.Exists(iniFilePath))
            {
                try
                {
                    StringBuilder sb1 = new StringBuilder();
                    // A new StringBuilder has a default capacity of 16, so this is the size
                    // passed, and longer values come back truncated.
                    GetPrivateProfileString("LICENSE", "SeralNumber", "", sb1, sb1.Capacity, iniFilePath);

                    // An empty result means the key was absent or blank, which keeps the default.
                    if (sb1.ToString().Length > 0)
                        KEC_SN = sb1.ToString();
                }
                catch (Exception e1)
                {
                    MessageBox.Show(e1.Message);
                }

                try
                {
                    StringBuilder sb2 = new StringBuilder();
                    GetPrivateProfileString("LICENSE", "MINORVERSION", "", sb2, sb2.Capacity, iniFilePath);

                    if (sb2.ToString().Length > 0)
                        MINOR_VER = sb2.ToString();
                }
                catch (Exception e2)
                {
                    MessageBox.Show(e2.Message);
                }

                try
                {
                    // Reads the C: logical disk through WMI, and any failure shows a message and
                    // leaves the default volume serial.
                    ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"C:\"");
                    disk.Get();

                    HDD_SN = disk["VolumeSerialNumber"].ToString();
                }
                catch (Exception e3)
                {
                    MessageBox.Show(e3.Message);
                }
            }
        }

        public static Dictionary<string, string> ChkNewVersion()
        {
            Dictionary<string, string> newFileInfo = checkVersion2();

            // Any returned field counts as an update, while an empty body or a failed request
            // yields no keys.
            if (newFileInfo.Keys.Count > 0)
            {
                newFileInfo.Add("new_version", "true");
            }

            return newFileInfo;
        }

        private static bool checkVersion()
        {
            string url = @"https://update.example/vcheck";
            WebRequest req = WebRequest.Create(url);

            req.Method = "POST";

            string postData = "kec_sn=SERIAL_PLACEHOLDER&hdd_sn=VOLUME_PLACEHOLDER&minor_ver=230804";

            byte[] byteArray = Encoding.UTF8.GetBytes(postData);
            req.ContentType = "application/x-www-form-urlencoded";
            req.ContentLength = byteArray.Length;
            Stream dataStream = req.GetRequestStream();
            dataStream.Write(byteArray, 0, byteArray.Length);
            dataStream.Close();

            WebResponse resp = req.GetResponse();
            Console.WriteLine(((HttpWebResponse)resp).StatusDescription);

            using (dataStream = resp.GetResponseStream())
            {
                StreamReader rdr = new StreamReader(dataStream);
                string json = rdr.ReadToEnd();
                Console.WriteLine(json);
            }

            resp.Close();

            return true;
        }

        private static Dictionary<string, string> checkVersion2()
        {
            // With minor version 230804, the path becomes /230804/AQIB, then the serial and volume
            // serial joined with no separator, then ==.
            string param = "/" + MINOR_VER + "/AQIB" + KEC_SN + HDD_SN + "==";

            WebRequest req = WebRequest.Create(new Uri(UPDATE_URL + "/ucheck" + param));
            req.Method = "GET";

            Dictionary<string, string> newFileInfo = new Dictionary<string, string>();
            try
            {
                using (HttpWebResponse r = (HttpWebResponse)req.GetResponse())
                {
                    Stream dataStream = r.GetResponseStream();

                    using (StreamReader rdr = new StreamReader(dataStream))
                    {
                        string json = rdr.ReadToEnd();

                        if (json.Length > 0)
                        {
                            Console.WriteLine(json);
                            // Brackets are removed so that a one-element JSON array parses as a
                            // single object, and a reply with several objects fails to parse and
                            // is handled in the catch.
                            json = json.Replace("[", "");
                            json = json.Replace("]", "");

                            JObject obj = JObject.Parse(json);

                            foreach (KeyValuePair<string, JToken> data in obj)
                            {
                                Console.WriteLine(data.Key + "~" + data.Value);
                                // JToken.ToString stores nested values as their JSON text.
                                newFileInfo.Add(data.Key, data.Value.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // On any error the dictionary is returned empty, which the caller treats as no new
                // version.
                MessageBox.Show("신규 버전 확인 중 오류가 발생하였습니다.");
            }

            return newFileInfo;
        }
    }
}
