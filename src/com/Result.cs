/*
 * Carries an outcome as a Title string and a list of Detail strings. A new instance starts with
 * Title "OK" and an empty, non-null Detail list.
 */
using System.Collections.Generic;

namespace DockWalkLib.com
{
    public class Result
    {
        private string _title;
        private List<string> _detail;

        public string Title { get => _title; set => _title = value; }
        public List<string> Detail { get => _detail; set => _detail = value; }

        public Result()
        {
            Title = "OK";
            Detail = new List<string>();
        }
    }
}
