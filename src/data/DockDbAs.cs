/*
 * Reads freight-bill header and detail rows from the "AS400" ODBC source and records dock notes
 * back to the PDVILIB.BLPNOTPF table. GetProObjHeader maps one header row into a DockProObj, and
 * SetProObjDetail adds summed totals from the detail rows. UploadData opens one connection and
 * passes it to three private helpers. GetDockProData looks for an existing note row, and that
 * result decides whether UpdateDockProData or InsertDockProData runs. Every statement is built by
 * string concatenation, with single quotes doubled. Errors come back as strings, where null means
 * success.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Data.Odbc;

using DockWalkLib.com;

namespace DockWalkLib.data
{
    class DockDbAs
    {
        /// <summary>
        /// The connection string is resolved once, when the type is initialised, by calling
        /// Utilities.GetConnString with the name "AS400" and a literal ODBC string. DockSingle also
        /// reads it.
        /// </summary>
        public static readonly string connStr = Utilities.GetConnString("AS400", "Driver={iSeries Access ODBC DRIVER};Protocol=TCPIP;System=203.0.113.10;DSN=AS400;UID=<user>;PWD=<password>;Connect Timeout=300;");

        /// <summary>
        /// Copies one header row's columns into a new DockProObj. Destination, shipper name,
        /// address and city, and consignee name, address and city go through stringFilter. Province
        /// codes, trip, pro number and arrival time are only right-trimmed. Trailer is always set
        /// to an empty string here.
        /// </summary>
        public DockProObj GetProObjHeader(DataRow dr)
        {
            DockProObj obj = new DockProObj();
            obj.Orgtrm = dr["BHORIG"].ToString();
            obj.Destrm = stringFilter(dr["BHDEST"].ToString());
            obj.Trip = dr["BHTRP#"].ToString().TrimEnd();
            obj.ShpName = stringFilter(dr["BHSHPN"].ToString().TrimEnd());
            obj.ShpAddr = stringFilter(dr["BHSHPS"].ToString().TrimEnd());
            obj.ShpCity = stringFilter(dr["BHSHPC"].ToString().TrimEnd());
            obj.ShpProv = dr["BHSHPP"].ToString().TrimEnd();
            obj.ConName = stringFilter(dr["BHCONN"].ToString().TrimEnd());
            obj.ConAddr = stringFilter(dr["BHCONS"].ToString().TrimEnd());
            obj.ConCity = stringFilter(dr["BHCONC"].ToString().TrimEnd());
            obj.ConProv = dr["BHCONP"].ToString().TrimEnd();
            obj.ProNo = dr["BHPRO#"].ToString().TrimEnd();
            obj.Trailer = "";
            obj.Arrived = dr["BHARR@"].ToString().TrimEnd();
            return obj;
        }

        /// <summary>
        /// Turns double quotes, backslashes and forward slashes into spaces and drops CR, LF,
        /// backspace, form feed and tab. For example, "A/B\tC" becomes "A BC". The string length
        /// can only stay the same or shrink.
        /// </summary>
        private string stringFilter(string str)
        {
            string reStr = str;
            reStr = reStr.Replace("\"", " ");
            reStr = reStr.Replace("\\", " ");
            reStr = reStr.Replace("/", " ");
            reStr = reStr.Replace("\r", "");
            reStr = reStr.Replace("\n", "");
            reStr = reStr.Replace("\b", "");
            reStr = reStr.Replace("\f", "");
            reStr = reStr.Replace("\t", "");

            return reStr;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, for example
        /// "O'Neil" becomes "O''Neil". A null input is returned as null.
        /// </summary>
        private string sqlQuote(string str)
        {
            if (str == null) return str;

            return str.Replace("'", "''");
        }

        /// <summary>
        /// Sums skids, pieces and weight across every detail row with Utilities.getInteger and
        /// stores the totals as strings. For example, two rows with skids 2 and 3 give Skids "5".
        /// An empty table gives "0" for all three.
        /// </summary>
        public void SetProObjDetail(DataTable dt, DockProObj obj)
        {
            int skid = 0;
            int pieces = 0;
            int weight = 0;

            foreach (DataRow dr in dt.Rows)
            {
                skid += Utilities.getInteger(dr["BDSKID"].ToString());
                pieces += Utilities.getInteger(dr["BDDPCS"].ToString());
                weight += Utilities.getInteger(dr["BDDWGH"].ToString());
            }

            obj.Skids = "" + skid;
            obj.Pieces = "" + pieces;
            obj.Weight = "" + weight;
        }

        /// <summary>
        /// Captures the clock once and returns it as day "yyyyMMdd" and time "HHmmss". The same
        /// values go to the insert or update, so the caller's out values match what is stored.
        /// </summary>
        public string UploadData(DockProObj obj, string user, out string day, out string time)
        {
            DateTime dtm = DateTime.Now;

            day = dtm.ToString("yyyyMMdd");
            time = dtm.ToString("HHmmss");

            string err = null;
            OdbcConnection conn = null;

            try
            {
                conn = new OdbcConnection(connStr);
                conn.Open();

                // The lookup must run first. An update is chosen when at least one matching row
                // exists. Otherwise a new row is inserted, and a lookup error skips both.
                err = GetDockProData(conn, obj, user, out DataTable dtPnotd);

                if (err == null)
                {
                    if (dtPnotd != null && dtPnotd.Rows.Count > 0)
                    {
                        err = UpdateDockProData(conn, obj, user, day, time);
                    }
                    else
                    {
                        err = InsertDockProData(conn, obj, user, day, time);
                    }
                }
            }
            catch (Exception ex)
            {
                // An open failure or any exception thrown above is logged and reported with this
                // fixed prefix.
                err = "DB Open Error: (Upload Data to AS400) ";
                Log.WriteLog(err + ex.Message);
            }
            finally
            {
                // The connection is closed whether or not the work succeeded. Nothing else closes
                // it.
                if (conn != null) conn.Close();
            }

            return err;
        }

        //取得 PDVILIB.BLPNOTPF 數據
        private string GetDockProData(OdbcConnection conn, DockProObj obj, string user, out DataTable dt)
        {
            // Returns null plus a DataTable on success. On failure it returns the exception
            // message, which is not logged here, and dt may stay null.
            string err = null;
            dt = null;

            DateTime dtm = DateTime.Now;
            // The date floor is 12 hours before now. At 08:00 it falls on the previous day, so
            // yesterday's and today's rows match. At 15:00 only today's rows match.
            dtm = dtm.AddHours(-12);
            string day = dtm.ToString("yyyyMMdd");
            string user_str = user;

            // BNUSER is compared against at most the first 10 characters of the user name. The
            // insert and update use the same cut.
            if (user.Length > 10)
                user_str = user.Substring(0, 10);

            string sqlStr = "SELECT * FROM PDVILIB.BLPNOTPF WHERE BNPRO#='" + sqlQuote(obj.ProNo) + "' AND BNUSER='" + sqlQuote(user_str) + "' AND BNDAT@>='" + day + "'";

            // For the user "TEST", in any letter case, the pro number is replaced by the fixed
            // value 99999999. The insert and update do the same.
            if (user.ToUpper() == "TEST")
            {
                sqlStr = "SELECT * FROM PDVILIB.BLPNOTPF WHERE BNPRO#='99999999' AND BNUSER='" + sqlQuote(user_str) + "' AND BNDAT@>='" + day + "'";
            }

            OdbcDataReader dr = null;
            OdbcCommand cmd = null;

            try
            {
                cmd = new OdbcCommand(sqlStr, conn);
                dr = cmd.ExecuteReader();

                dt = new DataTable();
                dt.Load(dr);
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            finally
            {
                // Errors while closing the reader are swallowed, so they cannot replace the result
                // already set.
                if (dr != null)
                {
                    try
                    {
                        dr.Close();
                        dr.Dispose();
                    }
                    catch { }
                }
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
            }

            return err;
        }

        /* 執行助手輸入 Comment */
        private string InsertDockProData(OdbcConnection conn, DockProObj obj, string user, string day, string time)
        {
            string err = null;
            long longTime = 0;

            try
            {
                // Turns "HHmmss" into a number, for example "083015" becomes 83015, dropping the
                // leading zero. If parsing fails, the value stays 0.
                longTime = Convert.ToInt64(time);
            }
            catch (Exception) { }

            string user_str = user;

            if (user.Length > 10)
                user_str = user.Substring(0, 10);

            string note = obj.Note;

            // A location phrase replaces the note only when exactly one of Door, Rock or Trailer
            // is non-empty. For example, Qty "3", Uom "SKID" and Door "12" give "3 SKID in Door
            // 12". With none or several set, the note stays as obj.Note.
            if (String.IsNullOrEmpty(obj.Door) && String.IsNullOrEmpty(obj.Rock) && !String.IsNullOrEmpty(obj.Trailer))
            {
                note = obj.Qty + " " + obj.Uom + " in Trailer " + obj.Trailer;
            }
            else if (!String.IsNullOrEmpty(obj.Door) && String.IsNullOrEmpty(obj.Rock) && String.IsNullOrEmpty(obj.Trailer))
            {
                note = obj.Qty + " " + obj.Uom + " in Door " + obj.Door;
            }
            else if (String.IsNullOrEmpty(obj.Door) && !String.IsNullOrEmpty(obj.Rock) && String.IsNullOrEmpty(obj.Trailer))
            {
                note = obj.Qty + " " + obj.Uom + " in Rack " + obj.Rock;
            }

            // The user's note is appended after the phrase, for example "3 SKID in Door 12,
            // fragile". The inequality test prevents appending it to itself when no phrase was
            // built.
            if (!String.IsNullOrEmpty(obj.Note) && note != obj.Note)
            {
                note = note + ", " + obj.Note;
            }

            // The cut to 50 characters happens before quotes are doubled, so the stored text never
            // exceeds 50 characters.
            if (note.Length > 50)
                note = note.Substring(0, 50);

            note = note.Replace("'", "''");

            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO PDVILIB.BLPNOTPF ");
            sb.Append("(BNPROP,BNPRO#,BNPROS,BNLIN#,BNNOTE,BNDAT@,BNTIME,BNAPPL,BNUSER)");
            // Fixed values: BNPROP is '1', BNPROS is empty, BNLIN# is '0' and BNAPPL is 'LCN'. The
            // update writes the same constants.
            sb.Append("VALUES ('");
            sb.Append(1);
            sb.Append("','");

            if (user.ToUpper() == "TEST")
            {
                sb.Append(99999999);
            }
            else
            {
                sb.Append(sqlQuote(obj.ProNo));
            }

            sb.Append("','','0','");
            sb.Append(note);
            sb.Append("','");
            sb.Append(day);
            sb.Append("','");
            sb.Append(longTime);
            sb.Append("','LCN','");
            sb.Append(sqlQuote(user_str));
            sb.Append("')");

            string sqlStr = sb.ToString();

            OdbcCommand cmd = null;

            try
            {
                cmd = new OdbcCommand(sqlStr, conn);
                //不输出返回结果
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Insert failures are logged and returned with this prefix. The caller only checks
                // for null.
                err = "DB Execute Insert Query Error: (Upload Data to AS400) ";
                Log.WriteLog(err + ex.Message);
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
            }

            return err;
        }

        private string UpdateDockProData(OdbcConnection conn, DockProObj obj, string user, string day, string time)
        {
            // Builds the note exactly as InsertDockProData does, so an update stores text in the
            // same form.
            string err = null;
            long longTime = 0;

            try
            {
                longTime = Convert.ToInt64(time);
            }
            catch (Exception) { }

            string user_str = user;

            if (user.Length > 10)
                user_str = user.Substring(0, 10);

            string note = obj.Note;

            if (String.IsNullOrEmpty(obj.Door) && String.IsNullOrEmpty(obj.Rock) && !String.IsNullOrEmpty(obj.Trailer))
            {
                note = obj.Qty + " " + obj.Uom + " in Trailer " + obj.Trailer;
            }
            else if (!String.IsNullOrEmpty(obj.Door) && String.IsNullOrEmpty(obj.Rock) && String.IsNullOrEmpty(obj.Trailer))
            {
                note = obj.Qty + " " + obj.Uom + " in Door " + obj.Door;
            }
            else if (String.IsNullOrEmpty(obj.Door) && !String.IsNullOrEmpty(obj.Rock) && String.IsNullOrEmpty(obj.Trailer))
            {
                note = obj.Qty + " " + obj.Uom + " in Rack " + obj.Rock;
            }

            if (!String.IsNullOrEmpty(obj.Note) && note != obj.Note)
            {
                note = note + ", " + obj.Note;
            }

            if (note.Length > 50)
                note = note.Substring(0, 50);

            note = note.Replace("'", "''");

            StringBuilder sb = new StringBuilder();
            sb.Append("UPDATE PDVILIB.BLPNOTPF SET BNPROP='1',BNPROS='',BNLIN#='0',BNNOTE='");
            sb.Append(note);
            sb.Append("',BNDAT@='");
            sb.Append(day);
            sb.Append("',BNTIME='");
            sb.Append(longTime);
            sb.Append("',BNAPPL='LCN'");

            // The WHERE clause mirrors GetDockProData's filter: pro number, user name cut to 10
            // characters, and a date no earlier than 12 hours ago. Every row in that window is
            // rewritten.
            sb.Append(" WHERE BNPRO#='");

            if (user.ToUpper() == "TEST")
            {
                sb.Append(99999999);
            }
            else
            {
                sb.Append(sqlQuote(obj.ProNo));
            }

            sb.Append("' AND BNUSER='");
            sb.Append(sqlQuote(user_str));
            sb.Append("' AND BNDAT@>='");
            // The 12-hour floor is recomputed from the clock here rather than taken from the
            // earlier lookup.
            sb.Append(DateTime.Now.AddHours(-12).ToString("yyyyMMdd"));
            sb.Append("'");

            string sqlStr = sb.ToString();

            OdbcCommand cmd = null;

            try
            {
                cmd = new OdbcCommand(sqlStr, conn);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Update failures are logged and returned with this prefix.
                err = "DB Execute Update Query Error: (Upload Data to AS400) ";
                Log.WriteLog(err + ex.Message);
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
            }

            return err;
        }
    }
}
