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
            Phone = "";
            User = "";
            Branch = "";

            string App_MG_ID = "";

            Result re = new Result();
            string err = null;
            Key k = new Key();

            if (string.IsNullOrEmpty(CellNo))
            {
                re.Title = "NG";
                re.Detail.Add("Empty Cell Number.");
                return re;
            }

            string[] a1Arr = CellNo.Split(',');
            if (a1Arr.Length == 2)
            {
                String a2 = k.Decryption(256, a1Arr[0]);
                String a3 = k.Decryption(128, a1Arr[1]);
                String[] a2Arr = a2.Split(',');
                String[] a3Arr = a3.Split(',');
                if (a2Arr.Length == 2 && a3Arr.Length == 2)
                {
                    if (Utilities.getInteger(a3Arr[0]) == Utilities.GetSum(a2Arr[0]) && Utilities.getInteger(a3Arr[1]) == Utilities.GetSum(a2Arr[1]))
                    {
                        Phone = a2Arr[0];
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


            string a4 = k.Decryption(256, app);
            String[] a4Arr = a4.Split(',');
            if (a4Arr.Length == 2)
            {
                App_MG_ID = a4Arr[1];
            }
            else
            {
                err = "Data Format Issue";
                re.Title = "NG";
                re.Detail.Add(err);
                return re;
            }


            string sql = "SELECT A.ID,A.MG_ID,A.Name,A.Branch FROM MinovioMobile.dbo.MUser AS A LEFT JOIN MinovioMobile.dbo.MAppMng AS B ON A.MG_ID=B.MG_ID WHERE Phone='" + Phone.Replace("'", "''") + "' AND B.Name='" + App_MG_ID.Replace("'", "''") + "'";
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
                User = dt.Rows[0]["Name"].ToString().TrimEnd();
                Branch = dt.Rows[0]["Branch"].ToString().TrimEnd();

                return re;
            }
        }
    }
}
