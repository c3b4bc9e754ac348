/*
 * Entry point for the dock operations. Each of the four methods first validates the caller with
 * DockUser.CheckUser and, only when Title is exactly OK, hands the data string to DockSingle or
 * DockTrailer. When the check fails, its own Result is returned unchanged, so callers see its
 * failure message. Single-pro calls get the phone from the check, and SetDockSingle also gets the
 * user name and branch; trailer calls use none of these values.
 */
namespace DockWalkLib.data
{
    public class DockProcess
    {
        //***********************************
        public com.Result GetDockSingle(string CellNo, string app, string data)
        {
            com.Result result;

            string branch;
            string phone;
            string name;
            DockUser user = new DockUser();
            result = user.CheckUser(CellNo, app, out phone, out name, out branch);
            if (result.Title == "OK")
            {
                DockSingle dock = new DockSingle();
                dock.Phone = phone;
                // The check's Result is replaced here, so its details do not reach the caller.
                result = dock.GetResult(data);
            }

            return result;
        }
        //************************************
        public com.Result SetDockSingle(string CellNo, string app, string data)
        {
            com.Result result;

            string branch;
            string phone;
            string name;
            DockUser user = new DockUser();
            result = user.CheckUser(CellNo, app, out phone, out name, out branch);
            if (result.Title == "OK")
            {
                DockSingle dock = new DockSingle();
                dock.Phone = phone;
                // The name and branch found by the check travel with the update.
                result = dock.SetResult(data, name, branch);
            }

            return result;
        }
        //***********************************
        public com.Result GetDockTrailer(string CellNo, string app, string data)
        {
            com.Result result;

            string branch;
            string phone;
            string name;
            DockUser user = new DockUser();
            result = user.CheckUser(CellNo, app, out phone, out name, out branch);
            if (result.Title == "OK")
            {
                DockTrailer dock = new DockTrailer();
                result = dock.GetResult(data);
            }

            return result;
        }
        //************************************
        public com.Result SetDockTrailer(string CellNo, string app, string data)
        {
            com.Result result;

            string branch;
            string phone;
            string name;
            DockUser user = new DockUser();
            result = user.CheckUser(CellNo, app, out phone, out name, out branch);
            if (result.Title == "OK")
            {
                DockTrailer dock = new DockTrailer();
                result = dock.SetResult(data);
            }

            return result;
        }
    }
}
