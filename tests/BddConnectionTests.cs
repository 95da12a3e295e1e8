/*
 * Runs BddConnection.SendDataToDB against the PostgreSQL database named by PG_CONNECTION and
 * checks the rows it leaves in FUNDEWEB.CHK_LOG and FUNDEWEB.CHK_PROYECTOS for the current user.
 * It also checks the result and the log line when the database cannot be reached. Rows are counted
 * through a separate Npgsql connection.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Win32;
using Npgsql;
using Xunit;

namespace CheckFWHash.Tests
{
    /// <summary>
    /// Against the PostgreSQL behind the Oracle stand-in (PG_CONNECTION), as .ci/run starts it.
    /// </summary>
    public class BddConnectionTests
    {
        private static string user = PCData.Instance().UserName;

        /// <summary>
        /// Every query is bound to the current user through the parameter u; a DELETE returns no
        /// row, so ExecuteScalar gives null and Convert.ToInt64 turns that into 0.
        /// </summary>
        private static long Scalar(string sql)
        {
            using (var conn = new NpgsqlConnection(Environment.GetEnvironmentVariable("PG_CONNECTION")))
            using (var cmd = new NpgsqlCommand(sql, conn))
            {
                conn.Open();
                cmd.Parameters.AddWithValue("u", user);
                return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        private static void WritePom(string workspace, string project, string version)
        {
            // The folder path is workspace plus project by plain concatenation, so workspace must
            // end in a separator; FundeWeb finds the version element by local name, so the Maven
            // namespace does not hide it.
            Directory.CreateDirectory(workspace + project);
            File.WriteAllText(Path.Combine(workspace + project, "pom.xml"),
                "<project xmlns=\"http://maven.apache.org/POM/4.0.0\"><artifactId>" + project + "</artifactId><version>" + version + "</version></project>");
        }

        [Fact]
        public void UnforcedSendInsertsOnlyWhatChanged()
        {
            // Only this user's CHK_LOG rows are removed, so the counts below start from zero.
            Scalar("DELETE FROM FUNDEWEB.CHK_LOG WHERE PC_USUARIO = :u");
            string rules = @"SYSTEM\CurrentControlSet\Services\SharedAccess\Parameters\FirewallPolicy\FirewallRules";
            using (var key = Registry.LocalMachine.CreateSubKey(rules))
            {
                // Writing under HKEY_LOCAL_MACHINE needs an elevated process; the value name
                // becomes the rule name that FW_REGLAS must contain.
                key.SetValue("Regla-Prueba", "v2.10|Action=Allow|Active=TRUE|Dir=In|Protocol=6|LPort2_10=7001|");
            }
            var (inst, site) = TestData.Installation(withErrors: true);
            string workspace = TestData.NewFolder();
            WritePom(workspace, "expedientes", "1.0.0");
            WritePom(workspace, "nominas", "2.0.0");
            TestData.Load(inst, site, workspace);

            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("sv-SE"); // dates as 2026-12-14 10:00:00
            try
            {
                Assert.Equal("Información enviada correctamente a la Base de Datos.", BddConnection.SendDataToDB());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            // The first send leaves one row holding the rule, falta.txt among the errors and
            // version 2.1.3, and one project row per pom.
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM FUNDEWEB.CHK_LOG WHERE PC_USUARIO = :u AND FW_REGLAS LIKE '%Nombre: Regla-Prueba%' AND CHK_ERRORES LIKE '%falta.txt%' AND FDW_VERSION = '2.1.3'"));
            Assert.Equal(2, Scalar("SELECT COUNT(*) FROM FUNDEWEB.CHK_PROYECTOS WHERE USUARIO = :u"));

            // Nothing has changed, so the second send inserts nothing and CHK_LOG still holds one
            // row.
            Assert.Equal("Ya existe información actualizada en la Base de Datos.", BddConnection.SendDataToDB());
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM FUNDEWEB.CHK_LOG WHERE PC_USUARIO = :u"));

            // A changed version in one project is enough for a second CHK_LOG row and a project
            // row with 2.0.1.
            WritePom(workspace, "nominas", "2.0.1");
            TestData.Load(inst, site, workspace);
            Assert.Equal("Información enviada correctamente a la Base de Datos.", BddConnection.SendDataToDB());
            Assert.Equal(2, Scalar("SELECT COUNT(*) FROM FUNDEWEB.CHK_LOG WHERE PC_USUARIO = :u"));
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM FUNDEWEB.CHK_PROYECTOS WHERE USUARIO = :u AND VERSION = '2.0.1'"));

            using (var key = Registry.LocalMachine.CreateSubKey(rules))
            {
                key.DeleteValue("Regla-Prueba");
            }
        }

        [Fact]
        public void UnreachableDatabaseGivesEmptyResultAndLogLine()
        {
            var (inst, site) = TestData.Installation(withErrors: false);
            TestData.Load(inst, site);
            string pg = Environment.GetEnvironmentVariable("PG_CONNECTION");
            // Nothing listens on port 1, and the five-second timeout keeps the failure quick; an
            // empty result leaves the caller nothing to show, so the error reaches only the log.
            Environment.SetEnvironmentVariable("PG_CONNECTION", "Host=127.0.0.1;Port=1;Username=nadie;Timeout=5");
            try
            {
                Assert.Equal("", BddConnection.SendDataToDB());
                Assert.Contains("Ha habido un error conectando a la Base de Datos", GlobalVars.LogLines[GlobalVars.LogLines.Count - 1]);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PG_CONNECTION", pg);
            }
        }
    }
}
