using DockWalkLib.com;

namespace DockWalkLib.data
{
    /// <summary>
    /// One pro record as exchanged in JSON. JavaScriptSerializer fills these public fields by name.
    /// </summary>
    public class DockProObj
    {
        public string Orgtrm;       //LocationWhse
        public string Destrm;       //Destination Branch
        public string Trailer;
        public string Trip;
        public string ProNo;
        public string ShpName;      //Entire shipper information as listed on the Shipping Label.
        public string ShpAddr;      //Entire shipper information as listed on the Shipping Label.
        public string ShpCity;      //Entire shipper information as listed on the Shipping Label.
        public string ShpProv;      //2-Letter code as listed on the Shipping Label.
        public string ConName;      //Entire consignee information as listed on the Shipping Label.
        public string ConAddr;      //Entire consignee information as listed on the Shipping Label.
        public string ConCity;      //Entire consignee information as listed on the Shipping Label.
        public string ConProv;      //2-Letter code as listed on the Shipping Label.
        public string Skids;        //Between 1 and 8 characters only. Numeric.
        public string Pieces;       //Between 1 and 12 characters only. Must be numeric.
        public string Weight;
        public string Note;         //less than 200 characters. Appears on the Dockwalk.
        /// <summary>
        /// Parsed with getInteger when stored, so non-numeric text becomes 0.
        /// </summary>
        public string Qty;          //Between 1 and 4 characters only. Must be numeric.
        public string Uom;          //4 characters max. Appears on the Dockwalk.
        public string Door;         //max 20 characters
        /// <summary>
        /// Stored in the PLRack column.
        /// </summary>
        public string Rock;         //max 20 characters
        public string Branch;
        public string Arrived;
        public string TrailerType;

        public DockProObj()
        {
            // These defaults keep the fields non-null when the JSON omits them.
            TrailerType = "";
            Skids = "0";
            Pieces = "0";
            Weight = "0";
        }

    }
}
