/*
 * Produces SQL text for the MinovioMobile.dbo.MDockPro, MinovioMobile.dbo.MDockWalkJson and
 * Brims.dbo.SelectItemMng tables. Nothing is executed here. Some builders embed DockProObj values
 * as quoted literals. Others emit positional "?" placeholders, and the caller must bind parameters
 * in the exact column order written in each statement.
 */
using System.Linq;
using System.Text;
using DockWalkLib.com;

namespace DockWalkLib.data
{
    class DockProData
    {
        public static string[] FIELD_NAME = { "", "" };
        public static int[] FIELD_TYPE = { 0, 1 };
        public static int[] FIELD_LEN = { 0, 1 };

        /// <summary>
        /// Selects by both ProNo and Orgtrm, whereas the literal update matches on ProNo alone.
        /// </summary>
        public static string GetDockProDataSQL(DockProObj obj)
        {
            string sqlStr = "";

            sqlStr = "SELECT * FROM MinovioMobile.dbo.MDockPro WHERE ProNo='" + sqlQuote(obj.ProNo) + "' AND Orgtrm='" + sqlQuote(obj.Orgtrm) + "'";

            return sqlStr;
        }

        /// <summary>
        /// Takes any object, converts it with ToString and doubles single quotes. Null returns
        /// null, which StringBuilder.Append adds as nothing, so a null field becomes the empty
        /// literal ''.
        /// </summary>
        private static string sqlQuote(object value)
        {
            if (value == null) return null;

            return value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Lists 24 columns and appends 24 values in the same order. Every value, including Skids,
        /// Pieces and Weight, is written as a quoted string literal, so the column order and the
        /// value order must be changed together.
        /// </summary>
        public static string GetInsertDockProDataSQL(DockProObj obj)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO MinovioMobile.dbo.MDockPro ");
            sb.Append("(ProNo,Trip,Orgtrm,Destrm,Trailer,ShpName,");
            sb.Append("ShpAddr,ShpCity,ShpProv,ConName,ConAddr,");
            sb.Append("ConCity,ConProv,Skids,Pieces,Weight,Qty,");
            sb.Append("Note,Uom,Branch,Door,Rock,Arrived,TrailerType) ");
            sb.Append("VALUES ('");
            sb.Append(sqlQuote(obj.ProNo));
            sb.Append("','");

            sb.Append(sqlQuote(obj.Trip));
            sb.Append("','");
            sb.Append(sqlQuote(obj.Orgtrm));
            sb.Append("','");
            sb.Append(sqlQuote(obj.Destrm));
            sb.Append("','");
            sb.Append(sqlQuote(obj.Trailer));
            sb.Append("','");

            sb.Append(sqlQuote(obj.ShpName));
            sb.Append("','");
            sb.Append(sqlQuote(obj.ShpAddr));
            sb.Append("','");
            sb.Append(sqlQuote(obj.ShpCity));
            sb.Append("','");
            sb.Append(sqlQuote(obj.ShpProv));
            sb.Append("','");

            sb.Append(sqlQuote(obj.ConName));
            sb.Append("','");
            sb.Append(sqlQuote(obj.ConAddr));
            sb.Append("','");
            sb.Append(sqlQuote(obj.ConCity));
            sb.Append("','");
            sb.Append(sqlQuote(obj.ConProv));
            sb.Append("','");

            sb.Append(sqlQuote(obj.Skids));
            sb.Append("','");
            sb.Append(sqlQuote(obj.Pieces));
            sb.Append("','");
            sb.Append(sqlQuote(obj.Weight));
            sb.Append("','");
            sb.Append(sqlQuote(obj.Qty));
            sb.Append("','");

            sb.Append(sqlQuote(obj.Note));
            sb.Append("','");
            sb.Append(sqlQuote(obj.Uom));
            sb.Append("','");
            sb.Append(sqlQuote(obj.Branch));
            sb.Append("','");
            sb.Append(sqlQuote(obj.Door));
            sb.Append("','");

            sb.Append(sqlQuote(obj.Rock));
            sb.Append("','");
            sb.Append(sqlQuote(obj.Arrived));
            sb.Append("','");
            sb.Append(sqlQuote(obj.TrailerType));
            sb.Append("')");

            string sqlStr = sb.ToString();

            return sqlStr;
        }

        /// <summary>
        /// Sets the 23 non-key columns from obj as quoted literals. Only ProNo is matched, so every
        /// MDockPro row with that pro number is overwritten whatever its Orgtrm.
        /// </summary>
        public static string GetUploadDockProDataSQL(DockProObj obj)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("UPDATE MinovioMobile.dbo.MDockPro SET ");
            sb.Append("Trip='");
            sb.Append(sqlQuote(obj.Trip));
            sb.Append("',");
            sb.Append("Orgtrm='");
            sb.Append(sqlQuote(obj.Orgtrm));
            sb.Append("',");
            sb.Append("Destrm='");
            sb.Append(sqlQuote(obj.Destrm));
            sb.Append("',");
            sb.Append("Trailer='");
            sb.Append(sqlQuote(obj.Trailer));
            sb.Append("',");

            sb.Append("ShpName='");
            sb.Append(sqlQuote(obj.ShpName));
            sb.Append("',");
            sb.Append("ShpAddr='");
            sb.Append(sqlQuote(obj.ShpAddr));
            sb.Append("',");
            sb.Append("ShpCity='");
            sb.Append(sqlQuote(obj.ShpCity));
            sb.Append("',");
            sb.Append("ShpProv='");
            sb.Append(sqlQuote(obj.ShpProv));
            sb.Append("',");

            sb.Append("ConName='");
            sb.Append(sqlQuote(obj.ConName));
            sb.Append("',");
            sb.Append("ConAddr='");
            sb.Append(sqlQuote(obj.ConAddr));
            sb.Append("',");
            sb.Append("ConCity='");
            sb.Append(sqlQuote(obj.ConCity));
            sb.Append("',");
            sb.Append("ConProv='");
            sb.Append(sqlQuote(obj.ConProv));
            sb.Append("',");

            sb.Append("Skids='");
            sb.Append(sqlQuote(obj.Skids));
            sb.Append("',");
            sb.Append("Pieces='");
            sb.Append(sqlQuote(obj.Pieces));
            sb.Append("',");
            sb.Append("Weight='");
            sb.Append(sqlQuote(obj.Weight));
            sb.Append("',");
            sb.Append("Qty='");
            sb.Append(sqlQuote(obj.Qty));
            sb.Append("',");

            sb.Append("Note='");
            sb.Append(sqlQuote(obj.Note));
            sb.Append("',");
            sb.Append("Uom='");
            sb.Append(sqlQuote(obj.Uom));
            sb.Append("',");
            sb.Append("Branch='");
            sb.Append(sqlQuote(obj.Branch));
            sb.Append("',");
            sb.Append("Door='");
            sb.Append(sqlQuote(obj.Door));
            sb.Append("',");

            sb.Append("Rock='");
            sb.Append(sqlQuote(obj.Rock));
            sb.Append("',");
            sb.Append("Arrived='");
            sb.Append(sqlQuote(obj.Arrived));
            sb.Append("',");
            sb.Append("TrailerType='");
            sb.Append(sqlQuote(obj.TrailerType));
            sb.Append("'");

            sb.Append(" WHERE ProNo='");
            sb.Append(sqlQuote(obj.ProNo));
            sb.Append("'");

            string sqlStr = sb.ToString();

            return sqlStr;
        }

        /// <summary>
        /// The parameterised form of the insert, with 24 placeholders in four groups of six.
        /// Parameters must follow the column list, from ProNo first to TrailerType last.
        /// </summary>
        public static string GetInsertDockProDataSQL()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO MinovioMobile.dbo.MDockPro ");
            sb.Append("(ProNo,Trip,Orgtrm,Destrm,Trailer,ShpName,");
            sb.Append("ShpAddr,ShpCity,ShpProv,ConName,ConAddr,ConCity,");
            sb.Append("ConProv,Skids,Pieces,Weight,Qty,Note,");
            sb.Append("Uom,Branch,Door,Rock,Arrived,TrailerType) ");
            sb.Append("VALUES (?, ?, ?, ?, ?, ? ");
            sb.Append(", ?, ?, ?, ?, ?, ? ");
            sb.Append(", ?, ?, ?, ?, ?, ? ");
            sb.Append(", ?, ?, ?, ?, ?, ?)");

            string sqlStr = sb.ToString();

            return sqlStr;
        }

        /// <summary>
        /// 23 SET placeholders and then a final one for the WHERE clause. When binding, the ProNo
        /// parameter must be added last, after TrailerType.
        /// </summary>
        public static string GetUploadDockProDataSQL()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("UPDATE MinovioMobile.dbo.MDockPro SET ");
            sb.Append("Trip=?,");
            sb.Append("Orgtrm=?,");
            sb.Append("Destrm=?,");
            sb.Append("Trailer=?,");

            sb.Append("ShpName=?,");
            sb.Append("ShpAddr=?,");
            sb.Append("ShpCity=?,");
            sb.Append("ShpProv=?,");

            sb.Append("ConName=?,");
            sb.Append("ConAddr=?,");
            sb.Append("ConCity=?,");
            sb.Append("ConProv=?,");

            sb.Append("Skids=?,");
            sb.Append("Pieces=?,");
            sb.Append("Weight=?,");
            sb.Append("Qty=?,");

            sb.Append("Note=?,");
            sb.Append("Uom=?,");
            sb.Append("Branch=?,");
            sb.Append("Door=?,");

            sb.Append("Rock=?,");
            sb.Append("Arrived=?,");
            sb.Append("TrailerType=?");

            sb.Append(" WHERE ProNo=?");

            string sqlStr = sb.ToString();

            return sqlStr;
        }

        /// <summary>
        /// Only mode 0 gives the six base columns. Mode 1 adds the three MU_UpMs columns, for nine
        /// in total. Any other value, such as 2 or -1, also adds the three MU_UpAs columns, for
        /// twelve.
        /// </summary>
        public static string GetSaveDockProDataSQL(int mode)
        {
            StringBuilder sb = new StringBuilder();
            string sqlStr;

            if (mode == 0)
            {
                sb.Append("INSERT INTO MinovioMobile.dbo.MDockWalkJson ");
                sb.Append("(MU_ProNo,MU_JSON,MU_Phone,MU_User,MU_SaveDate,MU_SaveTime) ");
                sb.Append("VALUES (?, ?, ?, ?, ?, ?)");
            }
            else if (mode == 1)
            {
                sb.Append("INSERT INTO MinovioMobile.dbo.MDockWalkJson ");
                sb.Append("(MU_ProNo,MU_JSON,MU_Phone,MU_User,MU_SaveDate,MU_SaveTime,MU_UpMsFlag,MU_UpMsDate,MU_UpMsTime) ");
                sb.Append("VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)");
            }
            else
            {
                sb.Append("INSERT INTO MinovioMobile.dbo.MDockWalkJson ");
                sb.Append("(MU_ProNo,MU_JSON,MU_Phone,MU_User,MU_SaveDate,MU_SaveTime,MU_UpMsFlag,MU_UpMsDate,MU_UpMsTime,MU_UpAsFlag,MU_UpAsDate,MU_UpAsTime) ");
                sb.Append("VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)");
            }

            sqlStr = sb.ToString();

            return sqlStr;
        }

        /// <summary>
        /// Five placeholders, bound in the order List_Id, Data_Nm, Name_En, Name_Fr, AddDate.
        /// </summary>
        public static string GetInsertSelectItemMngSQL()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO Brims.dbo.SelectItemMng ");
            sb.Append("(List_Id,Data_Nm,Name_En,Name_Fr,AddDate)");
            sb.Append("VALUES (?, ?, ?, ?, ?)");

            string sqlStr = sb.ToString();

            return sqlStr;
        }
    }
}
