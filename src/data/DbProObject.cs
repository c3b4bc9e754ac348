/*
 * Carries the select, insert and update SQL built for one record, as handed to DbProcess.SetData.
 */
namespace DockWalkLib.data
{
    public class DbProObject
    {
        public string SelectSql { get; set; }
        public string InsertSql { get; set; }
        public string UpdateSql { get; set; }
    }
}
