using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace CheckFWHash
{
    /// <summary>
    /// Estado compartido por toda la aplicación.
    /// </summary>
    public static class GlobalVars
    {
        public static FundeWeb FundeWeb;
        public static PCData DatosPC = PCData.Instance();
        public static List<string> LogLines = new List<string>();
        public static List<FundeWebFile> FileList = new List<FundeWebFile>();
        public static bool IsShowingErrors = false;
        public static NotifyIcon NotifyIcon = new NotifyIcon();

        public static readonly string AppFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CheckFWHash");
        public static string ExceptionsFile = Path.Combine(AppFolder, "Excepciones.txt");

        /// <summary>
        /// Una regla por cada valor de la clave FirewallRules del registro: el nombre del valor es
        /// el de la regla.
        /// </summary>
        public static List<FirewallRule> FirewallRules
        {
            get
            {
                List<FirewallRule> reglas = new List<FirewallRule>();
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(PCData.FirewallPolicyKey + @"\FirewallRules"))
                {
                    foreach (string name in key?.GetValueNames() ?? new string[0])
                    {
                        reglas.Add(new FirewallRule(Convert.ToString(key.GetValue(name))) { Name = name });
                    }
                }
                return reglas;
            }
        }
    }
}
