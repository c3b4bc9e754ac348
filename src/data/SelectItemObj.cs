/*
 * Holds five string values, ListId, DataName, NameEn, NameFr and AddDate, each backed by a private
 * field. It has no logic.
 */
using System.Web;

using DockWalkLib.com;

namespace DockWalkLib.data
{
    class SelectItemObj
    {
        private string _listId;
        private string _dataName;
        private string _nameEn;
        private string _nameFr;
        /// <summary>
        /// AddDate is kept as a string, so no date format is checked here.
        /// </summary>
        private string _addDate;

        public string ListId { get => _listId; set => _listId = value; }
        public string DataName { get => _dataName; set => _dataName = value; }
        public string NameEn { get => _nameEn; set => _nameEn = value; }
        public string NameFr { get => _nameFr; set => _nameFr = value; }
        public string AddDate { get => _addDate; set => _addDate = value; }
    }
}
