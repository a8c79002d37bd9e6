/*
 * Starts the equipment program: it reads -PATH and -MACT option pairs, picks and loads the
 * settings file, may show a startup box, then hands the main form to a ServerManager and ends the
 * process when Run returns.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using OM;


namespace EZGem300CS_DLL_Test
{
    static class Program
    {
        static ServerManager insSvr;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string strConfigFolderPath = "";
            bool mact_mode = false;
 
            // default path...
            strConfigFolderPath = ServerConfig.GetDefaultFolder();

            if ((args.Length % 2) == 1 || args.Length > 0)
            {
                // Options are read as name/value pairs; a trailing name without a value is skipped
                // by the loop bound.
                for (int i = 0; i + 1 < args.Length; i += 2)
                {
                    // A -PATH value replaces the default folder only if it contains TEST in any
                    // letter case.
                    if (args[i].Equals("-PATH"))
                    {
                        //Setting 파일 불러오기.
                        if (args[i + 1].ToUpper().Contains("TEST")) strConfigFolderPath = args[i + 1]; //Debug!!
                    }
                    if (args[i].Equals("-MACT"))
                    {
                        if (args[i + 1].ToUpper().Contains("ON")) mact_mode = true;
                    }
                }
            }


            // locate config file..
            string curConfigFilename = strConfigFolderPath + "/GEM300EQPServer.setting.xml";
            // Falls back to the default folder's settings file when none exists in the chosen
            // folder.
            if (System.IO.File.Exists(curConfigFilename) == false)
            {
                curConfigFilename = ServerConfig.GetDefaultFolder() + "/GEM300EQPServer.setting.xml";
            }
            ///////////////////////////////////////////////////////


            // load config...
            ServerConfig.LoadConfig(curConfigFilename);

            // run startup message box...
            if (ServerConfig.GetValueOf(SETTING.aboutbox_startup) == "true")
            {
                frm_startup frm = new frm_startup(mact_mode);
                frm.ShowDialog();
            }
            ///////////////////////////////////////////////////////

            FmMain fmMain = new FmMain();
            fmMain.MACT_MODE = mact_mode;

            insSvr = new ServerManager(null, fmMain);
            insSvr.SetConfigFolder(strConfigFolderPath);
            insSvr.Run();

            Console.WriteLine("RUN END!");
            // Ends the process with exit code 0 once Run has returned.
            System.Environment.Exit(0);
        }
    }
}
