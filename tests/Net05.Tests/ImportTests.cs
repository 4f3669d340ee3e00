using System.IO;
using System.Linq;
using System.Reflection;
using Aisino.Framework.Plugin.Core.Util;
using Xunit;
using static Net05.Tests.Host;

namespace Net05.Tests
{
    public class ImportTests
    {
        /// <summary>
        /// The file sits beside the Net05 assembly, not in Bin, so Reset leaves it alone. Each test
        /// deletes it first.
        /// </summary>
        private static readonly string Dataset = Path.Combine(Path.GetDirectoryName(typeof(Net05).Assembly.Location), "AutoImport_026.xml");

        [Fact]
        public void ResponseWWritesTheDatasetBesideNet05()
        {
            File.Delete(Dataset);
            Assert.Equal("OK", new Net05().ResponseW("026", "DZFP", "/in", "/bk", "/hx", "5", false));
            var dataset = new System.Xml.XmlDocument();
            dataset.Load(Dataset);
            // Field order as listed. UsePolling is written as "False" or "True".
            Assert.Equal("026|DZFP|/in|/bk|/hx|False|5", string.Join("|", new[] { "FPLX", "ZYFPLX", "DRpath", "BFpath", "HXpath", "UsePolling", "Interval" }
                .Select(name => Text(dataset, "Dataset/" + name))));
            new Net05().ResponseW("026", "DZFP", "/in", "/bk", "/hx", "5", true);
            dataset.Load(Dataset);
            Assert.Equal("True", Text(dataset, "Dataset/UsePolling"));
        }

        [Fact]
        public void ResponseWRefusesAnIntervalBelowOneSecond()
        {
            File.Delete(Dataset);
            // Zero is refused before anything is written, so no dataset file exists afterwards.
            Assert.Equal("轮询间隔必须为大于0的整数秒", new Net05().ResponseW("026", "DZFP", "/in", "/bk", "/hx", "0", true));
            Assert.False(File.Exists(Dataset));
        }

        [Fact]
        public void SetAutoImportStoresTheFoldersInTheHostSettings()
        {
            Reset();
            Assembly.Load("Aisino.Fwkp.BusinessObject");
            Assembly.Load("Aisino.Fwkp.Fptk");
            // The four values map in order to DRPath, BFPath, HXPath and Interval under the FPLX
            // key.
            Assert.Equal("导入路径设置成功", new Net05().SetAutoImport("DZFP", new[] { "/in", "/bk", "/hx", "5" }));
            Assert.Equal("/in", PropertyUtil.GetValue("ImportSet.DZFP.DRPath"));
            Assert.Equal("/bk", PropertyUtil.GetValue("ImportSet.DZFP.BFPath"));
            Assert.Equal("/hx", PropertyUtil.GetValue("ImportSet.DZFP.HXPath"));
            Assert.Equal("5", PropertyUtil.GetValue("ImportSet.DZFP.Interval"));
        }
    }
}
