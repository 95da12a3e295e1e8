// Stand-in for the Oracle client (Oracle.ManagedDataAccess.Client), which is not served here, and for the
// Oracle server, which does not run here. Only the members that BddConnection calls, handing on to Npgsql
// and a local PostgreSQL whose connection string comes from the environment variable PG_CONNECTION.
// The SQL runs as given; only what PostgreSQL lacks is rewritten here.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;
using Oracle.ManagedDataAccess.Types;

namespace Oracle.ManagedDataAccess.Types
{
    // A returned TIMESTAMP; BddConnection reads its Value.
    public struct OracleTimeStamp
    {
        public OracleTimeStamp(DateTime value) { Value = value; }

        public DateTime Value { get; }
    }
}

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType { Decimal, TimeStamp, Varchar2, Clob }

    public class OracleParameter
    {
        public OracleParameter(string name, OracleDbType type) { ParameterName = name; OracleDbType = type; }
        public OracleParameter(string name, object value) { ParameterName = name; Value = value; }

        public string ParameterName { get; }
        public OracleDbType OracleDbType { get; set; }
        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public object Value { get; set; }
    }

    public class OracleConnection : IDisposable
    {
        internal readonly NpgsqlConnection Connection;

        // The Oracle descriptor is not usable here: PostgreSQL's connection string is taken instead.
        public OracleConnection(string connectionString)
        {
            Connection = new NpgsqlConnection(Environment.GetEnvironmentVariable("PG_CONNECTION"));
        }

        public void Open() { Connection.Open(); }
        public void Close() { Connection.Close(); }
        public void Dispose() { Connection.Dispose(); }
        public static void ClearAllPools() { NpgsqlConnection.ClearAllPools(); }
    }

    public class OracleCommand : IDisposable
    {
        private static readonly Regex ReturningInto = new Regex(@"\s+INTO\s+(:\w+(\s*,\s*:\w+)*)\s*$", RegexOptions.IgnoreCase);
        private static readonly Regex RowNumOne = new Regex(@"\)\s*WHERE\s+ROWNUM\s*=\s*1\s*$", RegexOptions.IgnoreCase);

        private readonly string sql;
        private readonly OracleConnection conn;

        public OracleCommand(string sql, OracleConnection conn) { this.sql = sql; this.conn = conn; }

        public List<OracleParameter> Parameters { get; } = new List<OracleParameter>();

        public int ExecuteNonQuery()
        {
            var outputs = Parameters.Where(p => p.Direction != ParameterDirection.Input).ToList();
            using (var cmd = Build())
            {
                if (outputs.Count == 0)
                {
                    return cmd.ExecuteNonQuery();
                }
                // RETURNING ... INTO: the returned row fills the output parameters in order.
                using (var reader = cmd.ExecuteReader())
                {
                    reader.Read();
                    for (int i = 0; i < outputs.Count; i++)
                    {
                        object value = reader.GetValue(i);
                        outputs[i].Value = outputs[i].OracleDbType == OracleDbType.TimeStamp
                            ? new OracleTimeStamp((DateTime)value)
                            : value;
                    }
                    return reader.RecordsAffected;
                }
            }
        }

        public OracleDataReader ExecuteReader() { return new OracleDataReader(Build().ExecuteReader()); }

        public void Dispose() { }

        private NpgsqlCommand Build()
        {
            string text = Regex.Replace(sql, @"\bSYSTIMESTAMP\b", "LOCALTIMESTAMP", RegexOptions.IgnoreCase);
            text = RowNumOne.Replace(text, ") AS ROWNUM_1 LIMIT 1");
            text = ReturningInto.Replace(text, "");
            var cmd = new NpgsqlCommand(text, conn.Connection);
            foreach (var p in Parameters.Where(p => p.Direction == ParameterDirection.Input))
            {
                // Strings go untyped, so that PostgreSQL converts them to the column's type as Oracle does.
                var np = p.Value is string
                    ? new NpgsqlParameter(p.ParameterName, NpgsqlDbType.Unknown)
                    : new NpgsqlParameter { ParameterName = p.ParameterName };
                np.Value = p.Value ?? DBNull.Value;
                cmd.Parameters.Add(np);
            }
            return cmd;
        }
    }

    public class OracleDataReader : IDisposable
    {
        private readonly NpgsqlDataReader reader;

        internal OracleDataReader(NpgsqlDataReader reader) { this.reader = reader; }

        public bool HasRows { get { return reader.HasRows; } }
        public int FieldCount { get { return reader.FieldCount; } }
        public bool Read() { return reader.Read(); }
        // Unquoted names come back in upper case, as Oracle reports them.
        public string GetName(int i) { return reader.GetName(i).ToUpperInvariant(); }
        public bool IsDBNull(int i) { return reader.IsDBNull(i); }
        public object GetValue(int i) { return reader.GetValue(i); }
        public void Close() { reader.Close(); }
        public void Dispose() { reader.Dispose(); }
    }
}
