/*
 * Reads hardware, software and check results from GlobalVars, compares them with the user's latest
 * log row from the last seven days, and inserts a new row plus one row per project version when
 * the data differs or the user confirms. SendDataToDB drives the flow: GetCurrentData fills
 * CurrentData, then ExistsRow, SameProjects and DoInsert all read that shared dictionary on one
 * open connection. ExistsRow also fills QueryData, and CompareData reads it, so CompareData is
 * only meaningful right after ExistsRow reads a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;
using System.Data;
using System.Globalization;

namespace CheckFWHash
{
    public static class BddConnection
    {
        private static readonly int port = 1521;
        private static readonly string servicename = "ZEUSPROD";
        private static readonly string user = "<DB_USER>";
        private static readonly string pass = "<DB_PASSWORD>";
        private static readonly string host = "db.example";

        private static readonly string table_LOG = "FUNDEWEB.CHK_LOG";
        private static readonly string table_PROYECTOS = "FUNDEWEB.CHK_PROYECTOS";
        private static readonly int intervalDays = 7;

        /// <summary>
        /// Builds an ODP.NET connect descriptor from the fields above, with TCP, a dedicated server
        /// and a service name in place of a SID.
        /// </summary>
        private static string ConnectionString
        {
            get
            {
                return string.Format("Data Source=(DESCRIPTION=" +
                    "(ADDRESS=(PROTOCOL=TCP)(HOST={0})(PORT={1}))" +
                    "(CONNECT_DATA=" +
                    "(SERVER=DEDICATED)" +
                    "(SERVICE_NAME={2})));" +
                    "User Id={3};Password={4};",
                    host, port, servicename, user, pass);
            }
        }

        /// <summary>
        /// Column name to value for this run, rebuilt by GetCurrentData. Its keys are used verbatim
        /// as column names and bind names in the SQL.
        /// </summary>
        private static Dictionary<string, string> CurrentData = new Dictionary<string, string>();
        /// <summary>
        /// Values of the latest stored row, keyed by column name with the ID column left out.
        /// ExistsRow clears and refills it.
        /// </summary>
        private static Dictionary<string, string> QueryData = new Dictionary<string, string>();

        /// <summary>
        /// Returns a message for the user, or an empty string when any step throws. In that case
        /// the error is logged and sent through ChatWebhook instead. With Forced false, it inserts
        /// only when no matching recent row exists. With Forced true, the user must confirm, and
        /// confirm again if a matching row exists.
        /// </summary>
        public static string SendDataToDB(bool Forced = false)
        {
            string Salida = string.Empty;
            GetCurrentData();
            using (OracleConnection conn = new OracleConnection(ConnectionString))
            {
                try
                {
                    conn.Open();

                    // The && stops SameProjects from running when ExistsRow found no matching row,
                    // so a null id is never queried. A row counts as existing only when both the
                    // column values and the project list match.
                    bool existsRow = ExistsRow(conn, out string id) && SameProjects(conn, id);

                    if (!existsRow && !Forced)
                    {
                        Salida = DoInsert(conn);
                    }
                    else if (Forced)
                    {
                        if (Funciones.Question("¿Enviar datos a la Base de Datos?", "Enviar datos", System.Windows.Forms.MessageBoxDefaultButton.Button2))
                        {
                            
                            if (!existsRow)
                            {
                                Salida = DoInsert(conn);
                            }
                            else if (Funciones.Question("Ya existe un registro con los mismos datos. ¿Enviar de todas formas?", "Confirmar envío", System.Windows.Forms.MessageBoxDefaultButton.Button2))
                            {
                                Salida = DoInsert(conn);
                            }
                            else
                            {
                                Salida = "Se ha cancelado el envío de información a la Base de Datos.";
                            }
                        }
                        else
                        {
                            Salida = "Se ha cancelado el envío de información a la Base de Datos.";
                        }
                    }
                    else
                    {
                        Salida = "Ya existe información actualizada en la Base de Datos.";
                    }
                    conn.Close();
                }
                catch (Exception ex)
                {
                    Funciones.WriteToLog("Ha habido un error conectando a la Base de Datos: " + ex.Message, false);
                    // Double quotes in the message are replaced with single quotes before it is
                    // sent.
                    ChatWebhook.SendMessage(ex.Message.Replace('"','\''));
                }
            }
            // Clears every pool after each call, so the next call opens a fresh physical
            // connection.
            OracleConnection.ClearAllPools();
            return Salida;
        }

        /// <summary>
        /// Inserts the CurrentData row and gets back its database-assigned ID and FECHA through
        /// RETURNING. It then inserts one CHK_PROYECTOS row per entry in ProjectVersions, each
        /// linked to that ID. If a project insert throws, the log row inserted before it is not
        /// removed by this method.
        /// </summary>
        private static string DoInsert(OracleConnection conn)
        {
            var ParIns = new OracleParameter("insertedID", OracleDbType.Decimal);
            var ParDate = new OracleParameter("insertedDate", OracleDbType.TimeStamp);
            using (OracleCommand Ins = new OracleCommand("INSERT INTO " + table_LOG
                + "(" + string.Join(", ", CurrentData.Keys.ToArray()) + ") " +
                "VALUES (:" + string.Join(", :", CurrentData.Keys.ToArray()) + ") " +
                "RETURNING ID, FECHA INTO :insertedID, :insertedDate", conn))
            {
                foreach(var data in CurrentData)
                {
                    OracleParameter par = new OracleParameter(data.Key, data.Value);
                    par.OracleDbType = OracleDbType.Varchar2;

                    // The full log text is not truncated, unlike the other long values, so it is
                    // bound as a CLOB.
                    if (data.Key == "CHK_FICHERO_LOG")
                    {
                        par.OracleDbType = OracleDbType.Clob;
                    }

                    Ins.Parameters.Add(par);
                }

                ParIns.Direction = ParameterDirection.Output;
                ParDate.Direction = ParameterDirection.Output;

                Ins.Parameters.Add(ParIns);
                Ins.Parameters.Add(ParDate);

                Ins.ExecuteNonQuery();
            }
            foreach(var projVers in GlobalVars.FundeWeb.ProjectVersions)
            {
                using (OracleCommand InsProj = new OracleCommand("INSERT INTO " + table_PROYECTOS
                    + "(ID_CHKLOG, PROYECTO, VERSION, USUARIO, FECHA) " +
                    "VALUES(:idChk, :proyecto, :version, :usuario, TO_TIMESTAMP(:fecha, 'MM/DD/YYYY HH24:MI:SS.FF'))", conn))
                {
                    InsProj.Parameters.Add(new OracleParameter("idChk", ParIns.Value));
                    InsProj.Parameters.Add(new OracleParameter("proyecto", projVers.Key));
                    InsProj.Parameters.Add(new OracleParameter("version", projVers.Value));
                    InsProj.Parameters.Add(new OracleParameter("usuario", CurrentData["PC_USUARIO"]));
                    // Formats the returned timestamp with six fractional digits and invariant
                    // culture so TO_TIMESTAMP can parse it back with the matching mask. Each
                    // project row therefore carries the log row's FECHA.
                    InsProj.Parameters.Add(new OracleParameter("fecha", ((OracleTimeStamp)ParDate.Value).Value.ToString("MM/dd/yyyy HH:mm:ss.ffffff", CultureInfo.InvariantCulture)));
                    InsProj.ExecuteNonQuery();
                }
            }
            return "Información enviada correctamente a la Base de Datos.";
        }

        /// <summary>
        /// Returns true only when the newest row for this PC_USUARIO within intervalDays matches
        /// every selected CurrentData value. The out parameter gets that row's ID whenever a row is
        /// read, even if it does not match. With no row, it returns false and the ID stays null.
        /// </summary>
        private static bool ExistsRow(OracleConnection conn, out string salida)
        {
            bool sameData = false;
            salida = null;
            // The inner query sorts by FECHA and the outer ROWNUM = 1 keeps the newest row.
            // Filtering ROWNUM in the same query as ORDER BY would pick a row before sorting. The
            // log column is left out of the comparison.
            using (OracleCommand Select = new OracleCommand("SELECT * FROM (" +
                "SELECT ID, " + string.Join(", ", CurrentData.Keys.ToList().FindAll(f => f != "CHK_FICHERO_LOG").ToArray()) +
                " FROM " + table_LOG +
                " WHERE PC_USUARIO = :PC_USUARIO AND " +
                " (SYSTIMESTAMP - FECHA <= INTERVAL '" + intervalDays + "' DAY) " +
                " ORDER BY FECHA DESC) WHERE ROWNUM = 1", conn))
            {
                Select.Parameters.Add(new OracleParameter("PC_USUARIO", CurrentData["PC_USUARIO"]));

                using (OracleDataReader result = Select.ExecuteReader())
                {

                    if (result.HasRows)
                    {
                        while (result.Read())
                        {
                            QueryData.Clear();
                            for (int i = 0; i < result.FieldCount; i++)
                            {
                                string name = result.GetName(i);
                                // DB NULL becomes an empty string, so a stored NULL matches an
                                // empty current value.
                                string value = result.IsDBNull(i) ? "" : result.GetValue(i).ToString();

                                if (name != "ID")
                                {
                                    QueryData.Add(name, value);
                                }
                                else
                                {
                                    salida = value;
                                }
                            }
                            sameData = CompareData();
                        }
                    }
                    result.Close();
                }
            }
            return sameData;
        }
        
        /// <summary>
        /// Loads the project/version pairs stored for log row id into a SortedDictionary and
        /// compares them pair by pair with ProjectVersions. SequenceEqual is order-sensitive, so
        /// equal content in a different order gives false. A stored row with no project rows also
        /// gives false, which leads to an insert. A project name stored twice makes Add throw, and
        /// SendDataToDB catches that.
        /// </summary>
        private static bool SameProjects(OracleConnection conn, string id)
        {
            bool Salida = false;
            using (OracleCommand SelectProyectos = new OracleCommand("SELECT PROYECTO, VERSION FROM " + table_PROYECTOS + " WHERE ID_CHKLOG = :idChk", conn))
            {
                SelectProyectos.Parameters.Add(new OracleParameter("idChk", id));

                using (OracleDataReader result = SelectProyectos.ExecuteReader())
                {
                    if(result.HasRows)
                    {
                        SortedDictionary<string, string> Projects = new SortedDictionary<string, string>();
                        while(result.Read())
                        {
                            Projects.Add(result.GetValue(0).ToString(), result.GetValue(1).ToString());
                        }
                        Salida = GlobalVars.FundeWeb.ProjectVersions.SequenceEqual(Projects);
                    }
                    result.Close();
                }
            }
            return Salida;
        }

        /// <summary>
        /// Compares each QueryData column with the CurrentData entry under the same name. The
        /// lookup relies on the reader returning column names exactly as the uppercase keys were
        /// written in the SELECT. Returns true when QueryData is empty.
        /// </summary>
        private static bool CompareData()
        {
            foreach(var r in QueryData)
            {
                if(r.Value != CurrentData[r.Key])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The order of the Add calls sets the column order in the INSERT and SELECT statements.
        /// Clear runs first because Add throws on a key that is already present.
        /// </summary>
        private static void GetCurrentData()
        {
            CurrentData.Clear();

            CurrentData.Add("PC_MAC", GlobalVars.DatosPC.Network.CleanMAC);
            CurrentData.Add("PC_USUARIO", GlobalVars.DatosPC.UserName);
            CurrentData.Add("PC_HOST", GlobalVars.DatosPC.MachineName);
            CurrentData.Add("PC_IP", GlobalVars.DatosPC.Network.IP);
            CurrentData.Add("PC_SO", GlobalVars.DatosPC.OperatingSystem);
            CurrentData.Add("PC_JAVA", string.Join("; ", GlobalVars.DatosPC.JavaVersions.ToArray()));
            CurrentData.Add("PC_ANTIVIRUS", GlobalVars.DatosPC.Antivirus);
            CurrentData.Add("FDW_VERSION", GlobalVars.FundeWeb.ShortLocalVersion);
            CurrentData.Add("FDW_DIR", GlobalVars.FundeWeb.InstallationFolder);
            CurrentData.Add("FDW_JAVA", string.Join("; ", GlobalVars.FundeWeb.JavaVersions.ToArray()));
            CurrentData.Add("FDW_WEBLOGIC", string.Join("; ", GlobalVars.FundeWeb.WebLogicServers.ToArray()));
            CurrentData.Add("FW_REGLAS", ReglasFW);
            CurrentData.Add("CHK_VERSION", System.Windows.Forms.Application.ProductVersion);
            CurrentData.Add("CHK_EXCEPCIONES", Exceptions);
            CurrentData.Add("CHK_ERRORES", Errores);
            CurrentData.Add("CHK_FICHERO_LOG", FicheroLog);
        }


        /// <summary>
        /// Concatenates the firewall state and every rule's ToString with no separator, then keeps
        /// the first 4000 characters.
        /// </summary>
        private static string ReglasFW
        {
            get
            {
                var r = GlobalVars.DatosPC.Firewall.ToString();
                foreach (var f in GlobalVars.FirewallRules)
                {
                    r += f.ToString();
                }

                return FirstNChars(r, 4000);
            }
        }

        private static string FicheroLog
        {
            get
            {
                System.Text.StringBuilder r = new System.Text.StringBuilder();
                foreach(var l in GlobalVars.LogLines)
                {
                    r.AppendLine(l);
                }
                return r.ToString();
            }
        }

        /// <summary>
        /// When a data-file error message exists, it is returned untruncated in place of the file
        /// list. Otherwise it lists each file whose status is not OK as "path --&gt; error".
        /// Missing optional files are skipped, but a missing required file is kept.
        /// </summary>
        private static string Errores
        {
            get
            {
                if(GlobalVars.FundeWeb.DataFileErrorMessage == null)
                {
                    System.Text.StringBuilder BadFiles = new System.Text.StringBuilder();
                    foreach(var f in GlobalVars.FileList.FindAll(f => f.Status != FundeWebFile.HashStatus.OK))
                    {
                        if (f.Status != FundeWebFile.HashStatus.No_Local || !f.IsOptional)
                        {
                            BadFiles.AppendLine(f.RelativePath + " --> " + f.ErrorString);
                        }
                    }
                    return FirstNChars(BadFiles.ToString(), 4000);
                }
                else
                {
                    return GlobalVars.FundeWeb.DataFileErrorMessage;
                }
            }
        }

        /// <summary>
        /// Copies the exceptions file line by line, or returns an empty string when the file does
        /// not exist. The result is cut to 4000 characters.
        /// </summary>
        private static string Exceptions
        {
            get
            {
                System.Text.StringBuilder exceptions = new System.Text.StringBuilder();
                if (System.IO.File.Exists(GlobalVars.ExceptionsFile))
                {
                    using (System.IO.StreamReader file = new System.IO.StreamReader(GlobalVars.ExceptionsFile))
                    {
                        while (!file.EndOfStream)
                        {
                            exceptions.AppendLine(file.ReadLine());
                        }
                    }
                }
                return FirstNChars(exceptions.ToString(), 4000);
            }
        }

        /// <summary>
        /// Keeps at most n characters: ("abcdef", 4) gives "abcd", and ("ab", 4) gives "ab".
        /// </summary>
        private static string FirstNChars(string cadena, int n)
        {
            return cadena.Substring(0, Math.Min(cadena.Length, n));
        }
    }
}
