/*
 * Turns one already-split line of a cadastral land file into a single SQL INSERT statement for an
 * Access-style table, which uses #…# date literals. Each public method takes the field array, the
 * file name, the line number and a database path, and it returns either the SQL text or the string
 * "-1". Before returning "-1", the method writes a message through DBUtils.LogError, and any
 * exception thrown while building the statement ends the same way. Field values pass through the
 * Utils normalizers and then through the private Quote, Number and DateLiteral helpers before they
 * are concatenated into the statement text.
 */
using System;
using System.Data.OleDb;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace ImportCatasto2
{
    [System.Runtime.InteropServices.ComVisible(false)]
    class Terreni
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '…' SQL string literal; for
        /// example, D'Amico becomes D''Amico.
        /// </summary>
        private static string Quote(string value)
        {
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Lets the value through unchanged, to be written unquoted, only if it is the exact
        /// lowercase text "null" or decimal.TryParse accepts it with NumberStyles.Float in
        /// invariant culture. So "12.5" and "-3e2" pass, while "12,5" and "NULL" throw
        /// FormatException, which the caller's catch logs.
        /// </summary>
        private static string Number(string value)
        {
            decimal parsed;
            if (value != "null" && !decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                throw new FormatException("Valore numerico non valido");
            return value;
        }

        /// <summary>
        /// Accepts only digits and '/', which is the shape Utils.FormatDate produces, so the text
        /// can safely go between # delimiters. An empty string passes and becomes "##" in the
        /// caller.
        /// </summary>
        private static string DateLiteral(string value)
        {
            foreach (char c in value)
            {
                if ((c < '0' || c > '9') && c != '/')
                    throw new FormatException("Data non valida");
            }
            return value;
        }

        /// <summary>
        /// Builds the CT_Terreni INSERT in one of two layouts. The standard layout is a positional
        /// VALUES list with no column names, so the append order below must match the table's
        /// column order exactly. The Trentino layout names its columns explicitly. Returns "-1" for
        /// a short line, for invalid characters in sheet or parcel, or for any exception.
        /// </summary>
        public static string LeggiTerreni_CT_Terreni(string[] lineArray, string fileName, long number, string DBPath, decimal UpDownValue, bool Trentino)
        {
            /* Nome File  <nomecomune><anno>.ter    */
            try
            {
                StringBuilder myBuilder = new StringBuilder();  // appoggio per costruire la query

                // The standard branch reads indices up to 38 and the Trentino branch up to 31, so
                // these minimums keep every index access in range.
                int numFinalCols = 40;
                if (Trentino)
                { numFinalCols = 32; }


                if (lineArray.Length >= numFinalCols)
                {
                    // Leading zeros are stripped before validation; for example, "0012" becomes
                    // "12" and "000" becomes "".
                    string temp_FoglioOK = Utils.TrimInitialZeros(lineArray[6].Trim());
                    string temp_MappaleOK = Utils.TrimInitialZeros(lineArray[7].Trim());
                    // A normalized sheet or parcel containing '*', '\' or ',' is rejected: the
                    // line is logged and no statement is built.
                    if (temp_FoglioOK.Contains("*") || temp_FoglioOK.Contains("\\") || temp_FoglioOK.Contains(",") ||
                        temp_MappaleOK.Contains("*") || temp_MappaleOK.Contains("\\") || temp_MappaleOK.Contains(","))
                    {
                        if (Trentino == false)
                        {
                            // The name keeps everything but its last three characters and gets
                            // "ter" appended, so "X.TER" is logged as "X.ter".
                            DBUtils.LogError(DBPath, "File Terreni " + fileName.Substring(0, fileName.Length - 3) + "ter, Riga " + number.ToString() +
                              ": Carratteri non Validi presenti nei Campi FoglioOK o MappaleOK --> Foglio[" + temp_FoglioOK + "] Mappale[" + temp_MappaleOK + "]");
                        }
                        else
                        {
                            DBUtils.LogError(DBPath, "File Terreni " + fileName.Substring(0, fileName.Length - 3) + "par, Riga " + number.ToString() +
                              ": Carratteri non Validi presenti nei Campi FoglioOK o MappaleOK --> Foglio[" + temp_FoglioOK + "] Mappale[" + temp_MappaleOK + "]");

                        }
                        return "-1";
                    }


                    // Standard layout.
                    if (Trentino == false)
                    {
                        string IDCOM = Utils.NoEmpty(lineArray[0]);
                        string SEZIONE = lineArray[1];
                        string IDTER = Utils.NoEmpty(lineArray[2]);
                        string TIPOTER = Utils.NoEmpty(lineArray[3]);
                        string PROGRESSIVO = lineArray[4];
                        string TIPORECORD = lineArray[5];

                        /// Date
                        string DATAEFFICACIA = "#" + DateLiteral(Utils.FormatDate(lineArray[23])) + "#";
                        if (DATAEFFICACIA == "##")
                            DATAEFFICACIA = "NULL";
                        string ANNONOTA = lineArray[9];
                        if (ANNONOTA != "")
                        {
                            // The round-trip through Int16 drops leading zeros, so "0095" becomes
                            // "95". Non-numeric text, or text outside the Int16 range, throws and
                            // is logged by the catch.
                            ANNONOTA = Convert.ToInt16(ANNONOTA).ToString();
                        }

                        // Pads the sheet with zeros to UpDownValue digits; for example, "12" with
                        // a value of 4 becomes "0012". Longer values are kept as they are.
                        temp_FoglioOK = Utils.formatWithNDigits(temp_FoglioOK, Convert.ToInt16(UpDownValue));
                        /// Query
                        myBuilder.Append("INSERT INTO [CT_Terreni] VALUES ('");
                        myBuilder.Append(Quote(IDCOM) + "','");
                        myBuilder.Append(Quote(temp_FoglioOK) + "','");
                        myBuilder.Append(Quote(temp_MappaleOK) + "','");
                        myBuilder.Append(Quote(SEZIONE) + "','");
                        myBuilder.Append(Quote(IDTER) + "','");
                        myBuilder.Append(Quote(TIPOTER) + "','");
                        myBuilder.Append(Quote(PROGRESSIVO) + "','");
                        myBuilder.Append(Quote(TIPORECORD) + "','");
                        // The raw sheet and parcel (indices 6 and 7) are stored next to the
                        // normalized ones, and NoEmpty turns a blank raw value into "0".
                        myBuilder.Append(Quote(Utils.NoEmpty(lineArray[6])) + "','");
                        myBuilder.Append(Quote(Utils.NoEmpty(lineArray[7])) + "','");
                        myBuilder.Append(Quote(lineArray[8]) + "',");
                        // Numeric columns follow the same pipeline. A blank value becomes an
                        // unquoted null, and a decimal comma becomes a point so that Number
                        // accepts it; "1,5" is written as 1.5.
                        myBuilder.Append(Number(Utils.GetNullInt(ANNONOTA).Replace(",", ".")) + ",'");
                        myBuilder.Append(Quote(lineArray[10]) + "',");
                        myBuilder.Append(Number(Utils.GetNullInt(lineArray[11]).Replace(",", ".")) + ",");
                        myBuilder.Append(Number(Utils.GetNullInt(lineArray[12]).Replace(",", ".")) + ",'");
                        myBuilder.Append(Quote(Utils.NoEmpty(lineArray[13])) + "','");
                        myBuilder.Append(Quote(Utils.NoEmpty(lineArray[14])) + "','");
                        myBuilder.Append(Quote(Utils.NoEmpty(lineArray[15])) + "','");
                        myBuilder.Append(Quote(lineArray[16]) + "','");
                        myBuilder.Append(Quote(lineArray[17]) + "','");
                        myBuilder.Append(Quote(lineArray[18]) + "','");
                        myBuilder.Append(Quote(lineArray[19]) + "','");
                        myBuilder.Append(Quote(lineArray[20]) + "','");
                        myBuilder.Append(Quote(lineArray[21]) + "','");
                        myBuilder.Append(Quote(lineArray[22]) + "',");
                        // Only this date is written as a date literal; the other dates in this
                        // layout are stored as quoted text.
                        myBuilder.Append(DATAEFFICACIA + ",'");
                        // FormatDate's output goes into a quoted text column, so a malformed date
                        // here is stored as "" instead of failing the line.
                        myBuilder.Append(Quote(Utils.FormatDate(lineArray[24])) + "','");
                        myBuilder.Append(Quote(lineArray[25].Trim()) + "','");
                        myBuilder.Append(Quote(lineArray[26]) + "','");
                        myBuilder.Append(Quote(lineArray[27]) + "','");
                        myBuilder.Append(Quote(lineArray[28]) + "','");
                        myBuilder.Append(Quote(Utils.FormatDate(lineArray[29])) + "','");
                        myBuilder.Append(Quote(Utils.FormatDate(lineArray[30])) + "','");
                        myBuilder.Append(Quote(lineArray[31]) + "','");
                        myBuilder.Append(Quote(lineArray[32]) + "','");
                        myBuilder.Append(Quote(lineArray[33]) + "','");
                        myBuilder.Append(Quote(lineArray[34]) + "','");
                        myBuilder.Append(Quote(lineArray[35]) + "','");
                        myBuilder.Append(lineArray[36].Replace("'", "''") + "','");
                        myBuilder.Append(Quote(lineArray[37]) + "','");
                        myBuilder.Append(Quote(lineArray[38]) + "',");
                        // The area is computed from the raw fields 13–15, which have not been
                        // through NoEmpty, as ha*10000 + a*100 + ca. GetSuperficie returns "0"
                        // when it cannot parse or compute the value.
                        myBuilder.Append(Utils.GetSuperficie(lineArray[13], lineArray[14], lineArray[15], DBPath));
                        // The last four columns always receive constants: an empty string, two
                        // NULLs and another empty string.
                        myBuilder.Append(",'',null,null,'')");
                        return myBuilder.ToString();
                    }
                    else
                    {
                        // Trentino layout: the first fields are normalized the same way, but the
                        // effective date is at index 15 and the numeric fields sit at different
                        // positions.
                        string IDCOM = Utils.NoEmpty(lineArray[0]);
                        string SEZIONE = lineArray[1];
                        string IDTER = Utils.NoEmpty(lineArray[2]);
                        string TIPOTER = Utils.NoEmpty(lineArray[3]);
                        string PROGRESSIVO = lineArray[4];
                        string TIPORECORD = lineArray[5];
                        string ANNONOTA = lineArray[9];
                        string DATAEFFICACIA = "#" + DateLiteral(Utils.FormatDate(lineArray[15])) + "#";
                        if (DATAEFFICACIA == "##")
                            DATAEFFICACIA = "NULL";
                        if (ANNONOTA != "")
                        {
                            ANNONOTA = Convert.ToInt16(ANNONOTA).ToString();
                        }

                        temp_FoglioOK = Utils.formatWithNDigits(temp_FoglioOK, Convert.ToInt16(UpDownValue));

                        // The named column list has 27 entries, and the 27 values appended below
                        // follow it one to one. Indices 8 and 20–25 of the line are never read in
                        // this layout.
                        myBuilder.Append("INSERT INTO [CT_Terreni] ");
                        myBuilder.Append("(IDCOM,FOGLIOOK,MAPPALEOK,SEZIONE,IDTER,TIPOTER,PROGRESSIVO,");
                        myBuilder.Append("TIPORECORD,FOGLIO,MAPPALE,DENOMINATORE,EDIFICIALITÀ,SUP,REDDDOMEURO,REDDAGREURO,IDMUTAZINIT,");
                        myBuilder.Append("DATAEFFICACIA,TIPONOTA,NUMERONOTA,ANNONOTA,DATAATTI,PROTOCOLLO_NOTIFICA,");
                        myBuilder.Append("PARTITA,SEZIONE_PARTITA_TAVOLARE,COMUNECATASTALE_PARTITATAVOLARE,[NOTE],NOTE_TED) ");
                        myBuilder.Append("VALUES ('");
                        myBuilder.Append(Quote(IDCOM) + "','");
                        myBuilder.Append(Quote(temp_FoglioOK) + "','");
                        myBuilder.Append(Quote(temp_MappaleOK) + "','");
                        myBuilder.Append(Quote(SEZIONE) + "','");
                        myBuilder.Append(Quote(IDTER) + "','");
                        myBuilder.Append(Quote(TIPOTER) + "','");
                        myBuilder.Append(Quote(PROGRESSIVO) + "','");
                        myBuilder.Append(Quote(TIPORECORD) + "','");
                        myBuilder.Append(Quote(Utils.NoEmpty(lineArray[6])) + "','");
                        myBuilder.Append(Quote(Utils.NoEmpty(lineArray[7])) + "','");
                        myBuilder.Append(Quote(lineArray[9]) + "','");
                        myBuilder.Append(Quote(lineArray[10]) + "',");
                        // Unlike the standard layout, no comma-to-point replacement happens here,
                        // so a value such as "1,5" makes Number throw and the whole line is logged
                        // and skipped.
                        myBuilder.Append(Number(Utils.GetNullInt(lineArray[11])) + ",");
                        myBuilder.Append(Number(Utils.GetNullInt(lineArray[12])) + ",");
                        myBuilder.Append(Number(Utils.GetNullInt(lineArray[13])) + ",'");
                        myBuilder.Append(Quote(lineArray[14]) + "',");
                        myBuilder.Append(DATAEFFICACIA + ",'");
                        myBuilder.Append(Quote(lineArray[16]) + "','");
                        myBuilder.Append(Quote(lineArray[17]) + "','");
                        myBuilder.Append(Quote(lineArray[18]) + "','");
                        myBuilder.Append(Quote(lineArray[19]) + "','");
                        myBuilder.Append(Quote(lineArray[26]) + "','");
                        myBuilder.Append(Quote(lineArray[27]) + "',");
                        // Fields 28 and 29 fill the PARTITA and SEZIONE_PARTITA_TAVOLARE columns
                        // as unquoted numbers, or null when blank.
                        myBuilder.Append(Number(Utils.GetNullInt(lineArray[28])) + ",");
                        myBuilder.Append(Number(Utils.GetNullInt(lineArray[29])) + ",'");
                        myBuilder.Append(lineArray[30].Replace("'", "''") + "','");
                        myBuilder.Append(lineArray[31].Replace("'", "''") + "')");
                        return myBuilder.ToString();
                    }

                }
                else
                {
                    // Short lines are logged with the extension that matches the layout ("ter" or
                    // "par") before "-1" is returned.
                    if (Trentino == false)
                    {
                        DBUtils.LogError(DBPath, "File Terreni [CT_TERRENI] : " + fileName.Substring(0, fileName.Length - 3) + "ter, Riga " + number.ToString() + ": Numero di campi insufficiente");
                    }

                    else
                    {
                        DBUtils.LogError(DBPath, "File Terreni [CT_TERRENI] : " + fileName.Substring(0, fileName.Length - 3) + "par, Riga " + number.ToString() + ": Numero di campi insufficiente");
                    }
                    return "-1";
                }
            }
            catch (Exception exc) { DBUtils.LogError(DBPath, "File Terreni [CT_TERRENI] : " + fileName.Substring(0, fileName.Length - 3) + "ter, Riga " + number.ToString() + ": " + exc.Message); return "-1"; }
        }

        /// <summary>
        /// Builds a positional CT_Deduzioni INSERT from the first seven fields, all written as
        /// quoted text. A line with fewer than 7 fields is logged and returns "-1".
        /// </summary>
        public static string LeggiTerreni_CT_Deduzioni(string[] lineArray, string fileName, long number, string DBPath)
        {
            /* Nome File  <nomecomune><anno>.ter    */
            try
            {
                if (lineArray.Length >= 7)
                {
                    string IDCOM = Utils.NoEmpty(lineArray[0]);
                    string SEZIONE = lineArray[1];
                    string IDTER = Utils.NoEmpty(lineArray[2]);
                    string TIPOTER = Utils.NoEmpty(lineArray[3]);
                    string PROGRESSIVO = lineArray[4];
                    string TIPORECORD = lineArray[5];


                    // NoEmpty writes "0" in place of a blank IDCOM, IDTER or TIPOTER; the other
                    // fields keep blanks as ''.
                    return "insert into [CT_Deduzioni]  values ('" + Quote(IDCOM) + "','" + Quote(SEZIONE) + "','" + Quote(IDTER) + "','" + Quote(TIPOTER) + "','" + Quote(PROGRESSIVO) + "','" + Quote(TIPORECORD) + "','" + Quote(lineArray[6]) + "')";
                }
                else
                {
                    DBUtils.LogError(DBPath, "File Terreni [CT_DEDUZIONI] : " + fileName.Substring(0, fileName.Length - 3) + "ter, Riga " + number.ToString() + ": Numero di campi insufficiente");
                    return "-1";
                }
            }
            catch (Exception exc) { DBUtils.LogError(DBPath, "File Terreni [CT_DEDUZIONI] : " + fileName.Substring(0, fileName.Length - 3) + "ter, Riga " + number.ToString() + ": " + exc.Message); return "-1"; }
        }


        /// <summary>
        /// Builds a CT_Riserve INSERT with an explicit list of eight columns taken from fields 0–7,
        /// all written as quoted text. A line with fewer than 8 fields is logged and returns "-1".
        /// </summary>
        public static string LeggiTerreni_CT_Riserve(string[] lineArray, string fileName, long number, string DBPath)
        {
            /* Nome File  <nomecomune><anno>.ter    */
            try
            {
                if (lineArray.Length >= 8)
                {
                    string IDCOM = Utils.NoEmpty(lineArray[0]);
                    string SEZIONE = lineArray[1];
                    string IDIMM = Utils.NoEmpty(lineArray[2]);
                    string TIPOIMM = lineArray[3];
                    string PROGRESSIVO = lineArray[4];
                    string TIPORECORD = lineArray[5];

                    return "insert into [CT_Riserve] (idcom, sezione, idimm, tipoimm, progressivo, tiporecord, codice_riserva,partitaiscrizione) values ('" + Quote(IDCOM) + "','" + Quote(SEZIONE) + "','" + Quote(IDIMM) + "','" + Quote(TIPOIMM) + "','" + Quote(PROGRESSIVO) + "','" + Quote(TIPORECORD) + "','" + Quote(lineArray[6]) + "','" + Quote(lineArray[7]) + "')";
                }
                else
                {

                    DBUtils.LogError(DBPath, "File Terreni [CT_RISERVE] : " + fileName.Substring(0, fileName.Length - 3) + "ter, Riga " + number.ToString() + ": Tipo record corretto (Riserve) ma numero di campi insufficiente");
                    return "-1";
                }
            }
            catch (Exception exc) { DBUtils.LogError(DBPath, "File Terreni [CT_RISERVE] : " + fileName.Substring(0, fileName.Length - 3) + "ter, Riga " + number.ToString() + ": " + exc.Message); return "-1"; }
        }

        /// <summary>
        /// Builds a positional CT_Porzioni INSERT and needs at least 12 fields. Field 3 is not
        /// read, and the property-type position always receives the constant 'T'.
        /// </summary>
        public static string LeggiTerreni_CT_Porzioni(string[] lineArray, string fileName, long number, string DBPath)
        {
            /* Nome File  <nomecomune><anno>.ter    */
            try
            {
                if (lineArray.Length >= 12)
                {
                    string IDCOM = Utils.NoEmpty(lineArray[0]);
                    string SEZIONE = lineArray[1];
                    string idimm = Utils.NoEmpty(lineArray[2]);
                    string PROGRESSIVO = lineArray[4];
                    string TIPORECORD = lineArray[5];


                    // Field 8 is the only numeric value, and it is unquoted: blank becomes null
                    // and "2,5" becomes 2.5. Fields 10 and 11 are joined into one value, so "AB"
                    // and "C" are stored as 'ABC'.
                    return "insert into [CT_Porzioni] values ('" + Quote(IDCOM) + "','" + Quote(SEZIONE) + "','T','" + Quote(PROGRESSIVO) + "','" + Quote(TIPORECORD) + "','" + Quote(idimm) + "','" + Quote(lineArray[6]) + "','" + Quote(lineArray[7]) + "'," + Number(Utils.GetNullInt(lineArray[8]).Replace(",", ".")) + ",'" + Quote(lineArray[9]) + "','" + Quote(lineArray[10] + lineArray[11]) + "')";
                }
                else
                {
                    DBUtils.LogError(DBPath, "File Terreni [CT_PORZIONI] : " + fileName.Substring(0, fileName.Length - 3) + "ter, Riga " + number.ToString() + ": Tipo record corretto (Porzioni) ma numero di campi insufficiente");
                    return "-1";
                }
            }
            catch (Exception exc) { DBUtils.LogError(DBPath, "File Terreni [CT_PORZIONI] : " + fileName.Substring(0, fileName.Length - 3) + "ter, Riga " + number.ToString() + ": " + exc.Message); return "-1"; }
        }

    }
}
