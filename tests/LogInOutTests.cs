using DockWalkLib.com;
using DockWalkLib.data;
using Xunit;

namespace DockWalkLib.Tests
{
    public class LogInOutTests
    {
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
            Result re = new DockLogInOut().Check("bm8gY29tbWE=", "app", "data");
            Assert.Equal("NG", re.Title);
            Assert.Equal(new[] { "Data Format Issue" }, re.Detail);
        }

        [Fact]
        public void RefuseReasonsAreTheThirtyCodes()
        {
            string[] reasons = new Log().GetRefuseReasons();
            Assert.Equal(30, reasons.Length);
            Assert.Equal("APU,ALREADY PICKED UP,P/U DEJA RAMASSE", reasons[0]);
        }
    }
}
