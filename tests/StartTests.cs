using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace CheckFWHash.Tests
{
    public class StartTests
    {
        /// <summary>
        /// CheckFWHash.exe started under Mono against a correct installation and a site of the same
        /// version: it logs the start, the check and the send, and offers no update.
        /// </summary>
        [Fact]
        public void StartChecksSendsAndLogs()
        {
            var (inst, site) = TestData.Installation(withErrors: false);
            string folder = TestData.NewFolder(), data = TestData.NewFolder();
            string bin = Path.GetDirectoryName(new Uri(typeof(Funciones).Assembly.CodeBase).LocalPath);
            foreach (string file in Directory.GetFiles(bin, "*.dll"))
            {
                File.Copy(file, folder + Path.GetFileName(file));
            }
            File.Copy(Path.Combine(bin, "CheckFWHash.exe"), folder + "CheckFWHash.exe");
            // The built configuration (without a BOM, which Mono does not read), with the settings
            // pointed at this test's folders.
            var config = XDocument.Load(Path.Combine(bin, "CheckFWHash.exe.config"));
            var settings = new Dictionary<string, string> { { "InstallationFolder", inst }, { "Workspace", data }, { "UrlFundeWeb", site } };
            foreach (XElement add in config.Descendants("add").Where(a => settings.ContainsKey((string)a.Attribute("key"))))
            {
                add.SetAttributeValue("value", settings[(string)add.Attribute("key")]);
            }
            File.WriteAllText(folder + "CheckFWHash.exe.config", config.ToString());

            var start = new ProcessStartInfo("mono", "\"" + folder + "CheckFWHash.exe\"") { UseShellExecute = false };
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = data;
            string log = Path.Combine(data, "CheckFWHash", "CheckFWHash.log"), text = "";
            using (Process process = Process.Start(start))
            {
                for (int i = 0; i < 120 && !text.Contains("FundeWeb está actualizado."); i++)
                {
                    Thread.Sleep(500);
                    text = File.Exists(log) ? File.ReadAllText(log) : "";
                }
                process.Kill();
            }

            Assert.Contains("Inicio de CheckFWHash", text);
            Assert.Contains("Instalación de FundeWeb correcta.", text);
            Assert.Contains("Información enviada correctamente a la Base de Datos.", text);
            Assert.Contains("FundeWeb está actualizado.", text);
        }
    }
}
