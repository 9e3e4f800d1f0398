/*
 * Calls the record readers and the Utils helpers directly with hand-built field arrays, then
 * checks the returned SQL text and the log file. No database is opened; DBPath only names the log,
 * via a .log extension.
 */
using System;
using System.IO;
using Xunit;

namespace ImportCatasto2.Tests
{
    // Le regole su cui poggia ogni importazione, senza database.
    public class RegoleTests
    {
        private readonly string DBPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mdb");

        private string Log()
        {
            return File.ReadAllText(Path.ChangeExtension(DBPath, "log"));
        }

        /// <summary>
        /// Builds an array of numeroCampi fields, filled from primi and then "". For example,
        /// Record(39) is 39 empty fields, which the land reader rejects while 40 fields pass.
        /// </summary>
        private static string[] Record(int numeroCampi, params string[] primi)
        {
            string[] record = new string[numeroCampi];
            for (int i = 0; i < numeroCampi; i++)
                record[i] = i < primi.Length ? primi[i] : "";
            return record;
        }

        [Fact]
        public void LeggiTerreni_CT_Terreni_FormaLInsertOScartaLaRiga()
        {
            string[] riga = Record(40, "A123", "", "1234", "T", "1", "1", "12", "00034");
            // With fields 13–15 set to 1, 2 and 3, the INSERT is expected to end with 10203. The
            // apostrophe in L'ORTO must come out doubled.
            riga[13] = "1"; riga[14] = "2"; riga[15] = "3"; riga[36] = "L'ORTO";

            string insert = Terreni.LeggiTerreni_CT_Terreni(riga, "comune.ter", 7, DBPath, 4, false);
            Assert.StartsWith("INSERT INTO [CT_Terreni] VALUES ('A123','0012','34',", insert);
            Assert.Contains("'L''ORTO'", insert);
            Assert.EndsWith(",10203,'',null,null,'')", insert);

            riga[6] = "1*";
            Assert.Equal("-1", Terreni.LeggiTerreni_CT_Terreni(riga, "comune.ter", 8, DBPath, 4, false));
            Assert.Equal("-1", Terreni.LeggiTerreni_CT_Terreni(Record(39), "comune.ter", 9, DBPath, 4, false));
            Assert.Contains("comune.ter, Riga 8: Carratteri non Validi", Log());
            Assert.Contains("comune.ter, Riga 9: Numero di campi insufficiente", Log());
        }

        [Fact]
        public void LeggiUrbani_CT_Immobili_Identificativi_UnInsertPerIdentificativo()
        {
            string[] uno = Urbani.LeggiUrbani_CT_Immobili_Identificativi("A123||555|F|1|2||12|34||0003||".Split('|'), "comune.fab", 1, DBPath, 4);
            Assert.Single(uno);
            Assert.EndsWith("'',3,'','0')", uno[0]);

            // A second identifier on the same line yields a second INSERT, and both get graffato
            // '1'.
            string[] due = Urbani.LeggiUrbani_CT_Immobili_Identificativi("A123||555|F|1|2||12|34||0003|||12|35||1||".Split('|'), "comune.fab", 2, DBPath, 4);
            Assert.Equal(2, due.Length);
            Assert.EndsWith("'',3,'','1')", due[0]);
            Assert.EndsWith("'',1,'','1')", due[1]);
        }

        [Fact]
        public void FormatDate_E_GetSuperficie()
        {
            // Both day-month and month-day order give the same date, and year 0001 gives "".
            Assert.Equal("25/12/2001", Utils.FormatDate("25122001"));
            Assert.Equal("25/12/2001", Utils.FormatDate("12252001"));
            Assert.Equal("", Utils.FormatDate("01010001"));

            // These inputs make GetSuperficie log an error and return "0".
            Assert.Equal("0", Utils.GetSuperficie("999999", "0", "0", DBPath));
            Assert.Contains("Errore nel calcolo della superficie", Log());
        }
    }
}
