using Xunit;
using static Net05.Tests.Host;

namespace Net05.Tests
{
    public class FpslTests
    {
        [Fact]
        public void EInvoicesGetANewApplicationNumber()
        {
            Reset();
            var reply = Xml(new Net05().FPSL("<INPUT><TYPE>026</TYPE><SLSL>5</SLSL></INPUT>"));
            Assert.Equal("0000", Text(reply, "//CODE"));
            Assert.Equal("0", Text(reply, "//SQZT"));
            Assert.Equal("1", Text(reply, "//SLXH"));
        }
    }
}
