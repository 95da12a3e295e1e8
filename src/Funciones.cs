using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace CheckFWHash
{
    public static class Funciones
    {
        private static readonly string LogFile = Path.Combine(GlobalVars.AppFolder, "CheckFWHash.log");

        /// <summary>
        /// Pregunta Sí/No al usuario; true cuando responde Sí.
        /// </summary>
        public static bool Question(string text, string caption, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, defaultButton) == DialogResult.Yes;
        }

        /// <summary>
        /// Añade una línea con fecha al log, en memoria y en el fichero, y si se pide la muestra
        /// como globo en el icono de la bandeja.
        /// </summary>
        public static void WriteToLog(string text, bool showBalloon)
        {
            string linea = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " - " + text;
            GlobalVars.LogLines.Add(linea);
            Directory.CreateDirectory(GlobalVars.AppFolder);
            File.AppendAllText(LogFile, linea + Environment.NewLine);
            if (showBalloon)
            {
                GlobalVars.NotifyIcon.ShowBalloonTip(5000, "CheckFWHash", text, ToolTipIcon.Info);
            }
        }

        public static void AddException(FundeWebFile fw)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(GlobalVars.ExceptionsFile));
            File.AppendAllText(GlobalVars.ExceptionsFile, fw.RelativePath + Environment.NewLine);
        }

        /// <summary>
        /// Acepta los archivos del fichero de excepciones: un archivo que falta pasa a ser opcional.
        /// </summary>
        public static void ApplyExceptions()
        {
            if (!File.Exists(GlobalVars.ExceptionsFile))
            {
                return;
            }
            HashSet<string> excepciones = new HashSet<string>(File.ReadAllLines(GlobalVars.ExceptionsFile));
            foreach (FundeWebFile fw in GlobalVars.FileList.FindAll(f => excepciones.Contains(f.RelativePath)))
            {
                fw.ApplyException();
                if (fw.Status == FundeWebFile.HashStatus.No_Local)
                {
                    fw.IsOptional = true;
                }
            }
        }

        /// <summary>
        /// True cuando se ha leído la lista de archivos y ninguno tiene error; un archivo opcional
        /// que falta no es un error.
        /// </summary>
        public static bool CheckFileList()
        {
            return GlobalVars.FundeWeb.DataFileErrorMessage == null && GlobalVars.FileList.All(f =>
                f.Status == FundeWebFile.HashStatus.OK || (f.Status == FundeWebFile.HashStatus.No_Local && f.IsOptional));
        }

        public static void ChangeNotifyIcon(bool correcto)
        {
            GlobalVars.NotifyIcon.Icon = correcto ? Properties.Resources.OK_icon : Properties.Resources.Error_icon;
            GlobalVars.NotifyIcon.Text = correcto ? "Instalación de FundeWeb correcta" : "Instalación de FundeWeb con errores";
        }

        /// <summary>
        /// Envía los datos a la Base de Datos y muestra el resultado: en un mensaje si lo ha pedido
        /// el usuario, en un globo si no.
        /// </summary>
        public static void SendToDB(bool forced)
        {
            string resultado = BddConnection.SendDataToDB(forced);
            if (resultado != string.Empty)
            {
                WriteToLog(resultado, !forced);
                if (forced)
                {
                    MessageBox.Show(resultado, "Enviar datos", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Ofrece la actualización cuando la web tiene una versión de FundeWeb más nueva que la instalada.
        /// </summary>
        public static void CheckUpdate()
        {
            string nueva;
            try
            {
                nueva = GlobalVars.FundeWeb.NewVersion();
            }
            catch (Exception ex)
            {
                WriteToLog("No se ha podido comprobar la versión publicada de FundeWeb: " + ex.Message, false);
                return;
            }
            if (nueva == null)
            {
                WriteToLog("FundeWeb está actualizado.", false);
                return;
            }
            WriteToLog("Hay una versión nueva de FundeWeb: " + nueva, false);
            using (FrmFDWUpdate frm = new FrmFDWUpdate())
            {
                frm.lblTexto.Text = "Hay una versión nueva de FundeWeb (" + nueva + "). ¿Desea descargarla?";
                if (frm.ShowDialog() == DialogResult.Yes)
                {
                    try
                    {
                        Process.Start(GlobalVars.FundeWeb.UrlFundeWeb);
                    }
                    catch (Exception ex)
                    {
                        WriteToLog("No se ha podido abrir " + GlobalVars.FundeWeb.UrlFundeWeb + ": " + ex.Message, false);
                    }
                }
            }
        }
    }
}
