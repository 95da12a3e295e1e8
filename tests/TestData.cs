/*
 * Builds throwaway fixtures: unique temp folders, an installation and a site folder whose list
 * file holds one "name;md5;flag" line per file, then loads them into the static GlobalVars as the
 * program does. Installation also points GlobalVars.ExceptionsFile at a fresh folder, and Load
 * reads that shared state, so tests must not run in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using CheckFWHash;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CheckFWHash.Tests
{
    /// <summary>
    /// Temporary FundeWeb installations, sites and workspaces, loaded as Program.Main loads them.
    /// </summary>
    static class TestData
    {
        public static string NewFolder()
        {
            // The trailing separator lets callers build paths by plain concatenation, as in folder
            // + "ok.txt".
            string folder = Path.Combine(Path.GetTempPath(), "checkfwhash-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string Md5(string text)
        {
            // Lowercase hex, two characters per byte, so the 16-byte digest becomes 32 characters.
            return string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// Version 2.1.3 with ok.txt and a missing optional file; withErrors adds a changed file, a
        /// missing file and an unknown file. Returns the installation and the site as a file URI.
        /// </summary>
        public static (string Installation, string Site) Installation(bool withErrors)
        {
            string inst = NewFolder(), site = NewFolder();
            // opcional.txt is listed but never written, so it stays missing.
            var lines = new List<string> { "version.txt;" + Md5("2.1.3.1245") + ";0", "ok.txt;" + Md5("ok") + ";0", "opcional.txt;" + Md5("x") + ";1" };
            File.WriteAllText(inst + "version.txt", "2.1.3.1245");
            File.WriteAllText(inst + "ok.txt", "ok");
            if (withErrors)
            {
                File.WriteAllText(inst + "cambiado.txt", "cambiado");
                File.WriteAllText(inst + "desconocido.txt", "?");
                lines.Add("cambiado.txt;" + Md5("original") + ";0");
                lines.Add("falta.txt;" + Md5("falta") + ";0");
            }
            File.WriteAllLines(site + "2.1.3.txt", lines);
            File.WriteAllText(site + "version.txt", "2.1.3");
            GlobalVars.ExceptionsFile = NewFolder() + "Excepciones.txt";
            return (inst, new Uri(site).AbsoluteUri);
        }

        public static void Load(string installation, string site, string workspace = "")
        {
            GlobalVars.FundeWeb = new FundeWeb(installation, workspace, site);
            GlobalVars.FileList = GlobalVars.FundeWeb.GetFileList();
            Funciones.ApplyExceptions();
        }

        public static FundeWebFile File_(string name)
        {
            // Single throws if the name is absent or appears twice in the list.
            return GlobalVars.FileList.Single(f => f.RelativePath == name);
        }
    }
}
