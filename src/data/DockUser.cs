/*
 * Checks that a device and an app are registered before a user is identified. CellNo holds two
 * encrypted, comma-separated parts. Each part is decrypted with Key.Decryption and must split into
 * exactly two values. Every value in the first part must give, through Utilities.GetSum, the
 * number held in the matching slot of the second part; only then is the first value accepted as
 * the phone. The app string is decrypted the same way and its second field becomes the app code.
 * Phone and app code select a user row from MinovioMobile, and that row supplies User and Branch.
 */
using System;
using System.Data;
using Encryption.Keys;
using DockWalkLib.com;

namespace DockWalkLib.data
{
    class DockUser
    {
        public Result CheckUser(string CellNo,string app,out string Phone,out string User,out string Branch)
        {
            // The out values start empty, so every early return leaves them blank unless Phone was
            // already set.
            Phone = "";
            User = "";
            Branch = "";

            string appCode = "";

            Result re = new Result();
            string err = null;
            Key key = new Key();

            if (string.IsNullOrEmpty(CellNo))
            {
                re.Title = "NG";
                re.Detail.Add("Empty Cell Number.");
                return re;
            }

            string[] arrCell = CellNo.Split(',');
            if (arrCell.Length == 2)
            {
                // The first part is decrypted with argument 256 and the second with 128. Each
                // result is split on commas and checked for exactly two fields.
                String cellDecrypt = key.Decryption(256, arrCell[0]);
                String encryptNum = key.Decryption(128, arrCell[1]);
                String[] arrDecrypt = cellDecrypt.Split(',');
                String[] arrNum = encryptNum.Split(',');
                if (arrDecrypt.Length == 2 && arrNum.Length == 2)
                {
                    // Both pairs must match, for example the sum of the phone value against the
                    // first number, or the phone is rejected as "Data Format Issue".
                    if (Utilities.getInteger(arrNum[0]) == Utilities.GetSum(arrDecrypt[0]) && Utilities.getInteger(arrNum[1]) == Utilities.GetSum(arrDecrypt[1]))
                    {
                        // Phone is assigned here, before the app check. If a later step fails, the
                        // caller still receives Phone while User and Branch stay empty.
                        Phone = arrDecrypt[0];
                    }
                    else
                    {
                        err = "Data Format Issue";
                        re.Title = "NG";
                        re.Detail.Add(err);
                        return re;
                    }
                }
                else
                {
                    err = "Data Format Issue";
                    re.Title = "NG";
                    re.Detail.Add(err);
                    return re;
                }
            }
            else
            {
                err = "Data Format Issue";
                re.Title = "NG";
                re.Detail.Add(err);
                return re;
            }


            string appDecrypt = key.Decryption(256, app);
            String[] arrAppCode = appDecrypt.Split(',');
            if (arrAppCode.Length == 2)
            {
                // Only the second comma field of the decrypted app string is used as the app code.
                appCode = arrAppCode[1];
            }
            else
            {
                err = "Data Format Issue";
                re.Title = "NG";
                re.Detail.Add(err);
                return re;
            }


            // The WHERE condition on B.Name removes rows with no MAppMng match, so this LEFT JOIN
            // returns only users whose MG_ID has an app of that name.
            string sql = "SELECT A.ID,A.MG_ID,A.Name,A.Branch FROM MinovioMobile.dbo.MUser AS A LEFT JOIN MinovioMobile.dbo.MAppMng AS B ON A.MG_ID=B.MG_ID WHERE Phone='" + Phone.Replace("'", "''") + "' AND B.Name='" + appCode.Replace("'", "''") + "'";
            DbProcess db = new DbProcess();
            err = db.GetData(Utilities.GetConnString("Brims", "Driver={SQL Server};Server=db-server.example;Database=Brims;UID=<user>;PWD=<password>;"), sql, out DataTable dt);

            if (err != null)
            {
                re.Title = "NG";
                re.Detail.Add(err);
                return re;
            }

            if (dt == null || dt.Rows.Count == 0)
            {
                re.Title = "NG";
                re.Detail.Add("Your phone is invalid.");
                return re;
            }
            else
            {
                // The first row wins when several match. Title remains the default "OK".
                User = dt.Rows[0]["Name"].ToString().TrimEnd();
                Branch = dt.Rows[0]["Branch"].ToString().TrimEnd();

                return re;
            }
        }
    }
}
