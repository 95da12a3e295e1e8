/*
 * Starts the tray application: it builds the view of the installation from the app settings,
 * checks the file list, sets the tray icon and its menu, sends the data to the database and offers
 * any update. It then runs a message loop with no main form, which lasts until Salir calls
 * Application.Exit.
 */
using System;
using System.Configuration;
using System.Windows.Forms;

namespace CheckFWHash
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Funciones.WriteToLog("Inicio de CheckFWHash " + Application.ProductVersion, false);
            GlobalVars.FundeWeb = new FundeWeb(ConfigurationManager.AppSettings["InstallationFolder"],
                ConfigurationManager.AppSettings["Workspace"], ConfigurationManager.AppSettings["UrlFundeWeb"]);
            GlobalVars.FileList = GlobalVars.FundeWeb.GetFileList();
            // Must come after GetFileList, since it marks entries of GlobalVars.FileList, and
            // before CheckFileList, so that accepted missing files already count as optional.
            Funciones.ApplyExceptions();

            bool correcto = Funciones.CheckFileList();
            Funciones.WriteToLog(correcto ? "Instalación de FundeWeb correcta."
                : "Instalación de FundeWeb con errores. " + GlobalVars.FundeWeb.DataFileErrorMessage, false);

            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Mostrar errores", null, (s, e) => ShowErrors());
            // The icon is hidden first so it does not stay in the tray after exit.
            menu.Items.Add("Salir", null, (s, e) => { GlobalVars.NotifyIcon.Visible = false; Application.Exit(); });
            GlobalVars.NotifyIcon.ContextMenuStrip = menu;
            Funciones.ChangeNotifyIcon(correcto);
            GlobalVars.NotifyIcon.Visible = true;

            // Runs once the icon is visible, because an unforced send reports its result in a
            // balloon on it.
            Funciones.SendToDB(false);
            Funciones.CheckUpdate();

            Application.Run();
        }

        /// <summary>
        /// Abre la ventana de errores si no está ya abierta.
        /// </summary>
        private static void ShowErrors()
        {
            if (!GlobalVars.IsShowingErrors)
            {
                GlobalVars.IsShowingErrors = true;
                new frmErrores().Show();
            }
        }
    }
}
