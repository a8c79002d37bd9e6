using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using EZGem300CS_DLL_Test;

namespace OM
{
    /// <summary>Names of the settings in GEM300EQPServer.setting.xml (one element each under the root).</summary>
    public enum SETTING { aboutbox_startup }

    public static class ServerConfig
    {
        static XmlDocument m_doc = new XmlDocument();

        /// <summary>The folder of the running .exe.</summary>
        public static string GetDefaultFolder()
        {
            return Path.GetDirectoryName(typeof(ServerConfig).Assembly.Location);
        }

        /// <summary>Reads the settings file; a missing or broken file leaves every setting empty.</summary>
        public static void LoadConfig(string file)
        {
            m_doc = new XmlDocument();
            try { m_doc.Load(file); }
            catch (Exception e) { Console.WriteLine("LoadConfig(" + file + ") : " + e.Message); }
        }

        /// <summary>The setting's text (trimmed, lower case), "" when absent.</summary>
        public static string GetValueOf(SETTING s)
        {
            XmlNode n = m_doc.DocumentElement == null ? null : m_doc.DocumentElement.SelectSingleNode(s.ToString());
            return n == null ? "" : n.InnerText.Trim().ToLowerInvariant();
        }
    }

    /// <summary>The start-up box: the program's name and mode, closed by OK.</summary>
    public class frm_startup : Form
    {
        public frm_startup(bool mactMode)
        {
            Text = "EZGem300CS DLL Test - Start";
            Name = "frm_startup";
            ClientSize = new Size(360, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            Label lbl = new Label { Name = "lblInfo", Location = new Point(15, 15), Size = new Size(330, 60),
                Text = "EZGem300CS DLL Test\r\nGEM / GEM300 equipment sample" + (mactMode ? "\r\nMACT mode: ON" : "") };
            Button btnOK = new Button { Name = "btnOK", Text = "OK", Location = new Point(140, 85), Size = new Size(80, 28),
                DialogResult = DialogResult.OK };
            Controls.Add(lbl);
            Controls.Add(btnOK);
            AcceptButton = btnOK;
        }
    }

    /// <summary>Holds the main window and runs its message loop.</summary>
    public class ServerManager
    {
        object m_owner;
        FmMain m_form;
        string m_strConfigFolder = "";

        public ServerManager(object owner, FmMain form) { m_owner = owner; m_form = form; }

        public void SetConfigFolder(string folder) { m_strConfigFolder = folder; }

        /// <summary>Returns when the main window closes.</summary>
        public void Run() { Application.Run(m_form); }
    }
}
