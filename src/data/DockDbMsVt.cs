/*
 * Reads branch lists and writes dock location records keyed by pro number over ODBC, using one
 * connection string taken from configuration when the type is first used. GetBranchList and
 * UploadDockData each open and dispose their own connection. UploadDockData passes its connection
 * to InsertProData, whose positional parameters must follow the column order produced by
 * GetInsertDockDataSQL. Errors are logged with their detail through Log.WriteLog and returned as
 * strings, with null meaning success; the upload path hands back only a generic message. A user
 * named TEST, in any letter case, is written under a fixed pro number instead of the supplied one.
 */
using System;
using System.Data.Odbc;
using System.Data;
using System.Text;
using System.Collections.Generic;
using DockWalkLib.com;

namespace DockWalkLib.data
{
    class DockDbMsVt
    {
        /// <summary>
        /// Static readonly, so the configured vDispatch entry, or the built-in default when that
        /// entry is absent, is read once. A later configuration change is not picked up by the
        /// running process.
        /// </summary>
        public static readonly string connStr = Utilities.GetConnString("vDispatch", "Driver={SQL Server};Server=203.0.113.10;Database=vDispatch;UID=db_user;PWD=<password>;");

        //***********************************
        public string GetBranchList(out List<DockBranch> list)
        {
            // Returns null with list filled on success. When the query finds no rows, list stays
            // null and the result is still null, so callers must test list as well as the error.
            string error = null;
            list = null;

            // The outer try covers opening the connection and the inner one covers running the
            // query, so the two kinds of failure get different message prefixes.
            System.Data.Odbc.OdbcConnection conn = new System.Data.Odbc.OdbcConnection(connStr);
            try
            {
                conn.Open();

                System.Data.Odbc.OdbcDataReader reader = null;
                System.Data.Odbc.OdbcCommand command = null;
                // Both bounds are exclusive, so only IDs 1 through 99 are read.
                string selectDataSQL = "SELECT ID,Branch,Description FROM CentralizedBilling.dbo.cbBranch WHERE ID>0 AND ID<100";
                command = new System.Data.Odbc.OdbcCommand(selectDataSQL, conn);
                try
                {
                    reader = command.ExecuteReader();
                    DataTable dt = new DataTable();
                    // Load reads every row before the reader is closed in finally, so the rows
                    // stay usable after the connection is gone.
                    dt.Load(reader);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        list = GetBranch(dt);
                    }
                }
                catch (Exception ex)
                {
                    error = "Error: (Get) " + ex.Message;
                    // The full error text is both logged and returned to the caller.
                    Log.WriteLog(error);
                }
                finally
                {
                    if (reader != null)
                    {
                        try
                        {
                            reader.Close();
                            reader.Dispose();
                        }
                        catch { }
                    }

                    if (command != null)
                    {
                        command.Dispose();
                        command = null;
                    }
                }
            }
            catch (Exception ex)
            {
                error = "Error: (Open DB) " + ex.Message;
                Log.WriteLog(error);
            }
            finally
            {
                // Disposing also closes the connection, on both success and failure.
                if (conn != null) conn.Dispose();
            }

            return error;
        }
        //**************************************
        private List<DockBranch> GetBranch(DataTable dt)
        {
            // Returns null rather than an empty list when there are no rows, which matches the
            // contract of GetBranchList.
            if (dt == null || dt.Rows.Count == 0) return null;

            List<DockBranch> list = new List<DockBranch>();
            foreach (DataRow dr in dt.Rows)
            {
                DockBranch branch = new DockBranch();
                // ID is kept as text without trimming. The two name columns lose trailing spaces,
                // such as padding from fixed-width columns.
                branch.ID = dr["ID"].ToString();
                branch.Branch = dr["Branch"].ToString().TrimEnd();
                branch.Description = dr["Description"].ToString().TrimEnd();
                list.Add(branch);
            }
            return list;
        }
        //***********************************
        public string UploadDockData(DockProObj obj, string user)
        {
            string error = null;

            // The using block disposes the connection even when Open throws.
            using (System.Data.Odbc.OdbcConnection conn = new System.Data.Odbc.OdbcConnection(connStr))
            {
                try
                {
                    conn.Open();

                    // InsertProData logs its own database errors and returns a generic message,
                    // which is passed straight back.
                    error = InsertProData(conn, obj, user);
                }
                catch (Exception ex)
                {
                    error = "Error: (Open DB) " + ex.Message;
                    Log.WriteLog(error);
                    // The caller only gets a generic message; the detail is written to the log
                    // file just before.
                    error = "Error: (Open DB)";
                }
            }

            return error;
        }
        //***********************************
        private string GetDockData(System.Data.Odbc.OdbcConnection conn, DockProObj obj, string user, out DataTable dt)
        {
            string error = null;
            dt = null;

            string selectDataSQL;
            System.Data.Odbc.OdbcDataReader reader = null;
            System.Data.Odbc.OdbcCommand command = null;
            string proNo = obj.ProNo;
            selectDataSQL = "SELECT * FROM vDispatch.dbo.vProLocation WHERE PLPro=?" +
                            " AND PLUpdatedBy=? AND PLUpdateDate>DATEADD(hour,-12,GETDATE())";

            //test for iPad, it always get back the data
            if (user.ToUpper() == "TEST")
            {
                proNo = "99999999";
            }
            try
            {
                command = new System.Data.Odbc.OdbcCommand(selectDataSQL, conn);
                command.Parameters.Add("@PLPro", OdbcType.NVarChar, 50).Value = (object)proNo ?? DBNull.Value;
                command.Parameters.Add("@PLUpdatedBy", OdbcType.NVarChar, 50).Value = user;
                reader = command.ExecuteReader();
                dt = new DataTable();
                dt.Load(reader);
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            finally
            {
                if (reader != null)
                {
                    try
                    {
                        reader.Close();
                        reader.Dispose();
                    }
                    catch { }
                }

                if (command != null)
                {
                    command.Dispose();
                    command = null;
                }
            }

            return error;
        }
        //***********************************
        private string InsertProData(System.Data.Odbc.OdbcConnection conn, DockProObj obj, string user)
        {
            // ODBC binds ? placeholders by position, not by the names given here. The Add calls
            // must therefore stay in the column order of GetInsertDockDataSQL, and moving one
            // would shift every later value into the wrong column.
            string error = null;
            System.Data.Odbc.OdbcCommand command = null;

            string mySQL = GetInsertDockDataSQL();
            command = new System.Data.Odbc.OdbcCommand(mySQL, conn);

            try
            {
                // The comparison ignores case, so test, Test and TEST all use the fixed pro
                // number.
                if (user.ToUpper() == "TEST")  //test for iPad, it always insert the same data
                {
                    command.Parameters.Add("@PLPro", OdbcType.Numeric).Value = 99999999;
                }
                else
                {
                    // getInteger turns a non-numeric or oversized pro number into 0, so such input
                    // is stored as pro 0 rather than rejected.
                    command.Parameters.Add("@PLPro", OdbcType.Numeric).Value = Utilities.getInteger(obj.ProNo);
                }

                command.Parameters.Add("@PLConsignee", OdbcType.NVarChar, 50).Value = obj.ConName;
                command.Parameters.Add("@PLShipper", OdbcType.NVarChar, 50).Value = obj.ShpName;
                // Quantity follows the same rule: text that does not parse is stored as 0.
                command.Parameters.Add("@PLQty", OdbcType.Int).Value = Utilities.getInteger(obj.Qty);
                command.Parameters.Add("@PLUOM", OdbcType.Char, 4).Value = obj.Uom;
                command.Parameters.Add("@PLUpdatedBy", OdbcType.NVarChar, 50).Value = user;
                // Uses the local time of this process at the moment of insert.
                command.Parameters.Add("@PLUpdateDate", OdbcType.DateTime).Value = DateTime.Now;
                command.Parameters.Add("@PLDoor", OdbcType.NVarChar, 20).Value = obj.Door;
                // The rack column is filled from the Rock field.
                command.Parameters.Add("@PLRack", OdbcType.NVarChar, 20).Value = obj.Rock;
                command.Parameters.Add("@PLNotes", OdbcType.Text).Value = obj.Note;
                command.Parameters.Add("@PLDest", OdbcType.VarChar, 3).Value = obj.Destrm;
                command.Parameters.Add("@PLBranch", OdbcType.Char, 3).Value = obj.Branch;
                command.Parameters.Add("@PLTrailer", OdbcType.NVarChar, 15).Value = obj.Trailer;
                command.Parameters.Add("@PLTrailerType", OdbcType.NVarChar, 10).Value = obj.TrailerType;

                command.Parameters.Add("@PlConsigneeStreet", OdbcType.NVarChar, 50).Value = obj.ConAddr;
                command.Parameters.Add("@PlConsigneeCity", OdbcType.NVarChar, 50).Value = obj.ConCity;
                command.Parameters.Add("@PlConsigneeProv", OdbcType.NVarChar, 2).Value = obj.ConProv;
                command.Parameters.Add("@PlArrival", OdbcType.NVarChar, 8).Value = obj.Arrived;
                // Inserts one row per call. This method does not look for an existing row with the
                // same pro number, so each upload adds a row.
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                error = "Error: (Insert Data into vProLocation Table) " + ex.Message;
                Log.WriteLog(error);
                // The detail is logged and then replaced by a generic message before returning.
                error = "Error: DB operation";
            }
            finally
            {
                if (command != null) command.Dispose();
            }

            return error;
        }
        //***********************************
        public string GetInsertDockDataSQL()
        {
            // Lists 18 columns and 18 placeholders, appended in three groups of six. Adding a
            // column means adding a ? here and a parameter at the matching position in
            // InsertProData.
            StringBuilder SQL = new StringBuilder();
            SQL.Append("INSERT INTO vDispatch.dbo.vProLocation ");
            SQL.Append("(PLPro,PLConsignee,PLShipper,PLQty,PLUOM,PLUpdatedBy,");
            SQL.Append("PLUpdateDate,PLDoor,PLRack,PLNotes,PLDest,PLBranch,");
            SQL.Append("PLTrailer,PLTrailerType,PlConsigneeStreet,PlConsigneeCity,PlConsigneeProv,");
            SQL.Append("PlArrival) ");
            SQL.Append("VALUES (?, ?, ?, ?, ?, ? " );
            SQL.Append(", ?, ?, ?, ?, ?, ? " );
            SQL.Append(", ?, ?, ?, ?, ?, ?)");
            string mySQL = SQL.ToString();
            return mySQL;
        }
        //***********************************
        private string UpdateProData(System.Data.Odbc.OdbcConnection conn, DockProObj obj, string user)
        {
            string error = null;
            System.Data.Odbc.OdbcCommand command = null;

            string mySQL = GetUpdateDockDataSQL();
            command = new System.Data.Odbc.OdbcCommand(mySQL, conn);

            try
            {
                command.Parameters.Add("@PLConsignee", OdbcType.NVarChar, 50).Value = obj.ConName;
                command.Parameters.Add("@PLShipper", OdbcType.NVarChar, 50).Value = obj.ShpName;
                command.Parameters.Add("@PLQty", OdbcType.Int).Value = Utilities.getInteger(obj.Qty);
                command.Parameters.Add("@PLUOM", OdbcType.Char, 4).Value = obj.Uom;
                command.Parameters.Add("@PLUpdateDate", OdbcType.DateTime).Value = DateTime.Now;
                command.Parameters.Add("@PLDoor", OdbcType.NVarChar, 20).Value = obj.Door;
                command.Parameters.Add("@PLRack", OdbcType.NVarChar, 20).Value = obj.Rock;
                command.Parameters.Add("@PLNotes", OdbcType.Text).Value = obj.Note;
                command.Parameters.Add("@PLDest", OdbcType.VarChar, 3).Value = obj.Destrm;
                command.Parameters.Add("@PLBranch", OdbcType.Char, 3).Value = obj.Branch;
                command.Parameters.Add("@PLTrailer", OdbcType.NVarChar, 15).Value = obj.Trailer;
                command.Parameters.Add("@PLTrailerType", OdbcType.NVarChar, 10).Value = obj.TrailerType;

                command.Parameters.Add("@PlConsigneeStreet", OdbcType.NVarChar, 50).Value = obj.ConAddr;
                command.Parameters.Add("@PlConsigneeCity", OdbcType.NVarChar, 50).Value = obj.ConCity;
                command.Parameters.Add("@PlConsigneeProv", OdbcType.NVarChar, 2).Value = obj.ConProv;
                command.Parameters.Add("@PlArrival", OdbcType.NVarChar, 8).Value = obj.Arrived;
                if (user.ToUpper() == "TEST")  //test for iPad, it always insert the same data
                {
                    command.Parameters.Add("@PLPro", OdbcType.Numeric).Value = 99999999;
                }
                else
                {
                    command.Parameters.Add("@PLPro", OdbcType.Numeric).Value = Utilities.getInteger(obj.ProNo);
                }

                command.Parameters.Add("@PLUpdatedBy", OdbcType.NVarChar, 50).Value = user;

                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                error = "Error: (Insert Data into vProLocation Table) " + ex.Message;
                Log.WriteLog(error);
                error = "Error: DB operation";
            }
            finally
            {
                if (command != null) command.Dispose();
            }

            return error;
        }
        //***********************************
        public string GetUpdateDockDataSQL()
        {
            // Sets 16 columns and filters on pro number and updating user, 18 placeholders in all.
            // The WHERE values come last, so parameters must be added in SET order and then pro
            // number and user. Every row matching both values is updated.
            StringBuilder SQL = new StringBuilder();
            SQL.Append("UPDATE vDispatch.dbo.vProLocation SET ");
            SQL.Append("PLConsignee=?,PLShipper=?,PLQty=?,PLUOM=?,");
            SQL.Append("PLUpdateDate=?,PLDoor=?,PLRack=?,PLNotes=?,PLDest=?,PLBranch=?,");
            SQL.Append("PLTrailer=?,PLTrailerType=?,PlConsigneeStreet=?,PlConsigneeCity=?,PlConsigneeProv=?,");
            SQL.Append("PlArrival=? ");
            SQL.Append("WHERE PLPro=? AND PLUpdatedBy=?");
            string mySQL = SQL.ToString();
            return mySQL;
        }
    }
}
