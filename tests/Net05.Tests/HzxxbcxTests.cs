using System.IO;
using System.Xml;
using Mono.Data.Sqlite;
using Xunit;
using static Net05.Tests.Host;

namespace Net05.Tests
{
    public class HzxxbcxTests
    {
        private static string Hzxxbcx(string sqbh, string xxbbh)
        {
            return new Net05().Hzxxbcx("<INPUT><SQBH>" + sqbh + "</SQBH><XXBBH>" + xxbbh + "</XXBBH></INPUT>");
        }

        private static string LocalStatus(string sqdh)
        {
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(Bin, "host.db")))
            {
                connection.Open();
                var command = connection.CreateCommand();
                // Reads XXBZT straight from host.db, so local status is checked without going
                // through Net05.
                command.CommandText = "SELECT XXBZT FROM HZXXB WHERE SQDH = @SQDH";
                command.Parameters.AddWithValue("@SQDH", sqdh);
                return (string)command.ExecuteScalar();
            }
        }

        private static string AuthorityState(string xxbbh)
        {
            // The number is pasted into the XPath. The tests pass digits only.
            return ((XmlElement)Authority().SelectSingleNode("//sheet[@xxbbh='" + xxbbh + "']")).GetAttribute("state");
        }

        [Fact]
        public void WithdrawsTheSheetAndMarksItLocally()
        {
            Reset();
            // A successful withdrawal sets the local status to TZD0082 and the authority state to
            // 已撤销.
            Assert.Equal("红字信息表撤销成功！", Hzxxbcx("201612010001", "1101011612000001"));
            Assert.Equal("TZD0082", LocalStatus("201612010001"));
            Assert.Equal("已撤销", AuthorityState("1101011612000001"));
        }

        [Fact]
        public void SheetUsedByARedInvoiceIsNotSent()
        {
            Reset();
            // This sheet is refused before any request is sent, so the authority state stays 有效.
            Assert.Equal("不能撤销该编号红字信息表", Hzxxbcx("201612010002", "1101011612000002"));
            Assert.Equal("有效", AuthorityState("1101011612000002"));
        }

        [Fact]
        public void AuthorityRefusalKeepsTheLocalStatus()
        {
            Reset();
            // An unknown number gets code 02 from the authority, and the local status keeps
            // TZD0000.
            Assert.Equal("红字信息表撤销失败：CODE:02，MESS:未找到该红字信息表", Hzxxbcx("201612010001", "9999"));
            Assert.Equal("TZD0000", LocalStatus("201612010001"));
        }

        [Fact]
        public void InputWithoutNumbersGivesTheExceptionText()
        {
            Reset();
            // A missing XXBBH makes Hzxxbcx return the exception text rather than throw.
            Assert.Contains("NullReferenceException", new Net05().Hzxxbcx("<INPUT><SQBH>201612010001</SQBH></INPUT>"));
        }
    }
}
