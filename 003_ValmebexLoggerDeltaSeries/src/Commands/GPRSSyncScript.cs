/*
 * Builds and reads the modem script file that opens a socket to a configured host and issues an
 * HTTP GET. GetFileText turns the URL and Port fields into three lines: a socket-dial command, the
 * GET request line and a Host header. OnParse reads a device reply back into those fields, trying
 * the current layout first and an older single-URL layout second. GetFileContents encodes the
 * built text with the device encoding.
 */
using Valmebex.Communications.USB;
using Valmebex.Logger.DeltaSeries.Fields;
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class GPRSSyncScript : FileBase, IFileSystemCommand
    {
        private static string filepath = "config\\ntzlogon.txt";

        public static string DefaultURL = string.Empty;
        public static string DefaultPort = "80";

        /// <summary>
        /// Current layout: the port comes from the dial command, the path from the GET line, and
        /// the hostname, including any user@ part, from the Host line.
        /// </summary>
        private Regex m_FileVersion2 = new Regex(@"(?i)AT#SKTD=0,(?<port>[0-9]+),"".*?"",0,0\r?\n?GET[ ](?<path>[A-Za-z0-9\-._~%!$&'()*+,;=:@/]*)[ ]HTTP/1\.2\r?\n?Host: (http://)?(?<hostname>[A-Za-z0-9\-._~%!$&'()*+,;=:@/]*)");
        private Regex m_FileVersion1 = new Regex(@"(?i)AT#SD=1,0,(?<port>[0-9]+?),.+?,0,0\r?\n?GET[ ](http://)?(?<url>[A-Za-z0-9\-._~%!$&'()*+,;=:@/]*)[ ]HTTP/1\.2");

        /// <summary>
        /// Field initialisers read DefaultURL when each instance is built, so changing it affects
        /// only instances created later.
        /// </summary>
        private FieldString m_URL = new FieldString(DefaultURL);
        private FieldInt32 m_Port = new FieldInt32(80);

        public GPRSSyncScript(string sendPrefix, string receivePrefix) : base(GPRSSyncScript.filepath, sendPrefix, receivePrefix)
        {
        }

        public FieldString URL
        {
            get { return m_URL; }
            set { m_URL = value; }
        }

        public FieldInt32 Port
        {
            get { return m_Port; }
            set { m_Port = value; }
        }

        string GetFileText()
        {
            var str = new StringBuilder();
            var filteredURL = URL.Value.Replace("http://", string.Empty);
            string host = string.Empty;
            string path = string.Empty;
            string user = string.Empty;
            string absoluteUrl = string.Empty;
            // If the URL is empty or Uri rejects it, host and path stay empty and the three lines
            // are still written.
            if (!string.IsNullOrEmpty(filteredURL)) {
                try {
                    var uri = new Uri("http://" + filteredURL);
                    host = uri.Host;
                    absoluteUrl = uri.AbsoluteUri;
                    user = uri.UserInfo;
                    if (absoluteUrl.StartsWith(uri.Scheme + "://")) {
                        absoluteUrl = absoluteUrl.Remove(0, uri.Scheme.Length + 3);
                    }
                    path = uri.LocalPath;
                }
                catch (Exception) { }
            }

            // URL "h/a/b" with Port 80 gives "AT#SKTD=0,80,"h",0,0", then "GET /a/b HTTP/1.2",
            // then "Host: h".
            str.AppendLine(string.Format("AT#SKTD=0,{0},\"{1}\",0,0", Port.Value, host));
            str.AppendLine(string.Format("GET {0} HTTP/1.2", path));
            var userInfo = string.Empty;
            if (!string.IsNullOrEmpty(user)) {
                userInfo = user + "@";
            }
            // User info is kept in the Host line, where the current-layout regex captures it back
            // as part of the hostname.
            str.AppendLine(string.Format("Host: {0}", userInfo + host));
            return str.ToString();
        }

        protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {
            error = new ValidCommandReport();
            if (VerifyResponse(strCommand))
            {
                Match m = m_FileVersion2.Match(strCommand);
                if (m.Success) {
                    // Round trip: Host "u@h" and path "/a" give URL "u@h/a", which GetFileText
                    // splits again into user "u", host "h" and path "/a".
                    Port.Value = int.Parse(m.Groups["port"].Value);
                    URL.Value = m.Groups["hostname"].Value + m.Groups["path"].Value;
                    return true;
                }
                else {
                    m = m_FileVersion1.Match(strCommand);
                    if (m.Success) {
                        Port.Value = int.Parse(m.Groups["port"].Value);
                        URL.Value = m.Groups["url"].Value;
                        return true;
                    }
                }
            }
            // Parsing fails when the reply is not this file's or neither layout matches, leaving
            // URL and Port unchanged.
            error = new InvalidFormatErrorReport(strCommand, this);
            return false;
        }

        public string FilePath
        {
            get { return filepath; }
        }

        public override byte[] GetFileContents()
        {
            return USBDevice.Encoding.GetBytes(GetFileText());
        }
    }
}
