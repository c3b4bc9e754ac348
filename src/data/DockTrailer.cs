/*
 * Reads and writes trailer records. GetResult loads the rows for one trailer number with a
 * parameterised query and serializes them through Json. SetResult takes a JSON array of
 * DockProObj, builds select, insert and update SQL for each record through DockProData, and runs
 * the batch with DbProcess.SetData. Failures are reported in the Result, with Title NG from
 * GetResult and Error from SetResult.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Web.Script.Serialization;

namespace DockWalkLib.data
{
    public class DockTrailer
    {
        //***********************************
        public com.Result GetResult(string data)
        {
            com.Result result = new com.Result();

            DataTable dt = new DataTable();
            try
            {
                using (OdbcConnection conn = new OdbcConnection(DockDbMs.connStr))
                using (OdbcCommand cmd = new OdbcCommand("SELECT * FROM MinovioMobile.dbo.MDockTrailer WHERE DDT_STD_TRAILER=?", conn))
                {
                    // A null trailer number is sent as DBNull, and an SQL equality test against
                    // NULL matches no row.
                    cmd.Parameters.Add("@DDT_STD_TRAILER", OdbcType.NVarChar, 16).Value = (object)data ?? DBNull.Value;
                    conn.Open();
                    using (OdbcDataReader reader = cmd.ExecuteReader())
                    {
                        dt.Load(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                result.Title = "NG";
                result.Detail.Add(ex.Message);
                return result;
            }

            Json j = new Json();
            List<DockProObj> list = j.GetDetails(dt);
            // A null list is treated as an unknown trailer, and the trailer number is echoed in
            // the message.
            if (list != null)
            {
                result.Detail.Add(j.GetObjectString(list));
            }
            else
            {
                result.Title = "NG";
                result.Detail.Add("The Trailer# " + data + " is not existing in system.");
            }

            return result;       
        }
        //************************************
        public com.Result SetResult(string data)
        {
            com.Result result = new com.Result();

            try
            {
                List<DockProObj> pros = new JavaScriptSerializer().Deserialize<List<DockProObj>>(data);
                List<DbProObject> list = new List<DbProObject>();
                foreach (DockProObj obj in pros)
                {
                    DbProObject dbo = new DbProObject();
                    dbo.SelectSql = DockProData.GetDockProDataSQL(obj);
                    dbo.InsertSql = DockProData.GetInsertDockProDataSQL(obj);
                    dbo.UpdateSql = DockProData.GetUploadDockProDataSQL(obj);
                    list.Add(dbo);
                }

                // SetData returns one entry per failure. An empty list means every record was
                // written, so Detail gets OK.
                List<string> errors = new DbProcess().SetData(DockDbMs.connStr, list);
                if (errors.Count == 0)
                {
                    result.Detail.Add("OK");
                }
                else
                {
                    result.Title = "Error";
                    result.Detail.AddRange(errors);
                }
            }
            catch (Exception ex)
            {
                // Catches malformed JSON and any failure while building or running the SQL.
                result.Title = "Error";
                result.Detail.Add(ex.Message);
            }

            return result;
        }
    }
}
