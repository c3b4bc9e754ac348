/*
 * Holds three string values, ID, Branch and Description, each backed by a private field. It has no
 * logic or validation.
 */
namespace DockWalkLib.data
{
    public class DockBranch
    {
        private string _id;
        private string _branch;
        private string _description;

        public string ID { get => _id; set => _id = value; }
        public string Branch { get => _branch; set => _branch = value; }
        public string Description { get => _description; set => _description = value; }
    }
}
