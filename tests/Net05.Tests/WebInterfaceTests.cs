using System.IO;
using Aisino.FTaxBase;
using calnoro;
using Xunit;
using static Net05.Tests.Host;

namespace Net05.Tests
{
    public class WebInterfaceTests
    {
        /// <summary>
        /// The taxpayer number from the shipped data that Reset copies into Bin.
        /// </summary>
        private const string Taxpayer = "110101000000001";

        [Fact]
        public void ReturnRequestCarriesTheDeviceAndThePaddedVolume()
        {
            Reset();
            // Number "123" is padded to eight digits, giving "00000123". Buffer {1, 2, 3} goes out
            // as base64 "AQID".
            var volume = new UnlockInvoice { Kind = "0", TypeCode = "1100162130", Number = "123", Count = 25, Buffer = new byte[] { 1, 2, 3 } };
            var request = WebInterface.CreateReturnInput(volume, 1);
            Assert.Equal(Taxpayer, Text(request, "FPXT/INPUT/NSRSBH"));
            Assert.Equal("1", Text(request, "FPXT/INPUT/PROTOCOL"));
            // HASH is always nine digits.
            Assert.Matches("^[0-9]{9}$", Text(request, "FPXT/INPUT/HASH"));
            Assert.Equal("00000123", Text(request, "//THJS/QSHM"));
            Assert.Equal("25", Text(request, "//THJS/FPFS"));
            Assert.Equal("AQID", Text(request, "//THJS/FLAG"));
            // Without a Buffer there is no request, only null.
            volume.Buffer = null;
            Assert.Null(WebInterface.CreateReturnInput(volume, 1));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void ReturnReplyIsConfirmedOnTheDevice(int buffVersion)
        {
            Reset();
            bool isDeviceError;
            string msg;
            Assert.True(WebInterface.ParseReturnOutput(Xml("<FPXT><OUTPUT><CODE>0000</CODE><MESS/><FPJJSMW>AQID</FPJJSMW></OUTPUT></FPXT>"), buffVersion, out isDeviceError, out msg));
            Assert.False(isDeviceError);
            // Code 0000 with an empty FPJJSMW is a device error for both buffer versions.
            Assert.False(WebInterface.ParseReturnOutput(Xml("<FPXT><OUTPUT><CODE>0000</CODE><MESS/><FPJJSMW></FPJJSMW></OUTPUT></FPXT>"), buffVersion, out isDeviceError, out msg));
            Assert.True(isDeviceError);
            Assert.Equal("确认数据无效", msg);
        }

        [Fact]
        public void ReturnReplyWithAnErrorCodeGivesItsMessage()
        {
            bool isDeviceError;
            string msg;
            // A code other than 0000 is not a device error, and its MESS is passed on as given.
            Assert.False(WebInterface.ParseReturnOutput(Xml("<FPXT><OUTPUT><CODE>0005</CODE><MESS>无可退回发票</MESS></OUTPUT></FPXT>"), 1, out isDeviceError, out msg));
            Assert.False(isDeviceError);
            Assert.Equal("无可退回发票", msg);
        }

        [Fact]
        public void AddressRequestCarriesTheTaxpayer()
        {
            Reset();
            Assert.Equal(Taxpayer, Text(WebInterface.CreateAddressInfoInput(), "FPXT/INPUT/NSRSBH"));
        }

        [Theory]
        [InlineData("0000", "CTAIS2.0", true)]
        [InlineData("0000", "JS", true)]
        [InlineData("0000", "CTAIS", false)]
        [InlineData("0001", "JS", false)]
        public void AdminTypeIsSavedOnlyForCtais20AndJs(string code, string zglx, bool saved)
        {
            Reset();
            var reply = Xml("<FPXT><OUTPUT><CODE>" + code + "</CODE><MESS/><ZGLX>" + zglx + "</ZGLX></OUTPUT></FPXT>");
            // Saved only when the code is 0000 and ZGLX is CTAIS2.0 or JS. Plain CTAIS is not
            // saved.
            Assert.Equal(saved, WebInterface.ParseGetAdminTypeOutput(reply));
            Assert.Equal(saved, File.Exists(Path.Combine(Bin, "AdminType.xml")));
        }

        [Fact]
        public void AdminCheckDownloadsOnlyAMissingFile()
        {
            Reset();
            string existing = Path.Combine(Bin, "existing");
            Directory.CreateDirectory(existing);
            // Any existing AdminType.xml counts, whatever its content, so nothing is downloaded.
            File.WriteAllText(Path.Combine(existing, "AdminType.xml"), "<FPXT/>");
            // With the authority records gone, a folder that lacks the file cannot get it and
            // gives false.
            File.Delete(Path.Combine(Bin, "authority.xml"));
            Assert.True(ApplyAdmin.ApplyAdminCheck(existing));
            Assert.False(ApplyAdmin.ApplyAdminCheck(Bin));
            Reset();
            Assert.True(ApplyAdmin.ApplyAdminCheck(Bin));
            Assert.Equal("CTAIS2.0", Text(Xml(File.ReadAllText(Path.Combine(Bin, "AdminType.xml"))), "//ZGLX"));
        }
    }
}
