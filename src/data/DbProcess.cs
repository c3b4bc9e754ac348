/*
 * Runs ODBC reads and writes for callers that pass a connection string and SQL text, and reports
 * failure as a returned message instead of an exception. Each public entry opens its own
 * connection, hands it to SelectData or the single-statement SetData, and disposes it on exit.
 * Those two helpers expect an already open connection and never close it. A null string, or an
 * empty list from the batch overloads, means success, and each error is also written through
 * Log.WriteLog.
 */
using System.Data.Odbc;
using System.Data;
using System;
using DockWalkLib.com;
using System.Collections.Generic;

namespace DockWalkLib.data {
    class DbProcess {
        /// <summary>
        /// Returns null and fills dt on success. If the connection fails to open, dt stays null and
        /// the connection message is returned. If the query fails, SelectData's message is
        /// returned.
        /// </summary>
        public string GetData(string connString, string sql, out DataTable dt) {
            string result = null;
            dt = null;
            using (OdbcConnection conn = new OdbcConnection(connString)) {
                try {
                    conn.Open();
                } catch (Exception e) {
                    Log.WriteLog("Database Connection Error.");
                    Log.WriteLog(e.Message);
                    return "Database Connection Error.";
                }
                result = SelectData(conn, sql, out dt);
            }
            return result;
        }

        /// <summary>
        /// The second query runs only when the first returned at least one row, so dt2 stays null
        /// when the first is empty or fails. The returned string reflects only the last query that
        /// ran.
        /// </summary>
        public string GetData(string connString, string sql, string sql2, out DataTable dt, out DataTable dt2) {
            string result = null;
            dt = null;
            dt2 = null;

            OdbcConnection conn = new OdbcConnection(connString);
            try {
                try {
                    conn.Open();
                } catch (Exception e) {
                    Log.WriteLog("Database Connection Error.");
                    Log.WriteLog(e.Message);
                    return "Database Connection Error.";
                }
                result = SelectData(conn, sql, out dt);
                if (dt != null && dt.Rows.Count > 0) {
                    result = SelectData(conn, sql2, out dt2);
                }
            } finally {
                // Disposing here in finally also covers the early return after a failed open.
                if (conn != null) conn.Dispose();
            }
            
            return result;
        }

        /// <summary>
        /// The caller must pass an open connection, and it stays open. dt is created only after
        /// ExecuteReader succeeds, so a failure there leaves dt null, while a failure during Load
        /// leaves a partly filled table. Returns null on success.
        /// </summary>
        public string SelectData(OdbcConnection conn,string sql, out DataTable dt){
            string result = null;
            dt = null;
            OdbcCommand cmd = null;
            OdbcDataReader reader = null;
            try {
                cmd = new OdbcCommand(sql, conn);
                reader = cmd.ExecuteReader();
                dt = new DataTable();
                dt.Load(reader);
            } catch (Exception e) {
                Log.WriteLog("Database Get Operation Error.");
                Log.WriteLog("SQL: ");
                Log.WriteLog(sql);
                Log.WriteLog("Error: ");
                Log.WriteLog(e.Message);
                result = "Error for Database Get Data Operation.";
            } finally {
                // The reader is closed before the command is disposed, so the caller can issue
                // further commands on the same connection, as the batch overloads below do.
                if (reader != null) reader.Close();
                if (cmd != null) cmd.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Executes one non-query on an open connection and leaves it open. Returns null on
        /// success, or a fixed message after logging the SQL and the error.
        /// </summary>
        public string SetData(OdbcConnection conn, string sql) {
            string result = null;

            OdbcCommand cmd = null;
            try {
                cmd = new OdbcCommand(sql, conn);
                cmd.ExecuteNonQuery();
            } catch (Exception e) {
                Log.WriteLog("FRIMS Database Set Operation Error.");
                Log.WriteLog("SQL: ");
                Log.WriteLog(sql);
                Log.WriteLog("Error: ");
                Log.WriteLog(e.Message);
                result = "Error for FRIMS Database Set Data Operation.";
            } finally {
                if (cmd != null) cmd.Dispose();
            }

            return result;
        }


        /// <summary>
        /// Upserts each object: its SelectSql decides whether UpdateSql (rows found) or InsertSql
        /// (no rows) runs. Any failing step adds one message and processing moves to the next
        /// object. An empty returned list therefore means every statement succeeded, and an empty
        /// input list also returns an empty list.
        /// </summary>
        public List<string> SetData(string connString, List<DbProObject> list) {
            List<string> result = new List<string>();
            OdbcConnection conn = new OdbcConnection(connString);

            try {
                try {
                    conn.Open();
                } catch (Exception e) {
                    Log.WriteLog("Database Connection Error.");
                    Log.WriteLog(e.Message);
                    result.Add("Database Connection Error.");
                    return result;
                }

                foreach (DbProObject obj in list) {
                    string mErr = null;
                    DataTable dt = null;
                    mErr = SelectData(conn, obj.SelectSql, out dt);
                    // A failed existence check skips both writes for this object.
                    if (mErr != null) {
                        result.Add(mErr);
                        continue;
                    }

                    if (dt != null && dt.Rows.Count > 0) {//update
                        mErr = SetData(conn, obj.UpdateSql);
                        if (mErr != null) result.Add(mErr);
                    } else {//insert
                        mErr = SetData(conn, obj.InsertSql);
                        if (mErr != null) result.Add(mErr);
                    }
                }
            } finally {
                if (conn != null) conn.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Runs each statement in order on one connection. A failing statement adds its message but
        /// does not stop the rest.
        /// </summary>
        public List<string> SetData(string connString,List<string> list) {
            List<string> result = new List<string>();
            OdbcConnection conn = new OdbcConnection(connString);

            try {
                try {
                    conn.Open();
                } catch (Exception e) {
                    Log.WriteLog("Database Connection Error.");
                    Log.WriteLog(e.Message);
                    result.Add("Database Connection Error.");
                    return result;
                }

                foreach (string sql in list) {
                    string mErr = SetData(conn, sql);
                    if(mErr!=null)result.Add(mErr);
                }
            } finally {
                if (conn != null) conn.Dispose();
            }

            return result;
        }

        /// <summary>
        /// The catch mostly sees open failures, because the inner SetData traps its own errors and
        /// returns them as result.
        /// </summary>
        public string SetData(string connString,string sql) {
            string result = null;

            using (OdbcConnection conn = new OdbcConnection(connString)) {
                try {
                    conn.Open();
                    result = SetData(conn, sql);
                } catch (Exception e) {
                    Log.WriteLog("Database Connection Error.");
                    Log.WriteLog(e.Message);
                    result = "Database Connection Error.";
                    return result;
                }
            }

            return result;
        }
    }
}
