// Stand-in del provider Jet OLE DB (Microsoft.Jet.OLEDB.4.0) sulle macchine che non lo hanno:
// i comandi in SQL di Jet, detti di nuovo con le parole di SQLite, su Mono.Data.Sqlite.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal class OleDbCommand
    {
        public OleDbCommand()
        {
        }

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public OleDbConnection Connection { get; set; }
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = Prepara())
                return command.ExecuteNonQuery();
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(Prepara());
        }

        private SqliteCommand Prepara()
        {
            string sql = CommandText;
            Match procedura = Regex.Match(sql, @"^\s*CREATE\s+PROCEDURE\s+(\S+)\s+AS\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (CommandType == CommandType.StoredProcedure)
            {
                // la query salvata: il suo testo e' nella tabella MSysQueries
                using (SqliteCommand lettura = Comando("SELECT Testo FROM MSysQueries WHERE Nome = ?", CommandText))
                    sql = (string)lettura.ExecuteScalar() ?? throw new InvalidOperationException("Query salvata non trovata: " + CommandText);
            }
            else if (procedura.Success)
            {
                using (SqliteCommand tabella = Comando("CREATE TABLE IF NOT EXISTS MSysQueries (Nome TEXT PRIMARY KEY, Testo TEXT)"))
                    tabella.ExecuteNonQuery();
                return Comando("INSERT INTO MSysQueries (Nome, Testo) VALUES (?, ?)", procedura.Groups[1].Value, procedura.Groups[2].Value);
            }
            // Unlike System.Data.OleDb, which passes CommandText to the provider unchanged, this
            // stub rewrites the text into SQLite syntax with InSqlite and runs it on a SQLite
            // connection.
            return Comando(InSqlite(sql), Parameters.ToArray());
        }

        private SqliteCommand Comando(string sql, params object[] valori)
        {
            SqliteCommand command = new SqliteCommand(sql, Connection.Sqlite);
            foreach (object valore in valori)
                command.Parameters.Add(new SqliteParameter { Value = valore });
            return command;
        }

        // L'SQL di Jet con le parole di SQLite, fuori dai letterali e dai nomi fra []: solo i modelli di LIKE cambiano dentro.
        internal static string InSqlite(string jet)
        {
            List<string> letterali = new List<string>();
            string sql = Regex.Replace(jet, @"\[[^\]]*\]|'(?:[^']|'')*'", m => { letterali.Add(m.Value); return "\u0001" + (letterali.Count - 1) + "\u0002"; });
            sql = Regex.Replace(sql, @"\bLIKE\s*\u0001(\d+)\u0002", m =>
            {
                int n = int.Parse(m.Groups[1].Value);
                letterali[n] = letterali[n].Replace('*', '%').Replace('?', '_');
                return m.Value;
            }, RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, "#([^#]*)#", "'$1'").Replace("&", "||");
            sql = Regex.Replace(sql, @"^\s*SELECT\s+(.*?)\s+INTO\s+(\S+)\s+FROM\s", "CREATE TABLE $2 AS SELECT $1 FROM ", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            sql = Regex.Replace(sql, @"^\s*UPDATE\s+(\S+)\s+INNER\s+JOIN\s+(\S+)\s+ON\s+(.*?)\s+SET\s+(.*)$", "UPDATE $2 SET $4 FROM $1 WHERE $3", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (Regex.IsMatch(sql, @"^\s*UPDATE\s", RegexOptions.IgnoreCase))
                sql = Regex.Replace(sql, @"(\bSET\s+|,\s*)(?:\w+|\u0001\d+\u0002)\.(?=(?:\w+|\u0001\d+\u0002)\s*=)", "$1", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, "\u0001(\\d+)\u0002", m => letterali[int.Parse(m.Groups[1].Value)]);
        }
    }

    internal class OleDbParameterCollection : List<object>
    {
        // I parametri di Jet sono posizionali: il nome non conta.
        public void AddWithValue(string parameterName, object value)
        {
            // In this stub, AddWithValue drops the name and returns nothing. The library's
            // AddWithValue returns the new OleDbParameter.
            Add(value);
        }
    }

    internal class OleDbDataReader
    {
        private readonly SqliteCommand command;
        private readonly SqliteDataReader reader;

        internal OleDbDataReader(SqliteCommand command)
        {
            this.command = command;
            reader = command.ExecuteReader();
        }

        public bool HasRows { get { return reader.HasRows; } }

        public bool Read()
        {
            return reader.Read();
        }

        public string GetString(int i)
        {
            return reader.GetString(i);
        }

        public void Close()
        {
            reader.Close();
            // In this stub, Close also disposes the command that produced the reader. The
            // library's OleDbDataReader.Close closes only the reader.
            command.Dispose();
        }
    }
}
