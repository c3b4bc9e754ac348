/*
 * Serves two requests keyed by a pro number and reports each through a Result. GetResult reads the
 * pro's header from PDVILIB.BLPROHPF over the AS400 connection and returns it as a JSON string.
 * SetResult deserialises a JSON DockProObj, fills defaults, stamps the branch and hands it to
 * DockDbMs.UploadDataVt with Phone and the user. Phone must be set before SetResult is called,
 * because it is passed through unchanged.
 */
using System;
using System.Data;

using DockWalkLib.com;

namespace DockWalkLib.data
{
    public class DockSingle
    {
        private string _phone;

        public string Phone { get => _phone; set => _phone = value; }

        public Result GetResult(string data)
        {
            Result re = new Result();

            // A null pro number falls through as null, so the concatenated query compares BHPRO#
            // with an empty literal.
            string proNo = data == null ? null : data.Replace("'", "''");
            string sqlStr = "SELECT * FROM PDVILIB.BLPROHPF WHERE BHPRO#='" + proNo + "'";

            DbProcess db = new DbProcess();
            string err = db.GetData(DockDbAs.connStr,sqlStr, out DataTable dt);

            if (err == null)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    DockDbAs dda = new DockDbAs();
                    // Only the first matching row is used, even when several are returned.
                    DockProObj dpo = dda.GetProObjHeader(dt.Rows[0]);
                    Json j = new Json();
                    string jStr = j.GetObjectString(dpo);

                    re.Detail.Add(jStr);
                }
                else
                {
                    // An empty result is reported as "NG", the same title used for a query error.
                    re.Title = "NG";
                    re.Detail.Add("The Pro# " + data + " is not existing in system.");
                }

            }
            else
            {
                re.Title = "NG";
                re.Detail.Add(err);
            }

            return re;
        }

        public Result SetResult(string data, string user, string branch)
        {
            Result re = new Result();

            try
            {
                string fDat = data;

                // The '#' signs are replaced only in the copy being deserialised. The original
                // data string, '#' included, is what goes to UploadDataVt.
                if (data.Contains("#"))
                {
                    fDat = fDat.Replace("#", " ");
                }

                System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                DockProObj dpo = serializer.Deserialize<DockProObj>(fDat);


                // These eleven fields become empty strings when absent from the JSON. Others such
                // as Trailer, Qty and Trip may remain null.
                if (dpo.Door == null) dpo.Door = "";
                if (dpo.Rock == null) dpo.Rock = "";
                if (dpo.Note == null) dpo.Note = "";
                if (dpo.Uom == null) dpo.Uom = "";
                if (dpo.ShpName == null) dpo.ShpName = "";
                if (dpo.ConName == null) dpo.ConName = "";
                if (dpo.ConAddr == null) dpo.ConAddr = "";
                if (dpo.ConCity == null) dpo.ConCity = "";
                if (dpo.ConProv == null) dpo.ConProv = "";
                if (dpo.Arrived == null) dpo.Arrived = "";
                if (dpo.Destrm == null) dpo.Destrm = "";
                
                // The branch argument always overrides any Branch value in the JSON.
                dpo.Branch = branch;

                DockDbMs ddm = new DockDbMs();
                string err = ddm.UploadDataVt(Phone,data, dpo, user);

                if (String.IsNullOrEmpty(err))
                {
                    re.Title = "OK";
                    re.Detail.Add("OK");
                }
                else
                {
                    re.Title = "Error";
                    re.Detail.Add(err);
                }
            }
            catch (Exception ex)
            {
                re.Title = "Error";
                re.Detail.Add(ex.Message);
            }

            return re;
        }
    }
}
