/*
 * Checks sign-in through DockLogInOut.Check and the refuse-reason list from Log. A good sign-in
 * answers OK with the branch as its only Detail and adds one device-history row for the phone,
 * without storing the password there. A wrong password gives NG with the phone message. An empty
 * cell number, a checksum that does not fit, or a cell number with no checksum part gives NG with
 * a format message.
 */
using DockWalkLib.com;
using DockWalkLib.data;
using Xunit;

namespace DockWalkLib.Tests
{
    public class LogInOutTests
    {
        /// <summary>
        /// Each field is encrypted under a key made from its own size, here 512, so Data only
        /// decrypts when it is read with that size.
        /// </summary>
        private static readonly string Data = Phone.Encrypt(512, "JSMITH,pass123,1");

        [Fact]
        public void CheckSignsTheUserInWithTheBranchAndKeepsTheDevice()
        {
            // Counting before and after keeps the test valid however many history rows earlier
            // runs already added for this phone.
            long before = System.Convert.ToInt64(Phone.Scalar("Brims", "SELECT COUNT(*) FROM dbo.MDeviceHx WHERE Phone=?", "4165550123"));
            Result re = new DockLogInOut().Check(Phone.CellNo, Phone.App, Data);
            Assert.Equal("OK", re.Title);
            Assert.Equal(new[] { "TOR" }, re.Detail);
            Assert.Equal(before + 1, System.Convert.ToInt64(Phone.Scalar("Brims", "SELECT COUNT(*) FROM dbo.MDeviceHx WHERE Phone=?", "4165550123")));
            // No device-history row may hold the plain password.
            Assert.Equal(0L, System.Convert.ToInt64(Phone.Scalar("Brims", "SELECT COUNT(*) FROM dbo.MDeviceHx WHERE Password=?", "pass123")));
        }

        [Fact]
        public void CheckRefusesAWrongPassword()
        {
            Result re = new DockLogInOut().Check(Phone.CellNo, Phone.App, Phone.Encrypt(512, "JSMITH,wrong,1"));
            Assert.Equal("NG", re.Title);
            Assert.Equal(new[] { "Your phone is invalid." }, re.Detail);
        }

        [Fact]
        public void CheckRefusesACheckSumThatDoesNotFitThePhone()
        {
            // Same phone as Phone.CellNo but checksum 31 instead of 32, which Check rejects as a
            // format problem rather than an invalid phone.
            string cellNo = Phone.Encrypt(256, "4165550123,1234") + "," + Phone.Encrypt(128, "31,10");
            Result re = new DockLogInOut().Check(cellNo, Phone.App, Data);
            Assert.Equal("NG", re.Title);
            Assert.Equal(new[] { "Data Format Issue" }, re.Detail);
        }

        [Fact]
        public void CheckRefusesAnEmptyCellNumber()
        {
            Result re = new DockLogInOut().Check("", "app", "data");
            Assert.Equal("NG", re.Title);
            Assert.Equal(new[] { "Empty Cell Number." }, re.Detail);
        }

        [Fact]
        public void CheckRefusesACellNumberWithoutItsCheckSum()
        {
            // A single value with no comma, so the checksum part after the comma is missing.
            Result re = new DockLogInOut().Check("bm8gY29tbWE=", "app", "data");
            Assert.Equal("NG", re.Title);
            Assert.Equal(new[] { "Data Format Issue" }, re.Detail);
        }

        [Fact]
        public void RefuseReasonsAreTheThirtyCodes()
        {
            string[] reasons = new Log().GetRefuseReasons();
            Assert.Equal(30, reasons.Length);
            // Each reason is one comma-joined line of code, English text and French text.
            Assert.Equal("APU,ALREADY PICKED UP,P/U DEJA RAMASSE", reasons[0]);
        }
    }
}
