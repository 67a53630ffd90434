/*
 * Static helpers that run SQL Server commands through ADO.NET SqlClient and copy the results into
 * plain collections. The lower-level ExecuteScalar, ExecuteNonQuery and ExecuteReader overloads
 * take an explicit connection string, check it with TestConnString, and run either command text or
 * a stored procedure. The scalar and non-query versions open and close their own connection, while
 * the reader versions pass the open connection to the returned reader. Select, Select_OneRow,
 * Select_OneCol, Select_OneRowCol, Update and SelectSP use the static ConnectionString instead,
 * and the text versions among them pass their SQL through GetFullSelect first. The static fields
 * are shared by every caller in the process, so changing them changes the behaviour of all later
 * calls.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web.UI.WebControls;

namespace ZalviTo

{
    /// <summary>
    /// Zbirka nekolika update objektu pro aplikaci
    /// </summary>
    public class NLSql  
    {
        // jestli se pri dulezitych chybach vyhazuje exception
        public static bool ThrowSystemException = true;

        // addr pripojeni do databaze
        public static string ConnectionString = string.Empty;

        // pouzije se dotaz na nastaveni jayku
        public static bool UseCzech = false;
        /// <summary>
        /// Language is read only by GetFullSelect, and only while UseCzech is true; with the
        /// default "czech" the prefix becomes SET LANGUAGE 'czech'.
        /// </summary>
        public static string Language = "czech";
        /// <summary>
        /// Format string whose {0} receives the language name after GetFullSelect has doubled any
        /// single quote in it.
        /// </summary>
        public static string SetLanguage = "SET LANGUAGE '{0}'";

        public NLSql()
        {

        }

        /// <summary>
        /// Spushti select vracejici 1 hodnotu a vrati ji jako object
        /// </summary>
        /// <param name="select"></param>
        /// <returns></returns>
        public static object ExecuteScalar(string connString, string select)
        {
            // The connection string is checked before any SqlConnection is created, so a null or
            // empty string fails with a plain Exception carrying the library's own message.
            TestConnString (connString);

            SqlConnection myConnection = new SqlConnection (connString);
            SqlCommand myCommand = new SqlCommand (select, myConnection);
            myCommand.CommandType  = CommandType.Text;
            // Open is called outside the try: if it throws, there is no open connection to close.
            // Once it succeeds, the finally closes the connection whether ExecuteScalar returns or
            // throws.
            myConnection.Open ();
            try
            {
                // SqlCommand.ExecuteScalar returns the first column of the first row. It returns
                // null when there are no rows and DBNull.Value when that cell is NULL.
                return myCommand.ExecuteScalar();
            }
            finally
            {
                myConnection.Close ();
            }
        }

        /// <summary>
        /// Vraci jenom object (ne SqlDataReader) z prvniho radku a prvniho sloupce
        /// </summary>
        /// <returns></returns>
        public static object ExecuteScalar(string connString, string spName ,SqlParameter[] pars)
        {
            TestConnString (connString);

            SqlConnection myConnection = new SqlConnection (connString);
            SqlCommand myCommand = new SqlCommand (spName, myConnection);
            myCommand.CommandType  = CommandType.StoredProcedure;

            // The caller's SqlParameter objects are added to the command as they are, so output
            // parameters and return values can be read from the same array after the call. A null
            // array calls the procedure with no parameters.
            myCommand.Parameters.Clear();
            if (pars != null)
            {
                foreach(SqlParameter par in pars)
                    myCommand.Parameters.Add(par);
            }
			
            myConnection.Open ();
            try
            {
                return myCommand.ExecuteScalar();
            }
            finally
            {
                myConnection.Close ();
            }
        }

        /// <summary>
        /// Spusti storedProcedure vacitena parametru, ktere bere z pars
        /// </summary>
        /// <param name="connString"></param>
        /// <param name="spName"></param>
        /// <param name="pars"></param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string connString, string spName, System.Data.SqlClient.SqlParameter[] pars)
        {
            TestConnString (connString);

            SqlConnection myConnection = new SqlConnection (connString);
            SqlCommand myCommand = new SqlCommand (spName, myConnection);
            myCommand.CommandType  = CommandType.StoredProcedure;

            myCommand.Parameters.Clear();
            if (pars != null)
            {
                foreach(SqlParameter par in pars)
                    myCommand.Parameters.Add(par);
            }

            myConnection.Open ();
            object sloupec;
            try
            {
                // SqlCommand.ExecuteNonQuery returns the number of affected rows, or -1 when the
                // statement does not report a count.
                sloupec = myCommand.ExecuteNonQuery ();
            }
            finally
            {
                myConnection.Close ();
            }
            decimal ret=0;
            try
            {
                // The int count is boxed, turned into text and parsed back as a decimal, and the
                // cast below turns it into an int again. For example, 3 rows gives "3", then 3m,
                // then 3. If parsing fails, the result stays 0.
                ret=decimal.Parse(sloupec.ToString());
            } 
            catch{}

            return (int)ret;
        }

        /// <summary>
        /// protoze bezny .Execute nevraci pocet ovlivnenych radku
        /// </summary>
        /// <param name="connString"></param>
        /// <param name="select"></param>
        /// <returns></returns>
        public static decimal ExecuteNonQuery(string connString , string select)
        {
            TestConnString (connString);

            SqlConnection myConnection = new SqlConnection (connString);
            SqlCommand myCommand = new SqlCommand (select, myConnection);
            myCommand.CommandType  = CommandType.Text;
            myConnection.Open ();

            object pocet;
            try
            {
                pocet = myCommand.ExecuteNonQuery ();
            }
            finally
            {
                myConnection.Close ();
            }
            decimal ret = 0;

            try
            {
                // Same round trip as the procedure overload, but the decimal is returned
                // unchanged. Update hands this value on to its callers.
                ret=decimal.Parse(pocet.ToString());
            } 
            catch
            {

            }
            return ret;
        }

        /// <summary>
        /// Spusti storedProcedure vacitena parametru, ktere bere z pars
        /// </summary>
        /// <param name="connString"></param>
        /// <param name="spName"></param>
        /// <param name="pars"></param>
        /// <returns></returns>
        public static SqlDataReader ExecuteReader(string connString , string spName, System.Data.SqlClient.SqlParameter[] pars)
        {
            TestConnString (connString);

            SqlConnection myConnection = new SqlConnection (connString);
            SqlCommand myCommand = new SqlCommand (spName, myConnection);
            myCommand.CommandType  = CommandType.StoredProcedure;

            myCommand.Parameters.Clear();
            if(pars != null)
            {
                foreach(SqlParameter par in pars)
                    myCommand.Parameters.Add(par);
            }

            // Opening goes through OpenConnection so that ThrowSystemException decides how a
            // failure surfaces. When it is false, the failure is swallowed here and the
            // ExecuteReader call below throws instead, because the connection is still closed.
            OpenConnection (ref myConnection, "SP");
            SqlDataReader read;
            try
            {
                // CommandBehavior.CloseConnection makes the reader own the connection. The caller
                // must Close the returned reader, which also closes the connection; the Select
                // helpers below do this in a finally block.
                read=myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // If ExecuteReader throws, no reader exists to close the connection, so it is
                // closed here. The bare throw then rethrows the original exception.
                myConnection.Close ();
                throw;
            }
            return read;
        }

        /// <summary>
        /// Spusti textovy dotaz bez vstupnich parametru
        /// </summary>
        /// <param name="connString"></param>
        /// <param name="select"></param>
        /// <returns></returns>
        public static SqlDataReader ExecuteReader(string connString , string select)
        {
            TestConnString (connString);

            SqlConnection myConnection = new SqlConnection (connString);
            SqlCommand myCommand = new SqlCommand (select, myConnection);
            myCommand.CommandType  = CommandType.Text;

            myCommand.Parameters.Clear();

            // No parameters are set on this text command, so any values must already be part of
            // the select string.
            OpenConnection (ref myConnection, "SELECT");
            SqlDataReader read;
            try
            {
                read=myCommand.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                myConnection.Close ();
                throw;
            }
            return read;
        }

        #region private
        private static void TestConnString(string connString)
        {
            // A connection string that is null or empty stops the call before any connection is
            // created.
            if(connString == null || connString == string.Empty)
            {
                throw new System.Exception("ZalviTo.NLSql: Neni nastaven ConnectionsString (napr.: 'server=SERVER;uid=USER;password=PASS;database=DATABASE;' ), nelze se pripojit do databaze !");
            }
        }

        private static void OpenConnection(ref SqlConnection myConnection, string fce)
        {
            try
            {
                // A connection that is already open is left as it is. Both callers pass a newly
                // created connection, so here it is always closed.
                if(myConnection.State != ConnectionState.Open)
                {
                    myConnection.Open ();
                }
            }
            catch(System.Exception exc)
            {
                if (!ThrowSystemException)
                    return;
                
                // The new exception keeps the original message behind a prefix. Its InnerException
                // is the original exception's InnerException, not the original exception itself.
                throw new System.Exception( string.Format ("ZalviTo.NLSql.OpenConnection() : {0}" , exc.Message ), exc.InnerException);
            }
        }

        private static string GetFullSelect(string select)
        {
            // Only the text-based Select helpers and Update route their SQL through here; the
            // ExecuteXxx methods and SelectSP send SQL unchanged.
            if(UseCzech == false)
                return select;

            // Single quotes in Language are doubled before it is placed inside the quoted literal.
            // For example, o'x becomes SET LANGUAGE 'o''x', and a null Language becomes SET
            // LANGUAGE ''.
            string set = string.Format(SetLanguage, (Language ?? string.Empty).Replace("'", "''"));
            // The SET LANGUAGE statement and the query are joined with nothing added between them.
            return string.Format("{0}{1}", set, select);
        }
        #endregion

        #region PUBLIC FUNKCE DOBRANE

        /// <summary>
        /// vraci seznam z uzitim ConnectionString
        /// </summary>
        /// <param name="select"></param>
        /// <returns></returns>
        public static ArrayList Select(string select)
        {
            // The result holds one ArrayList per row, and each holds FieldCount values in column
            // order. NULL cells stay as DBNull.Value, and an empty result set gives an empty list,
            // not null.
            ArrayList zaznamy = new ArrayList();
            SqlDataReader myReader = ExecuteReader(ConnectionString, GetFullSelect ( select ));
            try
            {
                while (myReader.Read())
                {
                    ArrayList zaznam = new ArrayList();
                    for (int i=0 ; i <myReader.FieldCount ; i++)
                        zaznam.Add(myReader[i]);
                    zaznamy.Add(zaznam);
                }
            }
            finally
            {
                // Closing the reader in finally also closes its connection because of
                // CloseConnection, even when reading throws part way through.
                myReader.Close();
            }
            return zaznamy;
        }

        /// <summary>
        /// Vraci jen 1 radek jako ArrayList ne jako zaznamy v zaznamech
        /// </summary>
        /// <param name="select"></param>
        /// <returns></returns>
        public static ArrayList Select_OneRow(string select)
        {
            ArrayList zaznamy = new ArrayList();
            SqlDataReader myReader = ExecuteReader(ConnectionString, GetFullSelect ( select ));
            try
            {
                // Only the first row is read; any further rows are discarded when the reader
                // closes. With no rows the list is empty.
                if (myReader.Read())
                {
                    for (int i=0 ; i <myReader.FieldCount ; i++)
                        zaznamy.Add(myReader[i]);
                }
            }
            finally
            {
                myReader.Close();
            }
            return zaznamy;
        }

        /// <summary>
        /// Vraci jen 1 sloupec. Prvnich n-radku jako ArrayList
        /// </summary>
        /// <param name="select"></param>
        /// <returns></returns>
        public static ArrayList Select_OneCol(string select)
        {
            ArrayList zaznamy = new ArrayList();
            SqlDataReader myReader = ExecuteReader(ConnectionString, GetFullSelect ( select ));
            try
            {
                while (myReader.Read())
                {
                    // Each value is converted with ToString, so a NULL becomes "" and numbers and
                    // dates are formatted in the current culture.
                    zaznamy.Add(myReader[0].ToString());
                }
            }
            finally
            {
                myReader.Close();
            }
            return zaznamy;
        }

        /// <summary>
        /// Vraci neco jako reader.Get/hodnoty z prvniho radku a prvniho sloupce
        /// </summary>
        /// <param name="select"></param>
        /// <returns></returns>
        public static string Select_OneRowCol(string select)
        {
            string slouzec=string.Empty;
            SqlDataReader myReader = ExecuteReader(ConnectionString, GetFullSelect ( select ));
            try
            {
                // With no rows the method returns "", the same as it returns for a NULL first
                // cell.
                if (myReader.Read())
                {
                    slouzec = myReader[0].ToString();
                }
            }
            finally
            {
                myReader.Close();
            }
            return slouzec;
        }

        /// <summary>
        /// Vraci string z booli/int/decimal z prvniho radku a prvniho sloupce.
        /// </summary>
        /// <param name="select"></param>
        /// <returns></returns>
        public static decimal Select_Decimal(string select)
        {
            string vysl = Select_OneRowCol(select);
            decimal ret=0;
            try
            {
                // The text is parsed in the current culture. An empty string, which comes from no
                // rows or a NULL, fails to parse and gives 0, so those cases cannot be told apart
                // from a real 0.
                ret=decimal.Parse(vysl);
            } 
            catch{}

            return ret;
        }

        /// <summary>
        /// Spusti textovy prikaz a vraci pocet ovlivnenych radku
        /// </summary>
        /// <param name="select"></param>
        /// <returns></returns>
        public static decimal Update(string select)
        {
            // The count comes from ExecuteNonQuery, which gives -1 for statements that report no
            // affected rows.
            decimal pocet = ExecuteNonQuery(ConnectionString, GetFullSelect ( select ));
            return pocet;
        }

        /// <summary>
        /// Volani storedProcedure vracejici ArrayList
        /// </summary>
        /// <param name="spName"></param>
        /// <returns></returns>
        public static ArrayList SelectSP(string spName, SqlParameter[] pars)
        {
            ArrayList zaznamy = new ArrayList();
            // SelectSP uses the static ConnectionString but not GetFullSelect, so no SET LANGUAGE
            // prefix is sent with procedure calls.
            SqlDataReader myReader = ExecuteReader(ConnectionString, spName, pars);
            try
            {
                while (myReader.Read())
                {
                    ArrayList zaznam = new ArrayList();
                    for (int i=0 ; i <myReader.FieldCount ; i++)
                        zaznam.Add(myReader[i]);
                    zaznamy.Add(zaznam);
                }
            }
            finally
            {
                myReader.Close();
            }
            return zaznamy;
        }
        #endregion

        /// <summary>
        /// Rozlozi pole dat do jednotlivych polozek vzorku a vraci string vsech vzorku
        /// </summary>
        /// <param name="vzorek"></param>
        /// <returns></returns>
        public static string WhereList(ArrayList list, string vzorek)
        {
            // nalezne se ridici znak vzorku
            int pozice = vzorek.IndexOf ( "}" );
            // pozice becomes the number of characters after the first "}" in the pattern. For
            // "{0}, " that is 5 - 2 - 1 = 2, which is exactly the trailing ", " removed at the
            // end.
            pozice = vzorek.Length - pozice - 1 ;

            StringBuilder retezec = new StringBuilder();
            // Every list item must be a string; the foreach casts each item and throws on any
            // other type.
            foreach(string id in list)
            {
                retezec.AppendFormat (vzorek, id );
            }

            // odebere se ', ' na konci textu
            string result = retezec.ToString();
            // Example: the list ["1","2"] with the pattern "{0}, " gives "1, 2, ", and dropping 2
            // characters leaves "1, 2". An empty list gives "" because RemoveEnd leaves text
            // shorter than the count untouched.
            result=NLTexts.RemoveEnd (result , pozice );

            return result;
        }

        /// <summary>
        /// Vraci prvni neco jako int, ale StoredProcedure muze vracet treba znak, ti je njeaky zaznam nalezen je vraceno 1 jinak 0
        /// </summary>
        /// <param name="result"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        public static decimal GetDecimalFromSPResult(ArrayList result, decimal defaultVal)
        {
            decimal returned = defaultVal;
            try 
            {
                // The value is read from the first column of the first row, in the nested
                // ArrayList shape that SelectSP returns. An empty list, a null cell, a different
                // shape or text that is not a number all leave defaultVal.
                returned = decimal.Parse(((ArrayList)result[0])[0].ToString());
            }
            catch{}

            return returned;
        }
    
        /// <summary>
        /// zp. typ compatible with Table of DataBase
        /// </summary>
        /// <param name="source"></param>
        /// <param name="defineCols"></param>
        /// <returns></returns>
        public static DataTable GetFromArrayTable(ArrayList source, string defineCols, string separatorCols)
        {
            DataTable dt = new DataTable("temp");

            // Only the first character of separatorCols is used as the separator. An empty
            // separator string throws here.
            char separator = separatorCols[0];
            string[] cols=defineCols.Split(separator);

            int colsCount=0;
            foreach(string c in cols)
            {
                string colName = c;
                string colType = string.Empty;
                if(c.IndexOf ("[") != -1)
                {
                    // GetBetween removes the bracketed type from colName and returns the type. For
                    // example, "Price[decimal]" gives colType "decimal" and leaves colName
                    // "Price".
                    colType = NLTexts.GetBetween(ref colName, "[", "]", false, true);
                }

                DataColumn column = new DataColumn( colName );
                // A column with no bracket, or with a type not listed here, keeps the DataColumn
                // default type, which is string.
                switch(colType.ToLower ())
                {
                    case "float":
                        column.DataType = typeof(float);
                        break;
                    case "decimal":
                        column.DataType = typeof(decimal);
                        break;
                    case "datetime":
                        column.DataType = typeof(DateTime);
                        break;
                    case "int":
                    case "int32":
                        column.DataType = typeof(int);
                        break;
                    case "byte":
                        column.DataType = typeof(byte);
                        break;
                    case "int64"  :
                    case "long":
                        column.DataType = typeof(long);
                        break;
                }
                
                dt.Columns.Add(column);
                colsCount++;
            }

            // napln data do tabulky
            foreach(ArrayList list in source)
            {
                // radek je novy DataRow !!!
                DataRow newRow = dt.NewRow ();
                // Columns are filled by position. Values in a row beyond the number of defined
                // columns are ignored, and missing trailing values receive defaults.
                for (int i=0 ; i<colsCount ; i++)
                {
                    if(i < list.Count)
                    {
                        newRow[i] = list[i];
                    }
                    else
                    {
                        // pokud tam data nejsou tzn hodnota je null
                        switch(dt.Columns[i].DataType.Name.ToLower ())
                        {
                            // The switch compares lower-cased .NET type names, so a float column
                            // shows up as "single". Numeric columns get 0, DateTime columns get
                            // DateTime.MinValue, and string and any other columns get "".
                            case "float":
                            case "single":
                            case "decimal":
                            case "int":
                            case "int32":
                            case "long":
                            case "int64":
                            case "byte":
                                newRow[i] = 0;
                                break;
                            case "datetime":
                                newRow[i] = DateTime.MinValue;
                                break;
                            default:
                                newRow[i] = string.Empty;
                                break;
                        }
                    }
                }
                // Each item of source must be an ArrayList; the foreach casts every element, so a
                // row of any other type throws.
                dt.Rows.Add (newRow);
            }
            
            return dt;
        }

        public static DataView GetFromArrayDataView(ArrayList source, string defineCols, string separatorCols)
        {
            // The view wraps the newly built table with no sort or row filter.
            DataTable dt=GetFromArrayTable(source, defineCols, separatorCols);
            DataView result = new DataView ( dt );

            return result;
        }
    }
}
