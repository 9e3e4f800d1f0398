/*
 * Runs the import dialog the host opens through COM. When Importa is clicked, the handler first
 * checks the paths. It creates the .mdb from the embedded SQL model if the file does not exist. It
 * then reads the land file and the buildings file line by line on one OleDb connection, and each
 * line is split on '|' and sent by file kind plus field 5 to a Terreni or Urbani reader that
 * returns SQL text to run. After the connection is closed, the DBUtils steps run in a fixed order
 * on the path alone. IDComune is carried by ref through both files and ends up holding field 0 of
 * the last line read; success sets DialogResult to OK, and any uncaught exception is shown in
 * lblMessaggio with the window left open.
 */
using System;
using System.Data.OleDb;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace ImportCatasto2
{
    //**************************************
    //  FINESTRA DI IMPORTAZIONE (APERTA DAL PROGRAMMA OSPITE VIA COM)
    //**************************************
    [ComVisible(true)]
    [Guid("17ce8190-cec9-4c0c-a796-cd8ab97e0740")]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class ImportCatasto : Form, IImportCatasto
    {
        /// <summary>
        /// Connection-string prefix: every use appends the .mdb path right after Data Source=, and
        /// CreaDatabase adds one more option after the path.
        /// </summary>
        private const string Provider = "provider=Microsoft.Jet.OLEDB.4.0; Data Source=";

        public ImportCatasto()
        {
            InitializeComponent();
        }

        private void btnDatabase_Click(object sender, EventArgs e)
        {
            // A save dialog lets the user name a database that does not exist yet. With no
            // overwrite prompt, an existing file is picked as is, and btnImporta_Click then
            // appends to it instead of recreating it.
            Sfoglia(txtDatabase, new SaveFileDialog { Filter = "Database Access (*.mdb)|*.mdb", OverwritePrompt = false });
        }

        private void btnTerreni_Click(object sender, EventArgs e)
        {
            Sfoglia(txtTerreni, new OpenFileDialog { Filter = "File terreni (*.ter;*.par)|*.ter;*.par" });
        }

        private void btnFabbricati_Click(object sender, EventArgs e)
        {
            Sfoglia(txtFabbricati, new OpenFileDialog { Filter = "File fabbricati (*.fab)|*.fab" });
        }

        /// <summary>
        /// Sfoglia disposes the dialog it is given. Only OK copies the chosen path into the box, so
        /// Cancel leaves the old text.
        /// </summary>
        private static void Sfoglia(TextBox casella, FileDialog dialogo)
        {
            using (dialogo)
            {
                if (dialogo.ShowDialog() == DialogResult.OK)
                    casella.Text = dialogo.FileName;
            }
        }

        private void btnImporta_Click(object sender, EventArgs e)
        {
            string DBPath = txtDatabase.Text.Trim();
            // Each validation failure writes its message and returns before any file is touched,
            // and DialogResult stays None. The database check comes first, then the rule that at
            // least one of the two files is given.
            if (DBPath == "")
            {
                lblMessaggio.Text = "Indicare il database in cui importare.";
                return;
            }
            if (txtTerreni.Text.Trim() == "" && txtFabbricati.Text.Trim() == "")
            {
                lblMessaggio.Text = "Indicare il file dei terreni o quello dei fabbricati.";
                return;
            }

            try
            {
                if (!File.Exists(DBPath))
                    CreaDatabase(DBPath);

                // Both ImportaFile calls overwrite this value for every line read. When both files
                // are given, CreazioneTabelle gets field 0 of the last buildings line.
                string IDComune = "";
                OleDbConnection conn = new OleDbConnection(Provider + DBPath);
                conn.Open();
                // The finally block closes the connection even when reading throws, before the
                // DBUtils steps, which receive only the path.
                try
                {
                    ImportaFile(conn, txtTerreni.Text.Trim(), true, DBPath, ref IDComune);
                    ImportaFile(conn, txtFabbricati.Text.Trim(), false, DBPath, ref IDComune);
                }
                finally
                {
                    conn.Close();
                }

                // These steps run only after both files were read without an uncaught exception.
                // An exception from any of them lands in the catch below, so the message is shown
                // and DialogResult is not set.
                DBUtils.Aggiornamento(DBPath);
                DBUtils.CreazioneTabelle(DBPath, IDComune);
                DBUtils.InsertOptions(DBPath, txtNomeApplicazione.Text, txtCodiceClasse.Text, txtNomeTabella.Text);
                DBUtils.CompattaDB(Provider + DBPath, DBPath);

                // On a form shown with ShowDialog, setting DialogResult closes it, and this value
                // is what the host receives.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                lblMessaggio.Text = ex.Message;
            }
        }

        //******************************************
        // LETTURA DI UN FILE, UN RECORD PER RIGA
        //******************************************

        private void ImportaFile(OleDbConnection conn, string fileName, bool terreni, string DBPath, ref string IDComune)
        {
            // An empty name means that file was not chosen, so it is skipped; validation
            // guarantees that at least one of the two is set.
            if (fileName == "")
                return;

            using (StreamReader reader = new StreamReader(fileName, Encoding.Default))
            {
                string line;
                long number = 0;
                while ((line = reader.ReadLine()) != null)
                {
                    // The line number is 1-based and appears in every log entry, e.g. "File
                    // comune.ter, Riga 5: ...".
                    number++;
                    string[] lineArray = line.Split('|');
                    IDComune = lineArray[0];

                    foreach (string CommandToExecute in LeggiRecord(lineArray, fileName, number, DBPath, terreni))
                    {
                        // Readers return "-1" for a rejected line after logging the reason
                        // themselves. That value and empty strings are skipped, not executed.
                        if (string.IsNullOrEmpty(CommandToExecute) || CommandToExecute == "-1")
                            continue;
                        // A failing statement is logged with its file and line, and the loop goes
                        // on, so one bad record does not stop the import.
                        try
                        {
                            new OleDbCommand(CommandToExecute, conn).ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            DBUtils.LogError(DBPath, "File " + fileName + ", Riga " + number + ": " + ex.Message);
                        }
                    }
                }
            }
        }

        private string[] LeggiRecord(string[] lineArray, string fileName, long number, string DBPath, bool terreni)
        {
            decimal UpDownValue = numCifreFoglio.Value;
            // The key is T or F plus the record type in field 5. For example, a land line with
            // field 5 "1" gives "T1" and goes to CT_Terreni. A buildings line with fewer than six
            // fields gives "F", which matches no case and is logged. Land readers yield a single
            // statement, while buildings readers return arrays because one line can yield several
            // INSERTs.
            switch ((terreni ? "T" : "F") + (lineArray.Length > 5 ? lineArray[5] : ""))
            {
                case "T1": return new string[] { Terreni.LeggiTerreni_CT_Terreni(lineArray, fileName, number, DBPath, UpDownValue, chkTrentino.Checked) };
                case "T2": return new string[] { Terreni.LeggiTerreni_CT_Deduzioni(lineArray, fileName, number, DBPath) };
                case "T3": return new string[] { Terreni.LeggiTerreni_CT_Riserve(lineArray, fileName, number, DBPath) };
                case "T4": return new string[] { Terreni.LeggiTerreni_CT_Porzioni(lineArray, fileName, number, DBPath) };
                case "F1": return Urbani.LeggiUrbani_CT_Immobili(lineArray, fileName, number, DBPath);
                case "F2": return Urbani.LeggiUrbani_CT_Immobili_Identificativi(lineArray, fileName, number, DBPath, UpDownValue);
                case "F3": return Urbani.LeggiUrbani_CT_Immobili_Indirizzi(lineArray, fileName, number, DBPath);
                case "F4": return Urbani.LeggiUrbani_CT_Utilita_Comuni(lineArray, fileName, number, DBPath, UpDownValue);
                case "F5": return Urbani.LeggiUrbani_CT_Riserve(lineArray, fileName, number, DBPath);
            }
            // An unrecognised type is logged and yields no statements, so nothing runs for that
            // line.
            DBUtils.LogError(DBPath, "File " + fileName + ", Riga " + number + ": Tipo record non riconosciuto");
            return new string[0];
        }

        //******************************************
        // CREAZIONE DEL DATABASE DAL MODELLO ImportCatasto2.sql
        //******************************************

        internal static void CreaDatabase(string DBPath)
        {
            string modello;
            // The resource name must match exactly. A missing resource makes
            // GetManifestResourceStream return null, and the StreamReader constructor then throws,
            // so the import fails before any file is created.
            using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("ImportCatasto2.sql")))
                modello = reader.ReadToEnd();

            // il file .mdb vuoto, che Jet non crea aprendolo (dove ADOX manca, il provider lo crea all'apertura)
            try
            {
                Type oCatalogo = Type.GetTypeFromProgID("ADOX.Catalog");
                Object oInstance = Activator.CreateInstance(oCatalogo);
                // Create is late-bound on the COM object and returns an open connection. That
                // connection is closed at once so the new file is free for the OleDbConnection
                // opened below.
                Object oConnessione = oInstance.GetType().InvokeMember("Create", BindingFlags.InvokeMethod, null, oInstance, new object[] { Provider + DBPath + ";Jet OLEDB:Engine Type=5" });
                oConnessione.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, oConnessione, null);
                Marshal.ReleaseComObject(oInstance);
            }
            catch (Exception ex)
            {
                // A failure here is only logged. If the file is still missing, the Open below
                // throws to btnImporta_Click, which shows the message.
                DBUtils.LogError(DBPath, "Problema di Creazione DB : " + ex.Message);
            }

            OleDbConnection conn = new OleDbConnection(Provider + DBPath);
            conn.Open();
            try
            {
                // The model is split on every ';', so each piece must be a whole statement. Blank
                // pieces, such as the one after the final ';', are skipped.
                foreach (string istruzione in modello.Split(';'))
                {
                    if (istruzione.Trim() != "")
                        new OleDbCommand(istruzione, conn).ExecuteNonQuery();
                }
            }
            finally
            {
                conn.Close();
            }
        }
    }
}
