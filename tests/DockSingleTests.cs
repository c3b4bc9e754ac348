/*
 * Checks DockProcess's single-Pro jobs against the seeded database, using the encrypted cell
 * number and app that Phone builds. A lookup answers OK with one JSON Detail, or NG with a message
 * when the Pro# has no record. A phone that is not registered is refused before the job runs.
 * Saving a Pro writes its location and a JSON log row, and JSON that does not parse gives an Error
 * Title.
 */
using DockWalkLib.com;
using DockWalkLib.data;
using Xunit;

namespace DockWalkLib.Tests
{
    public class DockSingleTests
    {
        [Fact]
        public void GetDockSingleGivesThePro()
        {
            Result re = new DockProcess().GetDockSingle(Phone.CellNo, Phone.App, "12345678");
            Assert.Equal("OK", re.Title);
            // The only Detail is one JSON object, which Json.GetDetailObj turns back into a
            // DockProObj.
            DockProObj pro = new Json().GetDetailObj(Assert.Single(re.Detail));
            Assert.Equal("12345678", pro.ProNo);
            Assert.Equal("4521", pro.Trip);
            Assert.Equal("ACME PARTS", pro.ShpName);
            Assert.Equal("MTL", pro.Destrm);
        }

        [Fact]
        public void GetDockSingleSaysWhenTheProIsNotThere()
        {
            Result re = new DockProcess().GetDockSingle(Phone.CellNo, Phone.App, "404");
            Assert.Equal("NG", re.Title);
            Assert.Equal(new[] { "The Pro# 404 is not existing in system." }, re.Detail);
        }

        [Fact]
        public void AnUnknownPhoneIsRefusedBeforeTheJob()
        {
            // Another phone number with its own checksum passes the format check, so the refusal
            // comes from the phone not being known.
            string cellNo = Phone.Encrypt(256, "5145550000,1234") + "," + Phone.Encrypt(128, "25,10");
            Result re = new DockProcess().GetDockSingle(cellNo, Phone.App, "12345678");
            Assert.Equal("NG", re.Title);
            Assert.Equal(new[] { "Your phone is invalid." }, re.Detail);
        }

        [Fact]
        public void SetDockSingleRecordsTheProLocation()
        {
            string json = "{\"ProNo\":\"55500001\",\"Destrm\":\"MTL\",\"ShpName\":\"ACME PARTS\",\"Qty\":\"3\",\"Uom\":\"SKID\",\"Door\":\"D12\"}";
            Result re = new DockProcess().SetDockSingle(Phone.CellNo, Phone.App, json);
            Assert.Equal("OK", re.Title);
            Assert.Equal(new[] { "OK" }, re.Detail);
            // The four columns are joined with || so that one scalar checks them all; branch and
            // updater are not in the sent JSON, so they come from the caller's phone and sign-in.
            Assert.Equal("D12|3|TOR|JSMITH", Phone.Scalar("vDispatch",
                "SELECT PLDoor||'|'||PLQty||'|'||PLBranch||'|'||PLUpdatedBy FROM dbo.vProLocation WHERE PLPro=?", 55500001));
            // The save also leaves a row in MDockWalkJson for the Pro with MU_UpMsFlag set to 1.
            Assert.Equal("1", Phone.Scalar("Brims", "SELECT MU_UpMsFlag FROM dbo.MDockWalkJson WHERE MU_ProNo=?", 55500001));
        }

        [Fact]
        public void SetDockSingleGivesErrorForJsonThatDoesNotParse()
        {
            // Only the Title and a single Detail line are asserted, not the Detail's wording.
            Result re = new DockProcess().SetDockSingle(Phone.CellNo, Phone.App, "{bad");
            Assert.Equal("Error", re.Title);
            Assert.Single(re.Detail);
        }
    }
}
