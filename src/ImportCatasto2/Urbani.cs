/*
 * Turns one already-split line of the urban cadastre text file into SQL INSERT text, with one
 * method for each record kind. The statements are returned, not run. Text values are quoted
 * through SqlText, and numeric values are written unquoted through SqlNumber or Utils.GetNullInt.
 * A short line or any exception is logged through DBUtils.LogError, and the method returns "-1" in
 * element 0 instead of a statement. Identifier records go to a temp table, which
 * DBUtils.Aggiornamento later deduplicates into CT_Immobili_Identificativi.
 */
using System;
using System.Globalization;
using System.Text;

namespace ImportCatasto2
{
    //**************************************
    //  GESTIONE DATI CATASTO URBANA
    //**************************************
    [System.Runtime.InteropServices.ComVisible(false)]
    class Urbani
    {
        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal: null becomes empty and each quote
        /// is doubled, so "D'Angelo" becomes "D''Angelo".
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Returns text for an unquoted numeric literal. The word "null", in any letter case,
        /// passes through as the SQL keyword. Anything else is parsed and written back with the
        /// invariant culture, so "1e3" gives "1000". Non-numeric text throws, and each caller
        /// catches that and returns "-1".
        /// </summary>
        private static string SqlNumber(string value)
        {
            if (string.Equals(value, "null", StringComparison.OrdinalIgnoreCase))
            {
                return value;
            }
            return decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        //******************************************
        // IMPORT TABELA CT_IMMOBILI
        //******************************************


        public static string[] LeggiUrbani_CT_Immobili(string[] lineArray, string fileName, long number, string DBPath)
        {


            // Only element 0 is filled, with the INSERT or with "-1" after the reason has been
            // logged; the other four elements stay null.
            string[] returnvalues = new string[5];

            try
            {
                returnvalues[0] = "";
                // Fields 0 to 38 are read, so 39 fields is the minimum.
                if (lineArray.Length >= 39)
                {
                    string idcom;
                    string tipoimm;
                    string idimm;
                    string sezione;
                    string codiceserie;

                    idcom = Utils.NoEmpty(lineArray[0]);
                    tipoimm = lineArray[1];
                    idimm = Utils.NoEmpty(lineArray[2]);
                    sezione = Utils.NoEmpty(lineArray[3]);
                    codiceserie = lineArray[4];

                    string nrattidaanom = lineArray[5]; //AnomaPertinenze

                    System.Text.StringBuilder CommandToExecute = new System.Text.StringBuilder();

                    // The INSERT has no column list, so the values, including the derived sezione
                    // urbana, must follow CT_Immobili's column order exactly.
                    CommandToExecute.Append("INSERT INTO [CT_Immobili]  VALUES ('");
                    CommandToExecute.Append(SqlText(idcom) + "','");
                    CommandToExecute.Append(SqlText(tipoimm) + "','");
                    CommandToExecute.Append(SqlText(idimm) + "','");
                    CommandToExecute.Append(SqlText(sezione) + "','");
                    CommandToExecute.Append(SqlText(codiceserie) + "','");
                    CommandToExecute.Append(SqlText(nrattidaanom) + "','");
                    CommandToExecute.Append(SqlText(lineArray[6]) + "','"); //CodImmobileAnom
                    CommandToExecute.Append(SqlText(lineArray[7]) + "','");  //CodiceCategoria
                    // Decimal commas become dots before quoting, so "1,5" is stored as "1.5".
                    CommandToExecute.Append(SqlText(lineArray[8].Replace(",", ".")) + "','");  //ClasseImmobile
                    // Derived from field 7 through Utils.FirstChar rather than read from the line.
                    CommandToExecute.Append(SqlText(Utils.FirstChar(lineArray[7])) + "',");  //sezione urbana

                    
                    // An empty field 9 becomes the null keyword. Otherwise it goes through
                    // SqlNumber unquoted after its commas become dots, so "3,5" gives 3.5.
                    if (lineArray[9].Replace(",", ".")== "")
                    {
                        CommandToExecute.Append("null,'");
                    }
                    else
                    {
                         CommandToExecute.Append(SqlNumber(lineArray[9].Replace(",", ".")) + ",'");   //consistenza          
                    }

                    



                    CommandToExecute.Append(SqlText(lineArray[10]) + "',"); //CodRedditoDomenicale

                    // Fields 11 and 12 are written unquoted; a value SqlNumber cannot parse throws
                    // and rejects the whole line.
                    CommandToExecute.Append(SqlNumber(Utils.GetNullInt(lineArray[11]).Replace(",", ".")) + ","); //RED_DomEuro100
                    CommandToExecute.Append(SqlNumber(Utils.GetNullInt(lineArray[12]).Replace(",", ".")) + ",'"); //Red_AgrEuro100



                    CommandToExecute.Append(SqlText(lineArray[13]) + "','"); //CodSuperficie
                    CommandToExecute.Append(SqlText(lineArray[14]) + "','"); //SuperficieMq
                    CommandToExecute.Append(SqlText(lineArray[15]) + "','"); //NumeroVani
                    CommandToExecute.Append(SqlText(lineArray[16]) + "','"); //DestinazioneUso
                    CommandToExecute.Append(SqlText(lineArray[17]) + "','"); //PTCensibile
                    CommandToExecute.Append(SqlText(lineArray[18]) + "','"); //IU_note
                    CommandToExecute.Append(SqlText(lineArray[19]) + "','"); //IU_soppresso
                    CommandToExecute.Append(SqlText(lineArray[20]) + "','"); //IIU_RenditaProposta
                    CommandToExecute.Append(SqlText(lineArray[21]) + "','"); //IU_Annotazioni
                    // Date fields pass through Utils.FormatDate before quoting.
                    CommandToExecute.Append(SqlText(Utils.FormatDate(lineArray[22])) + "','");  //Dxs_datainizio
                    CommandToExecute.Append(SqlText(Utils.FormatDate(lineArray[23])) + "','");  //Dxs_dataFine
                    CommandToExecute.Append(SqlText(lineArray[24]) + "','");  //codnatura
                    CommandToExecute.Append(SqlText(lineArray[25]) + "','");  //codtipoatto
                    CommandToExecute.Append(SqlText(lineArray[26]) + "','");  //numerorogito
                    CommandToExecute.Append(SqlText(lineArray[27]) + "','");  //annorogito
                    CommandToExecute.Append(SqlText(Utils.FormatDate(lineArray[28])) + "','");  //dataVerifatesto
                    CommandToExecute.Append(SqlText(Utils.FormatDate(lineArray[29])) + "','");  //dataregistrazione
                    CommandToExecute.Append(SqlText(lineArray[30]) + "','");  //datiprotocollo
                    CommandToExecute.Append(SqlText(lineArray[31]) + "','");  //numerodoc
                    CommandToExecute.Append(SqlText(lineArray[32]) + "','");  //numproguff
                    CommandToExecute.Append(SqlText(lineArray[33]) + "','");  //annoruolo
                    CommandToExecute.Append(SqlText(lineArray[34]) + "','");  //numerincolonneruolo
                    CommandToExecute.Append(lineArray[35].Replace("'", "''") + "','");  //campiqualitativi
                    CommandToExecute.Append(SqlText(lineArray[36]) + "','");  //riservaartic62
                    CommandToExecute.Append(SqlText(lineArray[37]) + "','");  //numerootherdoc
                    CommandToExecute.Append(SqlText(lineArray[38]));  //codiceannotazione
                    CommandToExecute.Append("')");

                    returnvalues[0] = CommandToExecute.ToString();
                }
                else
                {
                    // The message names the source with the last three characters of fileName
                    // replaced by "fab", so "dati.txt" appears as "dati.fab".
                    DBUtils.LogError(DBPath, "File Urbani [CT_IMMOBILI]" + fileName.Substring(0, fileName.Length - 3) + "fab, Riga " + number + ": Tipo record corretto (unità immobiliare) ma numero di campi insufficiente");
                    returnvalues[0] = "-1";
                }

            }
            catch (Exception ex)
            {
                // The exception is not rethrown; the line number and message are logged and the
                // line becomes "-1".
                DBUtils.LogError(DBPath, "File Urbani [CT_IMMOBILI]" + fileName.Substring(0, fileName.Length - 3) + "fab, Riga " + number + ": " + ex.Message);
                returnvalues[0] = "-1";
            }
            return returnvalues;

        }


        //******************************************
        // IMPORT TABELA CT_IMMOBILI_IDENTIFICATIVI
        //******************************************

        public static string[] LeggiUrbani_CT_Immobili_Identificativi(string[] lineArray, string fileName, long number, string DBPath, decimal UpDownValue)
        {
            // Every path below assigns this before returning, giving one statement per block or a
            // single "-1".
            string[] returnvalues = null;
            // Holds the raw subalterno of the current block from before its Int16 conversion, so
            // the catch can log the value that was being handled.
            string subalterno = "";

            try
            {
                // At least 13 fields are required. The first block of six fields sits at indexes 6
                // to 11.
                if (lineArray.Length - 1 >= 12)
                {
                    string foglio = Utils.TrimInitialZeros(lineArray[7].Trim());
                    string mappale = Utils.TrimInitialZeros(lineArray[8].Trim());

                    // The first block's sheet and parcel, after Utils.TrimInitialZeros, are
                    // rejected if they contain *, \ or a comma; the line then yields "-1" and no
                    // INSERT.
                    if ((foglio.Contains("*")) || foglio.Contains("\\")|| (foglio.Contains(",")) || (mappale.Contains("*")) || mappale.Contains("\\") || (mappale.Contains(",")))
                    {
                        returnvalues = new string[1];
                        DBUtils.LogError(DBPath, "File Urbani" + fileName.Substring(0, fileName.Length - 3) + "fab, Riga " + number + ": Carratteri non Validi presenti nei Campi FoglioOK o MappaleOK");
                        returnvalues[0] = "-1";

                    }
                    else
                    {
                        string idcom = Utils.NoEmpty(lineArray[0]);
                        string sezione = lineArray[1].Trim();

                        string idimm = Utils.NoEmpty(lineArray[2]).Trim();
                        string tipoimm = lineArray[3];
                        string codiceserie = lineArray[4];
                        string codiceprogressivo = lineArray[5];


                        // More than 13 fields means more blocks of six follow the first: sezione
                        // urbana, foglio, numero, denominatore, subalterno and edificialita.
                        if (lineArray.Length - 1 > 12)
                        {

                            //NUMERO DI SUBALTERNI
                            int NumeroDiSubalterni = (lineArray.Length - 12) / 6;


                            // Integer division counts the extra blocks: 18 fields give (18-12)/6 =
                            // 1, so the loop runs for Numero 0 and 1, reading indexes 6..11 and
                            // 12..17. 14 fields give 0, so there is one INSERT.
                            returnvalues = new string[NumeroDiSubalterni + 1];

                            for (int Numero = 0; Numero <= NumeroDiSubalterni; Numero++)
                            {
                                // Block Numero starts at index 6 + 6*Numero; subalterno is its
                                // fifth field.
                                string SUBALTERNO = lineArray[10 + (6 * Numero)];
                                string FOGLIO = Utils.formatWithNDigits(lineArray[7 + (6 * Numero)].Trim(), System.Convert.ToInt16(UpDownValue));
                                string MAPPALE = Utils.TrimInitialZeros(lineArray[8 + (6 * Numero)].Trim());
                                string IDENTIFICATIVO = "";

                                // graffato is "1" when the line has more than one block and "0"
                                // when it has only one.
                                if (NumeroDiSubalterni == 0)
                                {
                                    IDENTIFICATIVO = "0";
                                }
                                else
                                {
                                    IDENTIFICATIVO = "1";
                                }


                                subalterno = SUBALTERNO;

                                if (SUBALTERNO != "")
                                {
                                    // The Int16 conversion drops leading zeros, so "007" becomes
                                    // "7". Text that is not a whole number in the Int16 range
                                    // throws and rejects the whole line.
                                    SUBALTERNO = System.Convert.ToInt16(SUBALTERNO).ToString();
                                }

                                // The foglio column gets the raw field through Utils.GetNullInt,
                                // while FoglioOK gets the formatted value. subalterno is written
                                // unquoted, with its commas turned into dots.
                                returnvalues[Numero] = "INSERT INTO [CT_Immobili_Identificativi_tmp] (idcom, FoglioOK, MappaleOK, sezione, idimm, tipoimm, progressivo, tiporecord, sezione_urbana, foglio, numero, denominatore, subalterno, edificialita,graffato) values ('" +
                                    SqlText(idcom) + "','" +
                                    SqlText(Utils.formatWithNDigits(FOGLIO, System.Convert.ToInt32(UpDownValue))) + "','" +
                                    SqlText(MAPPALE) + "','" +
                                    SqlText(sezione) + "','" +
                                    SqlText(idimm) + "','" +
                                    SqlText(tipoimm) + "','" +
                                    SqlText(codiceserie) + "','" +
                                    SqlText(codiceprogressivo) + "','" +
                                    SqlText(lineArray[6 + (6 * Numero)]) + "','" +  //sez urbana
                                    SqlText(Utils.GetNullInt(lineArray[7 + (6 * Numero)])) + "','" + //foglio
                                    SqlText(lineArray[8 + (6 * Numero)]) + "','" + //numero
                                    SqlText(lineArray[9 + (6 * Numero)]) + "'," + //denominatore
                                    Utils.GetNullInt(SUBALTERNO).Replace(",", ".") + ",'" +
                                    SqlText(lineArray[11 + (6 * Numero)]) + "','" +
                                    IDENTIFICATIVO + "')";

                            }


                        }
                        else
                        {
                            // Exactly 13 fields means a single block at indexes 6 to 11, so
                            // graffato is written as '0'.
                            string SUBALTERNO = lineArray[10];
                            string FOGLIO = Utils.formatWithNDigits(lineArray[7].Trim(), System.Convert.ToInt16(UpDownValue));
                            string MAPPALE = Utils.TrimInitialZeros(lineArray[8].Trim());

                            subalterno = SUBALTERNO;

                            if (SUBALTERNO != "")
                            {
                                SUBALTERNO = System.Convert.ToInt16(SUBALTERNO).ToString();
                            }



                            returnvalues = new string[1];
                            // Jet table names ignore case, so this targets the same _tmp table as
                            // the loop above.
                            returnvalues[0] = "INSERT INTO [CT_IMMOBILI_IDENTIFICATIVI_TMP] (idcom, FoglioOK, MappaleOK, sezione, idimm, tipoimm, progressivo, tiporecord, sezione_urbana, foglio, numero, denominatore, subalterno, edificialita,graffato) values ('" +
                                SqlText(idcom) + "','" +
                                SqlText(Utils.formatWithNDigits(FOGLIO, System.Convert.ToInt32(UpDownValue))) + "','" +
                                SqlText(MAPPALE) + "','" +
                                SqlText(sezione) + "','" +
                                SqlText(idimm) + "','" +
                                SqlText(tipoimm) + "','" +
                                SqlText(codiceserie) + "','" +
                                SqlText(codiceprogressivo) + "','" +
                                SqlText(lineArray[6]) + "','" +  //sez urbana
                                SqlText(Utils.GetNullInt(lineArray[7])) + "','" + //foglio
                                SqlText(lineArray[8]) + "','" + //numero
                                SqlText(lineArray[9]) + "'," + //denominatore
                                Utils.GetNullInt(SUBALTERNO).Replace(",", ".") + ",'" +
                                SqlText(lineArray[11]) + "','0')";
                        }
                    }
                }
                else
                {
                    DBUtils.LogError(DBPath, "File Urbani [CT_IMMOBILI_IDENTIFICATIVI_TMP]" + fileName.Substring(0, fileName.Length - 3) + "fab, Riga " + number + ": Tipo record corretto (identificativi) ma numero di campi insufficiente");
                    returnvalues = new string[1];
                    returnvalues[0] = "-1";
                }

            }
            catch (Exception ex)
            {
                // Logs the raw subalterno kept above, which is empty if the failure came before
                // any subalterno was read.
                DBUtils.LogError(DBPath, "File Urbani [CT_IMMOBILI_IDENTIFICATIVI_TMP]" + fileName.Substring(0, fileName.Length - 3) + "fab, Riga " + number + ": " + ex.Message + " subalterno : " + subalterno );
                returnvalues = new string[1];
                returnvalues[0] = "-1";
            }
            return returnvalues;

        }

        

        //******************************************
        // IMPORT TABELA CT_IMMOBILI_INDIRIZZI
        //******************************************

        public static string[] LeggiUrbani_CT_Immobili_Indirizzi(string[] lineArray, string fileName, long number, string DBPath)
        {
            string[] returnvalues;
            try
            {
                // Fields 0 to 10 are read. Fields 6 and 7 are quoted by doubling their quotes
                // directly, and the three civic number fields pass through Utils.TrimInitialZeros.
                if (lineArray.Length >= 11)
                {
                    returnvalues = new string[1];
                    returnvalues[0] = "INSERT INTO [CT_Immobili_Indirizzi] (idcom, sezione, idimm, tipoimm, progressivo, tiporecord, toponimo, indirizzo, civico1, civico2, civico3) values ('" +
                        SqlText(Utils.NoEmpty(lineArray[0])) + "','" +
                        SqlText(lineArray[1]) + "','" +
                        SqlText(Utils.NoEmpty(lineArray[2])) + "','" +
                        SqlText(lineArray[3]) + "','" +
                        SqlText(lineArray[4]) + "','" +
                        SqlText(lineArray[5]) + "','" +
                        lineArray[6].Replace("'", "''") + "','" +
                        lineArray[7].Replace("'", "''") + "','" +
                        SqlText(Utils.TrimInitialZeros(lineArray[8])) + "','" +
                        SqlText(Utils.TrimInitialZeros(lineArray[9])) + "','" +
                        SqlText(Utils.TrimInitialZeros(lineArray[10])) + "')";

                }
                else
                {
                    returnvalues = new string[1];
                    DBUtils.LogError(DBPath, "File Urbani [CT_IMMOBILI_INDIRIZZI]" + fileName.Substring(0, fileName.Length - 3) + "fab, Riga " + number + ": Tipo record corretto (indirizzi) ma numero di campi insufficiente");
                    returnvalues[0] = "-1";
                }

            }
            catch (Exception ex)
            {
                returnvalues = new string[1];
                DBUtils.LogError(DBPath, "File Urbani [CT_IMMOBILI_INDIRIZZI]" + fileName.Substring(0, fileName.Length - 3) + "fab, Riga " + number + ": " + ex.Message);
                returnvalues[0] = "-1";
            }
            return returnvalues;

        }

        //******************************************
        // IMPORT TABELA CT_Utilita_Comuni
        //******************************************

        public static string[] LeggiUrbani_CT_Utilita_Comuni(string[] lineArray, string fileName, long number, string DBPath, decimal UpDownValue)
        {
            string[] returnvalues;
            try
            {
                // Fields 0 to 10 are read, so 11 fields is the minimum.
                if (lineArray.Length >= 11)
                {
                    string idcom = Utils.NoEmpty(lineArray[0]);
                    string sezione = lineArray[1];
                    string idimm = Utils.NoEmpty(lineArray[2]);
                    string tipoimm = lineArray[3];
                    string codiceserie = lineArray[4];
                    string codiceprogressivo = lineArray[5];
                    string subalterno = lineArray[10];
                    if (subalterno != "")
                    {
                        // The same Int16 conversion as for identifiers: leading zeros go, and
                        // non-numeric or out-of-range text throws and rejects the line.
                        subalterno = System.Convert.ToInt16(subalterno).ToString();
                    }
                    returnvalues = new string[1];
                    // foglio is formatted by Utils.formatWithNDigits using UpDownValue converted
                    // to Int16, a conversion that rounds any fraction. subalterno is written
                    // unquoted through Utils.GetNullInt.
                    returnvalues[0] = "INSERT INTO [CT_Utilita_Comuni] (idcom, sezione, idimm, tipoimm, progressivo, tiporecord, sezioneurbana, foglio, numero, denominatore, subalterno) values ('" +
                        SqlText(idcom) + "','" +
                        SqlText(sezione) + "','" +
                        SqlText(idimm) + "','" +
                        SqlText(tipoimm) + "','" +
                        SqlText(codiceserie) + "','" +
                        SqlText(codiceprogressivo) + "','" +
                        SqlText(lineArray[6]) + "','" +
                        SqlText(Utils.formatWithNDigits(lineArray[7], System.Convert.ToInt16(UpDownValue))) + "','" +
                        SqlText(lineArray[8]) + "','" +
                        SqlText(lineArray[9]) + "'," +
                        Utils.GetNullInt(subalterno)  + ")";

                

                }
                else
                {
                    returnvalues = new string[1];
                    DBUtils.LogError(DBPath, "File Urbani [CT_UTILITA_COMUNI]" + fileName.Substring(0, fileName.Length - 3) + "fab, Riga " + number + ": Tipo record corretto (Utilsità_comuni) ma numero di campi insufficiente");
                    returnvalues[0] = "-1";
                }

            }
            catch (Exception ex)
            {
                returnvalues = new string[1];
                DBUtils.LogError(DBPath, "File Urbani [CT_UTILITA_COMUNI]" + fileName.Substring(0, fileName.Length - 3) + "fab, Riga " + number + ": " + ex.Message);
                returnvalues[0] = "-1";
            }
            return returnvalues;

        }

        //******************************************
        // IMPORT TABELA CT_Riserve
        //******************************************

        public static string[] LeggiUrbani_CT_Riserve(string[] lineArray, string fileName, long number, string DBPath)
        {
            string[] returnvalues;
            try
            {
                // Fields 0 to 7 are read, and every value is written as quoted text.
                if (lineArray.Length >= 8)
                {
                    string idcom = Utils.NoEmpty(lineArray[0]);
                    string sezione = lineArray[1];
                    string idimm = Utils.NoEmpty(lineArray[2]);
                    string tipoimm = lineArray[3];
                    string codiceserie = lineArray[4];
                    string codiceprogressivo = lineArray[5];
                   
                    returnvalues = new string[1];
                    returnvalues[0] = "INSERT INTO [CT_Riserve] (idcom, sezione, idimm, tipoimm, progressivo, tiporecord, codice_riserva,partitaiscrizione) values ('" +
                        SqlText(idcom) + "','" +
                        SqlText(sezione) + "','" +
                        SqlText(idimm) + "','" +
                        SqlText(tipoimm) + "','" +
                        SqlText(codiceserie) + "','" +
                        SqlText(codiceprogressivo) + "','" +
                        SqlText(lineArray[6]) + "','" +
                        SqlText(lineArray[7]) + "')";



                }
                else
                {
                    returnvalues = new string[1];
                    DBUtils.LogError(DBPath, "File Urbani [CT_RISERVE]" + fileName.Substring(0, fileName.Length - 3) + "fab, Riga " + number + ": Tipo record corretto (Riserve) ma numero di campi insufficiente");
                    returnvalues[0] = "-1";
                }

            }
            catch (Exception ex)
            {
                returnvalues = new string[1];
                // As in the other readers, the exception is logged and not rethrown, and the line
                // becomes "-1".
                DBUtils.LogError(DBPath, "File Urbani [CT_RISERVE]" + fileName.Substring(0, fileName.Length - 3) + "fab, Riga " + number + ": " + ex.Message);
                returnvalues[0] = "-1";
            }
            return returnvalues;

        }


    }
}
