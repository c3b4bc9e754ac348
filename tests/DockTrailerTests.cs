/*
 * Checks DockProcess's trailer jobs, which carry lists of Pros rather than one. A lookup returns
 * every Pro on the trailer as one JSON array Detail, and an unknown trailer gives NG with a
 * message. Saving the same list twice first inserts and then updates the same Pros, and JSON that
 * does not parse gives Error.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using DockWalkLib.com;
using DockWalkLib.data;
using Xunit;

namespace DockWalkLib.Tests
{
    public class DockTrailerTests
    {
        [Fact]
        public void GetDockTrailerGivesTheTrailersPros()
        {
            Result re = new DockProcess().GetDockTrailer(Phone.CellNo, Phone.App, "TR1001");
            Assert.Equal("OK", re.Title);
            // The single Detail is a JSON array, read back with JavaScriptSerializer into
            // DockProObj rows.
            List<DockProObj> pros = new JavaScriptSerializer().Deserialize<List<DockProObj>>(Assert.Single(re.Detail));
            // Pro numbers are sorted before comparing, because the order the rows come back in is
            // not part of the check.
            Assert.Equal(new[] { "70000001", "70000002" }, pros.Select(p => p.ProNo).OrderBy(p => p));
            Assert.All(pros, p => Assert.Equal("TR1001", p.Trailer));
        }

        [Fact]
        public void GetDockTrailerSaysWhenTheTrailerIsNotThere()
        {
            Result re = new DockProcess().GetDockTrailer(Phone.CellNo, Phone.App, "TR404");
            Assert.Equal("NG", re.Title);
            Assert.Equal(new[] { "The Trailer# TR404 is not existing in system." }, re.Detail);
        }

        [Fact]
        public void SetDockTrailerInsertsNewProsThenUpdatesThem()
        {
            // Both Pros share trailer TR2002 and door D1.
            string json = "[{\"ProNo\":\"71000001\",\"Orgtrm\":\"010\",\"Trailer\":\"TR2002\",\"Door\":\"D1\"},"
                + "{\"ProNo\":\"71000002\",\"Orgtrm\":\"010\",\"Trailer\":\"TR2002\",\"Door\":\"D1\"}]";
            Result re = new DockProcess().SetDockTrailer(Phone.CellNo, Phone.App, json);
            Assert.Equal("OK", re.Title);
            Assert.Equal(new[] { "OK" }, re.Detail);

            // Resending the same two Pros with door D9 must update the rows, not add to them: the
            // trailer still counts 2, and MIN and MAX of Door are both D9 only if every row
            // changed.
            re = new DockProcess().SetDockTrailer(Phone.CellNo, Phone.App, json.Replace("D1", "D9"));
            Assert.Equal("OK", re.Title);
            Assert.Equal("2|D9|D9", Phone.Scalar("Brims",
                "SELECT COUNT(*)||'|'||MIN(Door)||'|'||MAX(Door) FROM dbo.MDockPro WHERE Trailer=?", "TR2002"));
        }

        [Fact]
        public void SetDockTrailerGivesErrorForJsonThatDoesNotParse()
        {
            Result re = new DockProcess().SetDockTrailer(Phone.CellNo, Phone.App, "[{bad");
            Assert.Equal("Error", re.Title);
            Assert.Single(re.Detail);
        }
    }
}
