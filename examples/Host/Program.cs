using System;
using System.Windows.Forms;
using ImportCatasto2;

namespace Host
{
    // Esempio di programma ospite: apre la finestra di importazione attraverso IImportCatasto,
    // come fa l'ospite COM, e stampa il DialogResult.
    static class Program
    {
        [STAThread]
        static void Main()
        {
            IImportCatasto importCatasto = new ImportCatasto();
            importCatasto.Text = "Importazione dati catastali";
            DialogResult risultato = importCatasto.ShowDialog();
            Console.WriteLine(risultato);
        }
    }
}
