/*
 * Maintains a Jet (Access) database through OleDb. It writes three import settings into an options
 * table, compacts the file through the JRO COM engine, and appends error lines to a log file
 * beside the database. It also cleans up data after an import and builds per-comune result tables.
 * The methods that query share one static connection, which each opens and closes itself.
 * Aggiornamento turns the identifier temp table into CT_Immobili_Identificativi, and
 * CreazioneTabelle joins that table, so Aggiornamento must run first. Every failure is logged;
 * only CompattaDB keeps it from reaching the caller.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Text;
using System.IO;

namespace ImportCatasto2
{
    public class DBUtils
    {
        /// <summary>
        /// InsertOptions, Aggiornamento and CreazioneTabelle each put a new connection here, open
        /// it, and close it in their finally block, so no connection stays open between calls.
        /// </summary>
        private static OleDbConnection conn;

        /// <summary>
        /// Writes the three arguments into existing [$$Options] rows, chosen by OptName. These are
        /// UPDATEs, so a missing option row is not created and stays absent. Null arguments are
        /// stored as empty strings.
        /// </summary>
        public static void InsertOptions(string DBPath, string AppName, string ClassCode, string TableName )
        {

            conn = new OleDbConnection("provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + DBPath);

            conn.Open();

            OleDbCommand command = new OleDbCommand();
            command.Connection = conn;
            try
            {

                //APPLICATION NAME

                command.CommandText = "UPDATE [$$Options] SET OptValue=? where OptName='ImportCatasto2.NomeApplicazione'";
                // OleDb binds parameters by position, not by name, so the "?" name plays no part
                // in matching; the value fills the single placeholder.
                command.Parameters.AddWithValue("?", AppName ?? "");
                command.ExecuteNonQuery();

                //CLASS CODE

                command.Parameters.Clear();
                // The parameters were cleared first because the command is reused; a leftover
                // value would give one placeholder two parameters.
                command.CommandText = "UPDATE [$$Options] SET OptValue=? where OptName='ImportCatasto2.CodiceClasse'";
                command.Parameters.AddWithValue("?", ClassCode ?? "");
                command.ExecuteNonQuery();

                //DESTINATION TABLE

                command.Parameters.Clear();
                command.CommandText = "UPDATE [$$Options] SET OptValue=? where OptName='ImportCatasto2.NomeTabella'";
                command.Parameters.AddWithValue("?", TableName ?? "");
                command.ExecuteNonQuery();


            }
            catch (Exception ex)
            {


                // The message goes to the log and the exception is rethrown, so the caller still
                // sees it; the finally block closes the connection either way.
                LogError(DBPath, "Errore del Software [Aggiornamento] : " + ex.Message);

                throw;
            }
            finally
            {
                conn.Close();

            }
         }
        /// <summary>
        /// Compacts by having the JRO JetEngine copy the source, named by connectionString, into a
        /// new file, then swapping that file in over DBPath. Failures are only logged and never
        /// rethrown, so the caller is not told when compaction fails.
        /// </summary>
        public static void CompattaDB(string connectionString, string DBPath)
        {
            try
            {
                // The temporary name is a 32-hex-digit GUID plus .mdb, placed in the database's
                // own folder so it sits on the same volume as DBPath, which File.Replace requires.
                string tempdb = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(DBPath)), Guid.NewGuid().ToString("N") + ".mdb");
                object[] cArgs = { connectionString, "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + tempdb + ";Jet OLEDB:Engine Type=5" };

                // If the ProgID is not registered, GetTypeFromProgID returns null and
                // CreateInstance throws, which lands in the catch below.
                Type oJetEng = Type.GetTypeFromProgID("JRO.JetEngine");
                Object oInstance = Activator.CreateInstance(oJetEng);
                oInstance.GetType().InvokeMember("CompactDatabase", BindingFlags.InvokeMethod, null, oInstance, cArgs);

                // No backup path is passed, so the file from before compaction is not kept once
                // the compacted copy replaces it.
                System.IO.File.Replace(tempdb, DBPath, null);

                System.Runtime.InteropServices.Marshal.ReleaseComObject(oInstance);
                oInstance = null;
            }
            catch (Exception ex)
            {
                DBUtils.LogError(DBPath, "Problema di Compattazione DB : " + ex.Message);

            }
        }
            /// <summary>
            /// Appends one line to a log whose path is DBPath with its last three characters
            /// replaced by "log": "C:\data\cat.mdb" becomes "C:\data\cat.log". FileMode.Append
            /// creates the file when it is missing. The path assumes a three-letter extension.
            /// </summary>
            public static void LogError(string DBPath, string errorCode)
        {
            FileStream stream = new FileStream((DBPath.Substring(0, DBPath.Length - 3) + "log"), FileMode.Append);

            StreamWriter writer = new StreamWriter(stream);
            writer.WriteLine(errorCode);
            writer.Flush();
            writer.Close();
            stream.Close();
        }

        /// <summary>
        /// Runs a fixed sequence of statements on one command. Later steps rely on earlier ones,
        /// and the first failure stops the rest.
        /// </summary>
        public static void Aggiornamento(string DBPath)
        {


            conn = new OleDbConnection("provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + DBPath);

            conn.Open();
            OleDbCommand command = new OleDbCommand();

            command.Connection = conn;
            command.CommandType = CommandType.Text;
            
            //PRIMA ELIMINAZIONE DEI DOPPIONI DA CT_Immobili_Identificativi_TMP

            try
            {
                // Grouping by all fifteen columns without aggregates keeps one row per distinct
                // combination, so exact duplicate rows in the temp table become one. SELECT ...
                // INTO creates CT_Immobili_Identificativi from the result, and only then is the
                // temp table dropped.
                command.CommandText = "SELECT CT_Immobili_Identificativi_tmp.idcom, CT_Immobili_Identificativi_tmp.FoglioOK, CT_Immobili_Identificativi_tmp.MappaleOK, CT_Immobili_Identificativi_tmp.sezione, CT_Immobili_Identificativi_tmp.idimm, CT_Immobili_Identificativi_tmp.tipoimm, CT_Immobili_Identificativi_tmp.progressivo, CT_Immobili_Identificativi_tmp.tiporecord, CT_Immobili_Identificativi_tmp.sezione_urbana, CT_Immobili_Identificativi_tmp.foglio, CT_Immobili_Identificativi_tmp.numero, CT_Immobili_Identificativi_tmp.denominatore, CT_Immobili_Identificativi_tmp.subalterno, CT_Immobili_Identificativi_tmp.edificialita, CT_Immobili_Identificativi_tmp.graffato INTO CT_Immobili_Identificativi FROM CT_Immobili_Identificativi_tmp GROUP BY CT_Immobili_Identificativi_tmp.idcom, CT_Immobili_Identificativi_tmp.FoglioOK, CT_Immobili_Identificativi_tmp.MappaleOK, CT_Immobili_Identificativi_tmp.sezione, CT_Immobili_Identificativi_tmp.idimm, CT_Immobili_Identificativi_tmp.tipoimm, CT_Immobili_Identificativi_tmp.progressivo, CT_Immobili_Identificativi_tmp.tiporecord, CT_Immobili_Identificativi_tmp.sezione_urbana, CT_Immobili_Identificativi_tmp.foglio, CT_Immobili_Identificativi_tmp.numero, CT_Immobili_Identificativi_tmp.denominatore, CT_Immobili_Identificativi_tmp.subalterno, CT_Immobili_Identificativi_tmp.edificialita, CT_Immobili_Identificativi_tmp.graffato";
                command.ExecuteNonQuery();

                command.CommandText = "DROP TABLE [CT_Immobili_Identificativi_TMP]";
                command.ExecuteNonQuery();

                // Pads three-character sheet values with one leading zero, so "123" becomes
                // "0123"; values of other lengths are left unchanged.
                command.CommandText = "UPDATE CT_Terreni SET CT_Terreni.foglio =  IIf (Len([foglio])=3, '0' & [foglio],[foglio])";
                command.ExecuteNonQuery();

                // Sup is rebuilt as ha*10000 + a*100 + ca, so ha 1, a 23, ca 45 gives 12345; rows
                // with a null ha keep their Sup. MappaleOK goes through Val and Str, and Trim
                // removes the sign space Str adds, so "0045" becomes "45".
                command.CommandText = "UPDATE CT_terreni SET CT_terreni.Sup = IIf([ha] Is Null, [Sup], ([ha]*10000)+([a]*100)+([ca])),CT_terreni.MappaleOK = Trim(Str(Val([mappale])))";
                command.ExecuteNonQuery();

                command.CommandText = "UPDATE CT_Proprieta SET DATAVALIDITA=#01/01/1000# WHERE datavalidita IS NULL";
                command.ExecuteNonQuery();

                // Val turns the text sheet number into a number, dropping leading zeros, so "0012"
                // becomes 12.
                command.CommandText = "UPDATE CT_Immobili_Identificativi SET Foglio=val(Foglio)";

                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {

                // CommandText still holds the statement that failed, so that statement is logged
                // with the message.
                LogError(DBPath, "Errore del Software [Aggiornamento] : " + ex.Message + "[" + command.CommandText + "]");
                
                throw;
            }
            finally
            {
                conn.Close();

            }
        }

        /// <summary>
        /// Builds the per-comune tables named after the comune looked up by IDComune.
        /// </summary>
        public static void CreazioneTabelle(string DBPath, string IDComune)
        {

            string nomecomune = "";

            conn = new OleDbConnection("provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + DBPath);

            conn.Open();
            OleDbCommand command = new OleDbCommand();

            command.Connection = conn;
            

            try
            {

                //RECUPERO IL NOME DEL COMUNE (PER LE QUERY)

                command.CommandText = "SELECT COMUNE FROM [$Codice_Comune] WHERE CODICE=?";
                // When no row matches, nomecomune stays empty and the tables below are named
                // CS_Urbano_Dati_ and CS_Urbano_Dati__T.
                command.Parameters.AddWithValue("?", IDComune ?? "");

                OleDbDataReader reader = command.ExecuteReader();

                if (reader.HasRows)
                {
                    reader.Read();
                    nomecomune = reader.GetString(0);
                }
                // The reader is closed before the command is reused, because an OleDb connection
                // will not run another command while a reader is open on it.
                reader.Close();
                command.Parameters.Clear();
                
                //RIORDINO

                command.CommandType = CommandType.StoredProcedure ;
                // With CommandType.StoredProcedure, the text names a query saved in the database;
                // the type is set back to Text right after.
                command.CommandText = "CT_URBANO_ALL_CreazioneTabellaInUnaSolaQuery";

                command.ExecuteNonQuery();

                command.CommandType = CommandType.Text ;
                // Copies each identifier row's sezione_urbana into CT_Urbano.sezione, matching
                // rows on idimm.
                command.CommandText = "UPDATE CT_Immobili_Identificativi INNER JOIN CT_Urbano ON CT_Immobili_Identificativi.idimm = CT_Urbano.idimm SET CT_Urbano.sezione = [sezione_urbana]";
                command.ExecuteNonQuery();

                //SOSTITUZIONE DEI VALORI DELLE PT

                command.CommandText = "UPDATE CT_Urbano SET PT='C - soppresso ' WHERE PT LIKE '*soppresso*'";
                command.ExecuteNonQuery();


                command.CommandText = "UPDATE CT_Urbano SET PT='A - bene comune non censibile' WHERE PT like '*bene comune non censibile*'";
                command.ExecuteNonQuery();

                command.CommandText = "UPDATE CT_Urbano SET PT='0 - bene comune censibile' WHERE PT ='0000000'";
                command.ExecuteNonQuery();



                //******************************************
                //CREAZIONE DELLA TABELLA CS_URBANO_DATI_Xxx
                //******************************************

                command.CommandText = "SELECT CT_Urbano.Progressivo, CT_Urbano.idimm, CT_Urbano.PT, CT_Urbano.FoglioOK, CT_Urbano.MappaleOK, CT_Urbano.subalterno, CT_Urbano.idcom, CT_Urbano.categoria, CT_Urbano.classe, CT_Urbano.consistenzaUdM, [MappaleOK] & ',' & Format([FoglioOK],'0000') & ',' & [idcom] AS KeyValues INTO [CS_Urbano_Dati_" + nomecomune + "] FROM CT_Urbano WHERE (((CT_Urbano.PT)<>'C - soppresso ') AND ((CT_Urbano.categoria) IS NOT NULL AND (CT_Urbano.categoria)<>''))";
                // KeyValues joins MappaleOK, FoglioOK padded to four digits, and idcom: 45, 7 and
                // A123 give "45,0007,A123". Units marked suppressed or with no category are left
                // out.
                command.ExecuteNonQuery();

                // INSERT INTO appends, so MaxProgTerr must already exist. The grouping gives the
                // highest progressivo for each idcom, MappaleOK, FoglioOK, subalterno and idter.
                command.CommandText = "INSERT INTO MaxProgTerr SELECT CT_Terreni.idcom, CT_Terreni.MappaleOK, CT_Terreni.FoglioOK, Max(CT_Terreni.progressivo) AS MaxDiprogressivo, CT_Terreni.subalterno,CT_Terreni.idter  FROM CT_Terreni GROUP BY CT_Terreni.idcom, CT_Terreni.MappaleOK, CT_Terreni.FoglioOK, CT_Terreni.subalterno,CT_Terreni.idter";
                command.ExecuteNonQuery();

                // Joining back on that highest progressivo and on idter keeps only the latest
                // CT_Terreni row per group, limited to five coltura codes. Here FoglioOK goes into
                // KeyValues without padding.
                command.CommandText = "SELECT CT_Terreni.idcom, CT_Terreni.FoglioOK, CT_Terreni.MappaleOK, CT_Terreni.progressivo, CT_Terreni.coltura AS categoria, [CT_Terreni].[MappaleOK] & ',' & [CT_Terreni].[FoglioOK] & ',' & [CT_Terreni].[idcom] AS KeyValues INTO [CS_Urbano_Dati_" + nomecomune + "_T] FROM MaxProgTerr INNER JOIN CT_Terreni ON (MaxProgTerr.MaxDiprogressivo = CT_Terreni.progressivo) AND (MaxProgTerr.idter = CT_Terreni.idter) WHERE (((CT_Terreni.coltura)='282' OR (CT_Terreni.coltura)='279' OR (CT_Terreni.coltura)='278' OR (CT_Terreni.coltura)='283' OR (CT_Terreni.coltura)='281'))";
                command.ExecuteNonQuery();



                // The sheet columns become numbers only after the key strings above have been
                // built from them.
                command.CommandText = "UPDATE CT_Immobili_Identificativi SET foglio=val(foglio)";
                command.ExecuteNonQuery();


                command.CommandText = "UPDATE CT_Urbano SET foglioOK=val(foglioOK)";

                command.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                LogError(DBPath, "Errore del Software [CreazioneTabelle] : " + ex.Message);
                throw;
            }
            finally
            {
                conn.Close();

            }

            

        }
    
    }
}
