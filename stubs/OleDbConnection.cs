// Stand-in del provider Jet OLE DB (Microsoft.Jet.OLEDB.4.0) sulle macchine che non lo hanno:
// le stesse chiamate di System.Data.OleDb, girate a SQLite attraverso Mono.Data.Sqlite.
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal class OleDbConnection
    {
        static OleDbConnection()
        {
            SqliteFunction.RegisterFunction(typeof(JetLen));
            SqliteFunction.RegisterFunction(typeof(JetVal));
            SqliteFunction.RegisterFunction(typeof(JetStr));
            SqliteFunction.RegisterFunction(typeof(JetFormat));
        }

        internal readonly SqliteConnection Sqlite;

        public OleDbConnection(string connectionString)
        {
            // Only the Data Source value is kept; Provider and all other keys are ignored, unlike
            // OleDb, which loads the named provider.
            Sqlite = new SqliteConnection("Data Source=" + Regex.Match(connectionString, @"Data Source\s*=\s*([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value.Trim());
        }

        public void Open()
        {
            Sqlite.Open();
        }

        public void Close()
        {
            Sqlite.Close();
        }
    }

    // Le funzioni di Jet che SQLite non ha.

    [SqliteFunction(Name = "Len", Arguments = 1)]
    internal class JetLen : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return Convert.ToString(args[0], CultureInfo.InvariantCulture).Length;
        }
    }

    [SqliteFunction(Name = "Val", Arguments = 1)]
    internal class JetVal : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return Val(args[0]);
        }

        // Il numero all'inizio del testo, 0 se non ce n'e'.
        internal static object Val(object valore)
        {
            string numero = Regex.Match(Convert.ToString(valore, CultureInfo.InvariantCulture), @"^\s*[-+]?(\d+\.?\d*|\.\d+)").Value;
            if (numero == "")
                return 0L;
            double d = double.Parse(numero, CultureInfo.InvariantCulture);
            if (d == Math.Floor(d) && Math.Abs(d) < long.MaxValue)
                return (long)d;
            return d;
        }
    }

    [SqliteFunction(Name = "Str", Arguments = 1)]
    internal class JetStr : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            object numero = JetVal.Val(args[0]);
            return (Convert.ToDouble(numero) < 0 ? "" : " ") + Convert.ToString(numero, CultureInfo.InvariantCulture);
        }
    }

    [SqliteFunction(Name = "Format", Arguments = 2)]
    internal class JetFormat : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            // The pattern is read as a .NET format string rather than with Jet's Format codes, and
            // the value first goes through Val.
            return Convert.ToDouble(JetVal.Val(args[0])).ToString(Convert.ToString(args[1]), CultureInfo.InvariantCulture);
        }
    }
}
