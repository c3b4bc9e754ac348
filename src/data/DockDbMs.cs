/*
 * Stores dock records and a matching upload log in one ODBC database whose connection string is
 * fixed once for the class. UploadProData opens a connection and checks whether the record already
 * exists, using SQL built from the object. It then runs a parameterized update or insert, and
 * finally writes the raw request text through InsertDockWalkJson with a success mode. UploadDataVt
 * instead hands the record to DockDbMsVt and only logs the request here. AddSelectItemMngData
 * inserts one selectable list entry.
 */
using System;
using System.Web;
using System.Data;
using System.Data.Odbc;
using DockWalkLib.com;

namespace DockWalkLib.data {
    class DockDbMs {
        /// <summary>
        /// Static and read-only, so the value is resolved once when the class is first used and is
        /// shared by every connection opened below.
        /// </summary>
        public static readonly string connStr = Utilities.GetConnString("Brims", "Driver={SQL Server};Server=db-server.example;Database=Brims;UID=sa;PWD=<password>;");

        #region Dock Data
        /// <summary>
        /// Returns null on success. The existence check must succeed before any write is tried.
        /// Whatever happens to the write, a request log row is then attempted. That log call's own
        /// result is discarded, so it never changes the returned value.
        /// </summary>
        public string UploadProData(string phone,string data,DockProObj obj, string user) {
            string result = null;
            OdbcConnection conn = null;
            OdbcCommand cmd = null;

            try {
                conn = new OdbcConnection(connStr);
                conn.Open();

                string strSql = DockProData.GetDockProDataSQL(obj);
                Log.WriteLog("Pro#: " + obj.ProNo);
                Log.WriteLog(strSql);

                // A false return with result still null means no matching row. A non-null result
                // means the check itself failed, and in that case no write is attempted.
                bool exPro = checkExistProData(conn, cmd, strSql, out result);
                if (result == null) {
                    if (exPro) {  //Exist Pro
                        result = UpdateProData(conn, obj);
                        if (result != null) {
                            Log.WriteLog("Error: (Update Dock Pro Data) " + result);
                        }
                    } else {  //Not exist Pro
                        result = InsertProData(conn, obj);
                        if (result != null) {
                            Log.WriteLog("Error: (Insert Dock Pro Data) " + result);
                        }
                    }
                    // Mode 1 records a successful update or insert. Mode 0 is used for every
                    // failure, including the failed check below.
                    if (result == null) {  //Success
                        InsertDockWalkJson(conn, obj.ProNo, phone, user, data, 1);
                    } else { //Failure
                        InsertDockWalkJson(conn, obj.ProNo, phone, user, data, 0);
                    }
                }else{ //Failure
                    InsertDockWalkJson(conn, obj.ProNo, phone, user, data, 0);
                }
            } catch (Exception ex) {
                result = ex.Message;
                Log.WriteLog("Error: (UploadProData) " + ex.Message);
            } finally {
                if(conn!=null) conn.Close();
                if(cmd!=null) cmd.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Returns true when the query yields at least one row. It returns false both when nothing
        /// matches and when the query throws, so callers must read mErr to tell the two apart.
        /// </summary>
        private bool checkExistProData(OdbcConnection conn,OdbcCommand cmd,string strSql,out string mErr) {
            mErr = null;
            OdbcDataReader rd = null;
            bool re = false;

            try {
                cmd = new OdbcCommand(strSql, conn);
                rd = cmd.ExecuteReader();
                DataTable dt = new DataTable();
                dt.Load(rd);
                if (dt != null && dt.Rows.Count > 0) {
                    return true;
                }
            } catch (Exception ex) {
                mErr = ex.Message;
            } finally {
                if (rd != null) {
                    // Errors while closing the reader are swallowed, so they cannot replace an
                    // outcome already decided in the try block.
                    try {
                        rd.Close();
                        rd.Dispose();
                    } catch { }
                }
                if (cmd != null) {
                    cmd.Dispose();
                    cmd = null;
                }
            }

            return re;
        }

        private void UpdateProData(OdbcConnection conn,OdbcCommand cmd, string strSql) {
            cmd = new OdbcCommand(strSql, conn);
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            cmd = null;
        }

        private void InsertProData(OdbcConnection conn, OdbcCommand cmd, string strSql) {
            cmd = new OdbcCommand(strSql, conn);
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            cmd = null;
        }

        /// <summary>
        /// Binds every field of obj and runs the update SQL. ODBC binds parameters by position, not
        /// by name, so this order, with ProNo last, must match the placeholders in
        /// GetUploadDockProDataSQL. Returns null or the exception message.
        /// </summary>
        private string UpdateProData(OdbcConnection conn, DockProObj obj) {
            string result = null;
            OdbcCommand cmd = null;

            try {
                string strSql = DockProData.GetUploadDockProDataSQL();
                cmd = new OdbcCommand(strSql, conn);
                cmd.Parameters.Add("@Trip", OdbcType.Int).Value = Utilities.getInteger(obj.Trip);
                cmd.Parameters.Add("@Orgtrm", OdbcType.Int).Value = Utilities.getInteger(obj.Orgtrm);
                cmd.Parameters.Add("@Destrm", OdbcType.Int).Value = Utilities.getInteger(obj.Destrm);
                // The text lengths declared here match those in InsertProData, so a field is bound
                // the same way whether the record is updated or inserted.
                cmd.Parameters.Add("@Trailer", OdbcType.NChar, 16).Value = obj.Trailer;
                cmd.Parameters.Add("@ShpName", OdbcType.NChar, 60).Value = obj.ShpName;
                cmd.Parameters.Add("@ShpAddr", OdbcType.NChar, 60).Value = obj.ShpAddr;
                cmd.Parameters.Add("@ShpCity", OdbcType.NChar, 30).Value = obj.ShpCity;
                cmd.Parameters.Add("@ShpProv", OdbcType.NChar, 30).Value = obj.ShpProv;
                cmd.Parameters.Add("@ConName", OdbcType.NChar, 60).Value = obj.ConName;
                cmd.Parameters.Add("@ConAddr", OdbcType.NChar, 60).Value = obj.ConAddr;
                cmd.Parameters.Add("@ConCity", OdbcType.NChar, 30).Value = obj.ConCity;
                cmd.Parameters.Add("@ConProv", OdbcType.NChar, 30).Value = obj.ConProv;
                cmd.Parameters.Add("@Skids", OdbcType.Int).Value = Utilities.getInteger(obj.Skids);
                cmd.Parameters.Add("@Pieces", OdbcType.Int).Value = Utilities.getInteger(obj.Pieces);
                cmd.Parameters.Add("@Weight", OdbcType.Int).Value = Utilities.getInteger(obj.Weight);
                cmd.Parameters.Add("@Qty",    OdbcType.Int).Value = Utilities.getInteger(obj.Qty);
                cmd.Parameters.Add("@Note", OdbcType.NChar, 100).Value = obj.Note;
                cmd.Parameters.Add("@Uom", OdbcType.NChar, 10).Value = obj.Uom;
                cmd.Parameters.Add("@Branch", OdbcType.NChar, 10).Value = obj.Branch;
                cmd.Parameters.Add("@Door", OdbcType.NChar, 16).Value = obj.Door;
                cmd.Parameters.Add("@Rock", OdbcType.NChar, 16).Value = obj.Rock;
                cmd.Parameters.Add("@Arrived", OdbcType.NChar, 8).Value = obj.Arrived;
                cmd.Parameters.Add("@TrailerType", OdbcType.NChar, 10).Value = obj.TrailerType;
                cmd.Parameters.Add("@ProNo", OdbcType.Int).Value = Utilities.getInteger(obj.ProNo);

                cmd.ExecuteNonQuery();
            } catch (Exception ex) {
                result = ex.Message;
            } finally {
                if (cmd != null) cmd.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Same bindings as UpdateProData but with ProNo first, following the placeholder order of
        /// GetInsertDockProDataSQL. Reordering either side would put values into the wrong columns.
        /// </summary>
        private string InsertProData(OdbcConnection conn, DockProObj obj) {
            string result = null;
            OdbcCommand cmd = null;

            try {
                string strSql = DockProData.GetInsertDockProDataSQL();
                cmd = new OdbcCommand(strSql, conn);
                cmd.Parameters.Add("@ProNo", OdbcType.Int).Value = Utilities.getInteger(obj.ProNo);
                cmd.Parameters.Add("@Trip", OdbcType.Int).Value = Utilities.getInteger(obj.Trip);
                cmd.Parameters.Add("@Orgtrm", OdbcType.Int).Value = Utilities.getInteger(obj.Orgtrm);
                cmd.Parameters.Add("@Destrm", OdbcType.Int).Value = Utilities.getInteger(obj.Destrm);
                cmd.Parameters.Add("@Trailer", OdbcType.NChar, 16).Value = obj.Trailer;
                cmd.Parameters.Add("@ShpName", OdbcType.NChar, 60).Value = obj.ShpName;
                cmd.Parameters.Add("@ShpAddr", OdbcType.NChar, 60).Value = obj.ShpAddr;
                cmd.Parameters.Add("@ShpCity", OdbcType.NChar, 30).Value = obj.ShpCity;
                cmd.Parameters.Add("@ShpProv", OdbcType.NChar, 30).Value = obj.ShpProv;
                cmd.Parameters.Add("@ConName", OdbcType.NChar, 60).Value = obj.ConName;
                cmd.Parameters.Add("@ConAddr", OdbcType.NChar, 60).Value = obj.ConAddr;
                cmd.Parameters.Add("@ConCity", OdbcType.NChar, 30).Value = obj.ConCity;
                cmd.Parameters.Add("@ConProv", OdbcType.NChar, 30).Value = obj.ConProv;
                cmd.Parameters.Add("@Skids", OdbcType.Int).Value = Utilities.getInteger(obj.Skids);
                cmd.Parameters.Add("@Pieces", OdbcType.Int).Value = Utilities.getInteger(obj.Pieces);
                cmd.Parameters.Add("@Weight", OdbcType.Int).Value = Utilities.getInteger(obj.Weight);
                cmd.Parameters.Add("@Qty", OdbcType.Int).Value = Utilities.getInteger(obj.Qty);
                cmd.Parameters.Add("@Note", OdbcType.NChar, 100).Value = obj.Note;
                cmd.Parameters.Add("@Uom", OdbcType.NChar, 10).Value = obj.Uom;
                cmd.Parameters.Add("@Branch", OdbcType.NChar, 10).Value = obj.Branch;
                cmd.Parameters.Add("@Door", OdbcType.NChar, 16).Value = obj.Door;
                cmd.Parameters.Add("@Rock", OdbcType.NChar, 16).Value = obj.Rock;
                cmd.Parameters.Add("@Arrived", OdbcType.NChar, 8).Value = obj.Arrived;
                cmd.Parameters.Add("@TrailerType", OdbcType.NChar, 10).Value = obj.TrailerType;

                cmd.ExecuteNonQuery();
            }catch (Exception ex) {
                result = ex.Message;
            } finally {
                if (cmd != null) cmd.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Writes one log row for an upload: the request text, phone, user and a save stamp, plus
        /// upload flags chosen by mode. Returns null or the logged exception message. A null data
        /// throws on Length and lands in the catch.
        /// </summary>
        private string InsertDockWalkJson(OdbcConnection conn, string proNo, string phone, string user, string data, int mode) {
            string result = null;
            OdbcCommand cmd = null;

            try {
                string jsonData = data;
                // Cut to the 1000 characters the JSON parameter allows, so a 1500-character
                // request keeps only its first 1000.
                if (data.Length > 1000) jsonData = data.Substring(0, 1000);
                // One clock read feeds every stamp, so the save and upload dates and times are
                // identical. The yyyyMMdd and HHmmss patterns give the 8 and 6 characters the
                // parameters declare.
                DateTime dt = DateTime.Now;
                string day1 = dt.ToString("yyyyMMdd");
                string time1 = dt.ToString("HHmmss");

                // The SQL text depends on mode, and the parameters added below must match its
                // placeholders in number and order.
                string strSql = DockProData.GetSaveDockProDataSQL(mode);
                cmd = new OdbcCommand(strSql, conn);
                cmd.Parameters.Add("@MU_ProNo", OdbcType.Int).Value = Utilities.getInteger(proNo);
                cmd.Parameters.Add("@MU_JSON", OdbcType.NVarChar, 1000).Value = jsonData;
                cmd.Parameters.Add("@MU_Phone", OdbcType.NChar, 16).Value = phone;
                cmd.Parameters.Add("@MU_User", OdbcType.NVarChar, 50).Value = user;
                cmd.Parameters.Add("@MU_SaveDate", OdbcType.NChar, 8).Value = day1;
                cmd.Parameters.Add("@MU_SaveTime", OdbcType.NChar, 6).Value = time1;
                // Mode 0 adds no flag parameters, mode 1 adds the Ms flag with its date and time,
                // and mode 2 adds both the Ms and As sets. Any other mode binds like 0.
                if (mode == 1) {
                    cmd.Parameters.Add("@MU_UpMsFlag", OdbcType.NChar, 1).Value = "1";
                    cmd.Parameters.Add("@MU_UpMsDate", OdbcType.NChar, 8).Value = day1;
                    cmd.Parameters.Add("@MU_UpMsTime", OdbcType.NChar, 6).Value = time1;
                } else if (mode == 2) {
                    cmd.Parameters.Add("@MU_UpMsFlag", OdbcType.NChar, 1).Value = "1";
                    cmd.Parameters.Add("@MU_UpMsDate", OdbcType.NChar, 8).Value = day1;
                    cmd.Parameters.Add("@MU_UpMsTime", OdbcType.NChar, 6).Value = time1;
                    cmd.Parameters.Add("@MU_UpAsFlag", OdbcType.NChar, 1).Value = "1";
                    cmd.Parameters.Add("@MU_UpAsDate", OdbcType.NChar, 8).Value = day1;
                    cmd.Parameters.Add("@MU_UpAsTime", OdbcType.NChar, 6).Value = time1;
                }

                cmd.ExecuteNonQuery();
            } catch (Exception ex) {
                result = ex.Message;
                Log.WriteLog("Error(mode=" + mode + "): (Save JSON data error) " + result);
            } finally {
                if (cmd != null) cmd.Dispose();
            }

            return result;
        }

        #endregion

        #region Select Item
        /// <summary>
        /// Opens its own connection, inserts one entry and closes it. Returns null on success, the
        /// insert's message when the statement fails, or the exception message when opening fails.
        /// </summary>
        public string AddSelectItemMngData(SelectItemObj obj) {
            string result = null;
            OdbcConnection conn = null;

            try {
                conn = new OdbcConnection(connStr);
                conn.Open();

                result = InsertSelectItemMngData(conn, obj);
                if (result != null) {
                    Log.WriteLog("Error: (Insert Select Item) " + result);
                }
            } catch (Exception ex) {
                result = ex.Message;
                Log.WriteLog("Error: (Open DB) " + ex.Message);
            } finally {
                if (conn != null) conn.Close();
            }

            return result;
        }

        private string InsertSelectItemMngData(OdbcConnection conn, SelectItemObj obj) {
            string result = null;
            OdbcCommand cmd = null;

            try {
                // The five parameters are bound by position, in the order the insert SQL lists its
                // placeholders.
                string strSql = DockProData.GetInsertSelectItemMngSQL();
                cmd = new OdbcCommand(strSql, conn);
                cmd.Parameters.Add("@List_Id", OdbcType.Int).Value = Utilities.getInteger(obj.ListId);
                cmd.Parameters.Add("@Data_Nm", OdbcType.NChar, 60).Value = obj.DataName;
                cmd.Parameters.Add("@Name_En", OdbcType.NChar, 30).Value = obj.NameEn;
                cmd.Parameters.Add("@Name_Fr", OdbcType.NChar, 30).Value = obj.NameFr;
                cmd.Parameters.Add("@AddDate", OdbcType.NChar, 60).Value = obj.AddDate;

                cmd.ExecuteNonQuery();
            } catch (Exception ex) {
                result = ex.Message;
            } finally {
                if (cmd != null) cmd.Dispose();
            }

            return result;
        }
        #endregion

        #region signal through, 2019/3/1

        /// <summary>
        /// The record itself is uploaded through DockDbMsVt, and this method only logs the request.
        /// mode becomes 1 when that upload returns null and stays 0 otherwise. The log row is
        /// written either way.
        /// </summary>
        public string UploadDataVt(string phone, string data, DockProObj obj, string user) {
            string result = null;
            int mode = 0;

            DockDbMsVt db = new DockDbMsVt();
            // Stamps are taken before the upload, so the logged upload time marks when the attempt
            // started. day2 and time2 stay empty, which is harmless because mode is only ever 0 or
            // 1 here.
            DateTime dt = DateTime.Now;
            string day1 = dt.ToString("yyyyMMdd");
            string time1 = dt.ToString("HHmmss");
            string day2 = "", time2 = "";
            string dbResult = db.UploadDockData(obj, user);
            if (dbResult == null) {                
                mode = 1; //success
            }
                OdbcConnection conn = null;

                try {
                    conn = new OdbcConnection(connStr);
                    conn.Open();

                    result = InsertDockWalkJson(conn, obj.ProNo, phone, user, data, mode, day1, time1, day2, time2);
                } catch (Exception ex) {
                    result = ex.Message;
                    Log.WriteLog("Error: (UploadProData) " + ex.Message);
                } finally {
                    if (conn != null) conn.Close();
                }

            // Concatenation turns null parts into nothing. Two successes therefore give an empty
            // string rather than null, and a single failure gives just that failure's message.
            return dbResult + result;
        }

        /// <summary>
        /// Same as the shorter overload, except that the upload stamps come from the caller
        /// (day1/time1 for Ms, day2/time2 for As). The save stamp is still read from the clock
        /// here.
        /// </summary>
        private string InsertDockWalkJson(OdbcConnection conn, string proNo, string phone, string user, string data, int mode, string day1, string time1, string day2, string time2) {
            string result = null;
            OdbcCommand cmd = null;

            try {
                string jsonData = data;
                if (data.Length > 1000) jsonData = data.Substring(0, 1000);
                DateTime dt = DateTime.Now;
                string day0 = dt.ToString("yyyyMMdd");
                string time0 = dt.ToString("HHmmss");

                string strSql = DockProData.GetSaveDockProDataSQL(mode);
                cmd = new OdbcCommand(strSql, conn);
                cmd.Parameters.Add("@MU_ProNo", OdbcType.Int).Value = Utilities.getInteger(proNo);
                cmd.Parameters.Add("@MU_JSON", OdbcType.NVarChar, 1000).Value = jsonData;
                cmd.Parameters.Add("@MU_Phone", OdbcType.NChar, 16).Value = phone;
                cmd.Parameters.Add("@MU_User", OdbcType.NVarChar, 50).Value = user;
                cmd.Parameters.Add("@MU_SaveDate", OdbcType.NChar, 8).Value = day0;
                cmd.Parameters.Add("@MU_SaveTime", OdbcType.NChar, 6).Value = time0;
                if (mode == 1) {
                    cmd.Parameters.Add("@MU_UpMsFlag", OdbcType.NChar, 1).Value = "1";
                    cmd.Parameters.Add("@MU_UpMsDate", OdbcType.NChar, 8).Value = day1;
                    cmd.Parameters.Add("@MU_UpMsTime", OdbcType.NChar, 6).Value = time1;
                } else if (mode == 2) {
                    cmd.Parameters.Add("@MU_UpMsFlag", OdbcType.NChar, 1).Value = "1";
                    cmd.Parameters.Add("@MU_UpMsDate", OdbcType.NChar, 8).Value = day1;
                    cmd.Parameters.Add("@MU_UpMsTime", OdbcType.NChar, 6).Value = time1;
                    cmd.Parameters.Add("@MU_UpAsFlag", OdbcType.NChar, 1).Value = "1";
                    cmd.Parameters.Add("@MU_UpAsDate", OdbcType.NChar, 8).Value = day2;
                    cmd.Parameters.Add("@MU_UpAsTime", OdbcType.NChar, 6).Value = time2;
                }

                cmd.ExecuteNonQuery();
            } catch (Exception ex) {
                result = ex.Message;
                Log.WriteLog("Error(mode=" + mode + "): (Save JSON data error) " + result);
            } finally {
                if (cmd != null) cmd.Dispose();
            }

            return result;
        }

        #endregion
    }
}
