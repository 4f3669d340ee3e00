using System.IO;
using System.Xml;
using Aisino.Framework.Plugin.Core.Util;
using Xunit;
using static Net05.Tests.Host;

namespace Net05.Tests
{
    public class FpslTests
    {
        /// <summary>
        /// Builds the INPUT with TYPE and SLSL. The count goes in as text, so values outside the
        /// range, such as "101", reach the check.
        /// </summary>
        private static string Fpsl(string type, string count)
        {
            return new Net05().FPSL("<INPUT><TYPE>" + type + "</TYPE><SLSL>" + count + "</SLSL></INPUT>");
        }

        [Fact]
        public void EInvoicesGetANewApplicationNumber()
        {
            Reset();
            // The clock is fixed so the slsj attribute can be compared exactly. 143000 is
            // 14:30:00, which shows that the hour is not cut to a 12-hour clock.
            PropertyUtil.SetProperty("TaxCard.Clock", "20161201143000");
            var reply = Xml(Fpsl("026", "5"));
            Assert.Equal("0000", Text(reply, "//CODE"));
            Assert.Equal("0", Text(reply, "//SQZT"));
            Assert.Equal("1", Text(reply, "//SLXH"));
            // The request time is sent on the 24-hour clock.
            Assert.Equal("20161201143000", ((XmlElement)Authority().SelectSingleNode("//application")).GetAttribute("slsj"));
        }

        [Fact]
        public void HxKindGivesTheAuthorityReply()
        {
            Reset();
            // The "2" kind returns the authority's whole FPXT reply, not a short reply of its own.
            var reply = Xml(Fpsl("2", "7"));
            Assert.Equal("FPXT", reply.DocumentElement.Name);
            Assert.Equal("0000", Text(reply, "FPXT/OUTPUT/CODE"));
            Assert.Equal("1", Text(reply, "//SLXH"));
        }

        [Fact]
        public void RefusalsGive9999WithTheAuthorityMessage()
        {
            Reset();
            // 101 is one past the 1 to 100 range that the message names.
            var overLimit = Xml(Fpsl("2", "101"));
            Assert.Equal("9999", Text(overLimit, "//CODE"));
            Assert.Equal("申领数量须为1至100的整数", Text(overLimit, "//MESS"));
            // "009" is matched by its code in the HX list but goes to the ZC channel, which doesn't grant it.
            var notGranted = Xml(Fpsl("009", "1"));
            Assert.Equal("9999", Text(notGranted, "//CODE"));
            Assert.Equal("未核定该发票种类", Text(notGranted, "//MESS"));
            // A refused request leaves no application in the authority records.
            Assert.Null(Authority().SelectSingleNode("//application"));
        }

        [Fact]
        public void InputWithoutTypeOrCountGivesTheEmpty9999Reply()
        {
            Reset();
            var reply = Xml(new Net05().FPSL("<INPUT><TYPE>026</TYPE></INPUT>"));
            Assert.Equal("9999", Text(reply, "//CODE"));
            // With SLSL missing, MESS is empty rather than absent.
            Assert.Equal(string.Empty, Text(reply, "//MESS"));
        }

        [Fact]
        public void TypeKeywordsPickTheKindSent()
        {
            Reset();
            // This call records applications[0]. The order asserted below depends on this call
            // coming first.
            Fpsl("2", "1");
            var freight = Xml(Fpsl("1", "1"));
            // "1" finds the 2008 kind and is then applied for on the HX channel, as "2" is.
            Assert.Equal("0000", Text(freight, "FPXT/OUTPUT/CODE"));
            var applications = Authority().SelectNodes("//application");
            Assert.Equal("2", ((XmlElement)applications[0]).GetAttribute("fpzl"));
            Assert.Equal("009", ((XmlElement)applications[1]).GetAttribute("fpzl"));
        }

        [Fact]
        public void KindWithoutKeywordIsMatchedByItsCode()
        {
            Reset();
            var records = Authority();
            // Adds a ZC kind that has no keyword, so it can only be matched by its fpzl code. The
            // file must be saved before FPSL reads it.
            var roll = records.CreateElement("kind");
            roll.SetAttribute("channel", "ZC");
            roll.SetAttribute("fpzl", "025");
            roll.SetAttribute("name", "增值税普通发票(卷票)");
            roll.SetAttribute("code", "12");
            roll.SetAttribute("limit", "50");
            records.SelectSingleNode("//taxpayer").AppendChild(roll);
            records.Save(Path.Combine(Bin, "authority.xml"));
            Assert.Equal("00", Text(Xml(Fpsl("025", "3")), "//returnCode"));
            Assert.Equal("025", ((XmlElement)Authority().SelectSingleNode("//application")).GetAttribute("fpzl"));
            // A card authorized for roll invoices alone still fetches the ZC list.
            foreach (string flag in new[] { "ISZYFP", "ISPTFP", "ISHY", "ISPTFPDZ" })
            {
                PropertyUtil.SetProperty("TaxCard.QYLX." + flag, "false");
            }
            PropertyUtil.SetProperty("TaxCard.QYLX.ISPTFPJSP", "true");
            Assert.Equal("00", Text(Xml(Fpsl("025", "3")), "//returnCode"));
        }

        [Fact]
        public void AgentModeSendsTheStoredExecutive()
        {
            Reset();
            var records = Authority();
            // A root zglx of CTAIS makes the application carry the stored executive, with ID kind
            // 10.
            records.DocumentElement.SetAttribute("zglx", "CTAIS");
            records.Save(Path.Combine(Bin, "authority.xml"));
            Fpsl("026", "1");
            var normal = (XmlElement)Authority().SelectSingleNode("//application");
            Assert.Equal("10", normal.GetAttribute("zjlx"));
            Assert.Equal("张三", normal.GetAttribute("jbrxm"));
            // Reset restores the shipped authority records and removes any AdminType.xml written
            // by the first part of the test.
            Reset();
            Fpsl("026", "1");
            Assert.True(File.Exists(Path.Combine(Bin, "AdminType.xml")));
            Fpsl("2", "1");
            // With no stored kind, the selected ID kind (the first) gives the code on both channels.
            PropertyUtil.SetProperty("Aisino.Fwkp.Fplygl.WLSL_5.ExcutiveIDKind", string.Empty);
            Fpsl("2", "1");
            Fpsl("026", "1");
            // This covers all four applications sent since the Reset, on both channels, with and
            // without a stored ID kind.
            foreach (XmlElement agent in Authority().SelectNodes("//application"))
            {
                Assert.Equal("201", agent.GetAttribute("zjlx"));
                Assert.Equal("110101198001010011", agent.GetAttribute("zjhm"));
                Assert.Equal("李四", agent.GetAttribute("jbrxm"));
            }
        }

        [Fact]
        public void UnreachableAuthorityFallsBackToTheCachedList()
        {
            Reset();
            // With no authority records and no cached list, the kind list cannot be fetched at
            // all.
            File.Delete(Path.Combine(Bin, "authority.xml"));
            Assert.Equal("领票类型拉取错误", Text(Xml(Fpsl("026", "1")), "//MESS"));
            Reset();
            // This first successful call leaves the cached list that the next call falls back on.
            Fpsl("026", "1");
            File.Delete(Path.Combine(Bin, "authority.xml"));
            // The cached list lets the kind be chosen; only the application itself then fails to send.
            Assert.Equal("无法连接税务机关", Text(Xml(Fpsl("026", "1")), "//MESS"));
        }
    }
}
