/*
 * Converts between dock data and JSON text using JavaScriptSerializer. GetString turns any
 * DataTable into an array of objects keyed by column name. GetObjectString and GetDetailObj
 * serialize arbitrary objects and parse DockProObj. GetDetails maps rows with fixed column names
 * into DockProObj summaries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Script.Serialization;

namespace DockWalkLib.data {
    public class Json {
        /// <summary>
        /// Each row becomes a dictionary from column name to cell value, so a table with no rows
        /// serializes to an empty array.
        /// </summary>
        public string GetString(DataTable dt) {
            var serializer = new JavaScriptSerializer();
            var rows = new List<Dictionary<string, object>>();
            Dictionary<string, object> row;
            foreach (DataRow dr in dt.Rows) {
                row = new Dictionary<string, object>();
                foreach (DataColumn col in dt.Columns) {
                    row.Add(col.ColumnName, dr[col]);
                }
                rows.Add(row);
            }
            var result=serializer.Serialize(rows);
            return result;
        }

        public string GetObjectString(object obj) {
            var serializer = new JavaScriptSerializer();
            var result = serializer.Serialize(obj);
            return result;
        }

        public DockProObj GetDetailObj(string data) {
            var serializer = new JavaScriptSerializer();
            var obj=serializer.Deserialize<DockProObj>(data);
            return obj;
        }

        public List<DockProObj> GetDetails(DataTable dt) {
            // Returns null, not an empty list, when there is nothing to map.
            if (dt == null || dt.Rows.Count == 0) return null;
            List<DockProObj> list = new List<DockProObj>();
            DockProObj obj;
            foreach (DataRow dr in dt.Rows) {
                obj = new DockProObj();
                // A missing column makes the row indexer throw. TrimEnd drops padding from
                // fixed-width text, so a value stored as 'A12   ' becomes 'A12'. A null cell
                // becomes an empty string, because DBNull.ToString returns one.
                obj.Orgtrm = dr["DDT_ORIGIN_TERM"].ToString().TrimEnd();
                obj.Destrm = dr["DDT_DESTINATION_TERM"].ToString().TrimEnd();
                obj.Trailer = dr["DDT_STD_TRAILER"].ToString().TrimEnd();
                obj.Trip = dr["DDT_TRIP_NUMBER"].ToString().TrimEnd();
                obj.ProNo = dr["DDT_PRO_NO"].ToString().TrimEnd();
                obj.ShpName = dr["DDT_SHIPPER_NAME"].ToString().TrimEnd();
                obj.ConName = dr["DDT_CONSIGNEE_NAME"].ToString().TrimEnd();
                obj.Skids = dr["DDT_QTY_SKIDS"].ToString().TrimEnd();
                obj.Pieces = dr["DDT_QTY_PIECES"].ToString().TrimEnd();
                obj.Weight = dr["DDT_WEIGHT"].ToString().TrimEnd();

                list.Add(obj);
            }
            return list;
        }
    }
}
