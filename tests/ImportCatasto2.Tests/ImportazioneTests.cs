/*
 * Drives the real form the way a host would: it creates ImportCatasto, shows it, fills controls by
 * their designer names, and clicks btnImporta with PerformClick. Results are then checked three
 * ways: in the resulting database through direct SQL queries, in the log file beside it, and in
 * lblMessaggio and DialogResult. Sample input comes from a Dati folder next to the test binaries.
 * Each test gets its own database path, so runs do not share tables or logs.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Xunit;

namespace ImportCatasto2.Tests
{
    // Ogni lavoro attraverso la finestra, come la apre il programma ospite; il database si legge con SQLite.
    public class ImportazioneTests
    {
        /// <summary>
        /// xUnit creates a new class instance for every Fact, so each test gets a fresh GUID-named
        /// file. The log is the same path with a .log extension.
        /// </summary>
        private readonly string DBPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mdb");

        private static string Dati(string nome)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dati", nome);
        }

        private static T Campo<T>(Form dialogo, string nome) where T : Control
        {
            // The search includes nested controls. If the name does not match a designer Name,
            // indexing [0] throws.
            return (T)dialogo.Controls.Find(nome, true)[0];
        }

        private static ImportCatasto Importa(string database, string terreni, string fabbricati, bool trentino = false)
        {
            ImportCatasto dialogo = new ImportCatasto();
            // The form is shown, not opened modally, so PerformClick runs the handler
            // synchronously and the test keeps control. DialogResult can still be read afterwards.
            dialogo.Show();
            Campo<TextBox>(dialogo, "txtDatabase").Text = database;
            Campo<TextBox>(dialogo, "txtTerreni").Text = terreni;
            Campo<TextBox>(dialogo, "txtFabbricati").Text = fabbricati;
            Campo<CheckBox>(dialogo, "chkTrentino").Checked = trentino;
            // These three option values are what the full-import test later expects in
            // [$$Options], joined as "Catasto|C01|Particelle".
            Campo<TextBox>(dialogo, "txtNomeApplicazione").Text = "Catasto";
            Campo<TextBox>(dialogo, "txtCodiceClasse").Text = "C01";
            Campo<TextBox>(dialogo, "txtNomeTabella").Text = "Particelle";
            Campo<Button>(dialogo, "btnImporta").PerformClick();
            return dialogo;
        }

        private object Leggi(string sql)
        {
            // Each query opens its own connection. ExecuteScalar returns the first column of the
            // first row, and it is also used to run the INSERT in the full-import test.
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + DBPath))
            {
                conn.Open();
                using (SqliteCommand command = new SqliteCommand(sql, conn))
                    return command.ExecuteScalar();
            }
        }

        private string Log()
        {
            return File.ReadAllText(Path.ChangeExtension(DBPath, "log"));
        }

        [Fact]
        public void Terreni_OgniRecordNellaSuaTabella_LaRigaErrataNelLog()
        {
            using (ImportCatasto dialogo = Importa(DBPath, Dati("comune.ter"), ""))
                Assert.Equal(DialogResult.OK, dialogo.DialogResult);

            Assert.Equal("A123 0012 34 282 1234 L'ORTO", Leggi("SELECT IDCOM||' '||FOGLIOOK||' '||MAPPALEOK||' '||COLTURA||' '||SUP||' '||[NOTE] FROM CT_Terreni"));
            Assert.Equal("D01", Leggi("SELECT DEDUZIONE FROM CT_Deduzioni"));
            Assert.Equal("123", Leggi("SELECT partitaiscrizione FROM CT_Riserve"));
            Assert.Equal("1001 AA", Leggi("SELECT IDTER||' '||PORZIONE FROM CT_Porzioni"));
            // The bad line only produces a log entry ("Carratteri" is spelled as in the log text),
            // and the import still ends with OK.
            Assert.Contains("comune.ter, Riga 5: Carratteri non Validi", Log());
        }

        [Fact]
        public void Trentino_IlRecordParInCT_Terreni()
        {
            // With the Trentino box checked, the .par lines go through the land reader with its
            // trentino flag set.
            using (Importa(DBPath, Dati("comune.par"), "", true)) { }

            Assert.Equal("2001 0007 89 1.5 1500", Leggi("SELECT IDTER||' '||FOGLIOOK||' '||MAPPALEOK||' '||REDDDOMEURO||' '||SUP FROM CT_Terreni"));
            // quote() shows the first row's date as a quoted string and the second as NULL, and
            // group_concat joins the rows with '|'.
            Assert.Equal("'01/01/2000'|NULL", Leggi("SELECT group_concat(quote(DATAEFFICACIA), '|') FROM CT_Terreni"));
        }

        [Fact]
        public void Fabbricati_OgniRecordNellaSuaTabella_IdentificativiDopoAggiornamento()
        {
            using (Importa(DBPath, "", Dati("comune.fab"))) { }

            Assert.Equal("A02 3 5.5 0000123", Leggi("SELECT CATEGORIA||' '||CLASSE||' '||CONSISTENZA||' '||PARTITA FROM CT_Immobili"));
            Assert.Equal("VIA ROMA 10", Leggi("SELECT toponimo||' '||indirizzo||' '||civico1 FROM CT_Immobili_Indirizzi"));
            Assert.Equal("0012 2", Leggi("SELECT foglio||' '||subalterno FROM CT_Utilita_Comuni"));
            Assert.Equal("123", Leggi("SELECT partitaiscrizione FROM CT_Riserve"));
            Assert.Equal("12 34 3 1|12 35 1 1|12 36 1 0", Leggi("SELECT group_concat(foglio||' '||MappaleOK||' '||subalterno||' '||graffato, '|') FROM CT_Immobili_Identificativi"));
        }

        [Fact]
        public void ImportazioneCompleta_TabelleDelComuneEOpzioni()
        {
            // The database is created beforehand so the municipality row can be inserted.
            // btnImporta_Click then finds the file and skips creation, and CreazioneTabelle builds
            // the tables named after this municipality for code A123.
            ImportCatasto.CreaDatabase(DBPath);
            Leggi("INSERT INTO [$Codice_Comune] (CODICE, COMUNE) VALUES ('A123', 'SANT''ANNA D''ESEMPIO')");

            using (ImportCatasto dialogo = Importa(DBPath, Dati("comune.ter"), Dati("comune.fab")))
                Assert.Equal(DialogResult.OK, dialogo.DialogResult);

            Assert.Equal("A02 0000123|A02 0000123|A03 C - soppresso ", Leggi("SELECT group_concat(categoria||' '||PT, '|') FROM CT_Urbano"));
            Assert.Equal("34,0012,A123|35,0012,A123", Leggi("SELECT group_concat(KeyValues, '|') FROM [CS_Urbano_Dati_SANT'ANNA D'ESEMPIO]"));
            Assert.Equal("34,0012,A123 282", Leggi("SELECT KeyValues||' '||categoria FROM [CS_Urbano_Dati_SANT'ANNA D'ESEMPIO_T]"));
            Assert.Equal("Catasto|C01|Particelle", Leggi("SELECT group_concat(OptValue, '|') FROM [$$Options]"));
            // The full run must leave no "Errore del Software" entry in the log.
            Assert.DoesNotContain("Errore del Software", Log());
        }

        [Fact]
        public void SenzaDatabaseOSenzaFile_SoloIlMessaggio()
        {
            using (ImportCatasto dialogo = Importa("", Dati("comune.ter"), ""))
            {
                Assert.Equal("Indicare il database in cui importare.", Campo<Label>(dialogo, "lblMessaggio").Text);
                Assert.Equal(DialogResult.None, dialogo.DialogResult);
            }
            using (ImportCatasto dialogo = Importa(DBPath, "", ""))
                Assert.Equal("Indicare il file dei terreni o quello dei fabbricati.", Campo<Label>(dialogo, "lblMessaggio").Text);
            // Neither validation failure creates the database file.
            Assert.False(File.Exists(DBPath));
        }

        [Fact]
        public void ErroreDiDBUtils_IlMessaggioNellaFinestraCheRestaAperta()
        {
            // The first run fills the database and succeeds.
            using (Importa(DBPath, "", Dati("comune.fab"))) { }

            // la seconda volta la tabella _tmp non c'e' piu': Aggiornamento scrive nel log e rilancia
            using (ImportCatasto dialogo = Importa(DBPath, "", Dati("comune.fab")))
            {
                // The DBUtils exception reaches lblMessaggio through the handler's catch, and
                // DialogResult stays None.
                Assert.Contains("CT_Immobili_Identificativi", Campo<Label>(dialogo, "lblMessaggio").Text);
                Assert.Equal(DialogResult.None, dialogo.DialogResult);
            }
            Assert.Contains("Errore del Software [Aggiornamento]", Log());
        }
    }
}
