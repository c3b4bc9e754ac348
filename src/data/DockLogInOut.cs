/*
 * Authenticates a device from three encrypted strings and records the login. Check decrypts the
 * phone, app and data arguments with Encryption.Keys.Key and rejects the phone unless its check
 * numbers match digit sums. It then looks the user up in the user table joined to the app table,
 * inserts a device history row and returns the user's branch in Detail. Every failure sets Title
 * to NG and returns at once with one message. SqlText escapes each value placed into the two SQL
 * texts.
 */
using System;
using System.Data;
using System.Text;
using Encryption.Keys;
using DockWalkLib.com;

namespace DockWalkLib.data
{
    public class DockLogInOut
    {
        //******************************
        public com.Result Check(string CellNo, string app, string data)
        {
            string Cell_No = "";
            string AppCode = "";
            string Name = "";
            string Pass = "";
            int GPSOn = 0; //GPS Enable Switch ( 0:disable 1:Enable )

            com.Result result = new com.Result();
            string mError = null;

            if (string.IsNullOrEmpty(CellNo))
            {
                result.Title = "NG";
                result.Detail.Add("Empty Cell Number.");
                return result;
            }

            Encryption.Keys.Key key = new Key();
            //phone
            string[] arrCell = CellNo.Split(',');
            // CellNo must be two encrypted parts joined by a comma. Anything else fails with the
            // same format message used by the later steps.
            if (arrCell.Length == 2)
            {
                string CellDecrypt = key.Decryption(256, arrCell[0]);
                string EncryptNum = key.Decryption(128, arrCell[1]);
                // The first part decrypts to two comma-separated values and the second part to
                // their two check numbers.
                string[] arrDecrypt = CellDecrypt.Split(',');
                string[] arrNum = EncryptNum.Split(',');
                if (arrDecrypt.Length == 2 && arrNum.Length == 2)
                {
                    // Each check number must equal the digit sum of its value, so the value
                    // 5551234 needs 25 (5+5+5+1+2+3+4). Non-digits add 0, and an unreadable check
                    // number reads as 0. Only the first value is kept as the phone.
                    if (Utilities.getInteger(arrNum[0]) == Utilities.GetSum(arrDecrypt[0]) &&
                        Utilities.getInteger(arrNum[1]) == Utilities.GetSum(arrDecrypt[1]))
                    {
                        Cell_No = arrDecrypt[0];
                    }
                    else
                    {
                        mError = "Data Format Issue";
                        result.Title = "NG";
                        result.Detail.Add(mError);
                        return result;
                    }
                }
                else
                {
                    mError = "Data Format Issue";
                    result.Title = "NG";
                    result.Detail.Add(mError);
                    return result;
                }
            }
            else
            {
                mError = "Data Format Issue";
                result.Title = "NG";
                result.Detail.Add(mError);
                return result;
            }

            //AppCode
            string AppDecrypt = key.Decryption(256, app);
            string[] arrAppCode = AppDecrypt.Split(',');
            if (arrAppCode.Length == 2)
            {
                // The first field is discarded; the app code is the second field.
                AppCode = arrAppCode[1];
            }
            else
            {
                mError = "Data Format Issue";
                result.Title = "NG";
                result.Detail.Add(mError);
                return result;
            }

            //Data
            string dataDecrypt = key.Decryption(512, data);
            string[] arrData = dataDecrypt.Split(',');
            if (arrData.Length == 3)
            {
                Name = arrData[0];
                Pass = arrData[1];
                // A GPS flag that is not a number reads as 0.
                GPSOn = Utilities.getInteger(arrData[2]);
            }
            else
            {
                mError = "Data Format Issue";
                result.Title = "NG";
                result.Detail.Add(mError);
                return result;
            }

            string branch = "";

            // Needs a match on phone, name, password and app name. Only the first row returned is
            // used.
            string mySQL = "SELECT A.ID,A.MG_ID,A.Name,A.Branch FROM MinovioMobile.dbo.MUser AS A" +
                        " LEFT JOIN MinovioMobile.dbo.MAppMng AS B ON A.MG_ID=B.MG_ID" +
                        " WHERE A.Phone='" + SqlText(Cell_No) + "' AND A.Name='" + SqlText(Name) + "'" +
                        " AND A.Password='" + SqlText(Pass) + "' AND B.Name='" + SqlText(AppCode) + "'";

            DbProcess db = new DbProcess();
            DataTable dt;
            mError = db.GetData(Utilities.GetConnString("Brims", "Driver={SQL Server};Server=db-server.example;Database=Brims;UID=db_user;PWD=<password>;"), mySQL, out dt);
            if (mError != null)//DB error
            {
                result.Title = "NG";
                result.Detail.Add(mError);
                return result;
            }

            // No matching row means the phone, credentials or app were not recognised, and all of
            // these cases share one message.
            if (dt == null || dt.Rows.Count == 0)
            {
                result.Title = "NG";
                result.Detail.Add("Your phone is invalid.");
                return result;
            }
            const string MU_ID = "ID";
            string mu_ID = dt.Rows[0][MU_ID].ToString();
            branch = dt.Rows[0]["Branch"].ToString();

            System.Text.StringBuilder SQL = new StringBuilder(16);
            SQL.Append("INSERT INTO MinovioMobile.dbo.MDeviceHx (MU_ID,Name,Password,Phone,LastUpdate,Status) VALUES (");
            SQL.Append("'");
            SQL.Append(SqlText(mu_ID));
            SQL.Append("',");
            SQL.Append("'");
            SQL.Append(SqlText(Name));
            SQL.Append("',");
            SQL.Append("'");
            // The Password column receives an empty string, not the password.
            SQL.Append("',");
            SQL.Append("'");
            SQL.Append(SqlText(Cell_No));
            SQL.Append("',");
            SQL.Append("'");
            // LastUpdate is stored as UTC time, formatted as text.
            SQL.Append(System.DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
            SQL.Append("',");
            SQL.Append("'");
            // Status holds the GPS flag value.
            SQL.Append(GPSOn);
            SQL.Append("')");
            string sql = SQL.ToString();
            mError = db.SetData(Utilities.GetConnString("Brims", "Driver={SQL Server};Server=db-server.example;Database=Brims;UID=db_user;PWD=<password>;"), sql);
            if (mError != null)//DB error
            {
                result.Title = "NG";
                result.Detail.Add(mError);
                return result;
            }
            // On success Detail holds just the branch, and Title is left at the Result default.
            result.Detail.Add(branch);
            return result;
        }
        //******************************
        private static string SqlText(string value)
        {
            // Doubles single quotes so a value stays inside its quoted literal; for example, it's
            // becomes it''s. Null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
