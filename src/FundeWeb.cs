using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace CheckFWHash
{
    /// <summary>
    /// La instalación local de FundeWeb, los proyectos del workspace y la web de distribución, donde
    /// están la versión publicada, el registro de cambios y la lista de archivos de cada versión.
    /// </summary>
    public class FundeWeb
    {
        public string InstallationFolder { get; private set; }
        public string UrlFundeWeb { get; private set; }
        public string ShortLocalVersion { get; private set; }
        public List<string> JavaVersions { get; private set; }
        public List<string> WebLogicServers { get; private set; }
        public SortedDictionary<string, string> ProjectVersions { get; private set; } = new SortedDictionary<string, string>();

        /// <summary>
        /// Null cuando se ha leído la lista de archivos de la versión instalada.
        /// </summary>
        public string DataFileErrorMessage { get; private set; }
        public string ChangeLog { get { return Path.Combine(Path.GetTempPath(), "FundeWeb_changelog.txt"); } }

        public FundeWeb(string installationFolder, string workspace, string urlFundeWeb)
        {
            InstallationFolder = installationFolder;
            UrlFundeWeb = urlFundeWeb;

            string versionFile = Path.Combine(installationFolder, "version.txt");
            string version = File.Exists(versionFile) ? File.ReadLines(versionFile).FirstOrDefault() ?? "" : "";
            ShortLocalVersion = string.Join(".", version.Trim().Split('.').Take(3));

            JavaVersions = SubFolders(Path.Combine(installationFolder, "java"));
            WebLogicServers = SubFolders(Path.Combine(installationFolder, "weblogic"));

            // Cada carpeta del workspace con un pom.xml es un proyecto, con la versión del pom.
            foreach (string proyecto in Directory.Exists(workspace) ? Directory.GetDirectories(workspace) : new string[0])
            {
                string pom = Path.Combine(proyecto, "pom.xml");
                if (File.Exists(pom))
                {
                    XElement pomVersion = XDocument.Load(pom).Root.Elements().FirstOrDefault(e => e.Name.LocalName == "version");
                    ProjectVersions.Add(Path.GetFileName(proyecto), pomVersion?.Value ?? "");
                }
            }
        }

        private static List<string> SubFolders(string folder)
        {
            return Directory.Exists(folder) ? Directory.GetDirectories(folder).Select(Path.GetFileName).ToList() : new List<string>();
        }

        /// <summary>
        /// Los archivos de la lista de la versión instalada y los demás archivos de la carpeta de
        /// instalación, ordenados. Vacía cuando no se puede leer la lista.
        /// </summary>
        public List<FundeWebFile> GetFileList()
        {
            List<FundeWebFile> lista = new List<FundeWebFile>();
            string datos;
            try
            {
                using (WebClient wc = new WebClient())
                {
                    datos = wc.DownloadString(UrlFundeWeb + ShortLocalVersion + ".txt");
                }
                DataFileErrorMessage = null;
            }
            catch (Exception ex)
            {
                DataFileErrorMessage = "No se ha podido leer la lista de archivos de FundeWeb " + ShortLocalVersion + ": " + ex.Message;
                return lista;
            }

            foreach (string linea in datos.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                lista.Add(new FundeWebFile(InstallationFolder, linea.Split(';')));
            }
            HashSet<string> conocidos = new HashSet<string>(lista.Select(f => f.Path), StringComparer.OrdinalIgnoreCase);
            if (Directory.Exists(InstallationFolder))
            {
                foreach (string file in Directory.GetFiles(InstallationFolder, "*", SearchOption.AllDirectories))
                {
                    if (!conocidos.Contains(file))
                    {
                        lista.Add(new FundeWebFile(InstallationFolder, file));
                    }
                }
            }
            lista.Sort();
            return lista;
        }

        /// <summary>
        /// La versión publicada en la web cuando es más nueva que la instalada; null si no lo es.
        /// </summary>
        public string NewVersion()
        {
            string webVersion;
            using (WebClient wc = new WebClient())
            {
                webVersion = wc.DownloadString(UrlFundeWeb + "version.txt").Trim();
            }
            return new Version(webVersion) > new Version(ShortLocalVersion) ? webVersion : null;
        }

        /// <summary>
        /// Descarga el registro de cambios de la web en ChangeLog.
        /// </summary>
        public bool DownloadChangeLog()
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.DownloadFile(UrlFundeWeb + "changelog.txt", ChangeLog);
                }
                return true;
            }
            catch (Exception ex)
            {
                Funciones.WriteToLog("No se ha podido descargar el registro de cambios de FundeWeb: " + ex.Message, false);
                return false;
            }
        }
    }
}
