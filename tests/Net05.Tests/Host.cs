using System;
using System.IO;
using System.Xml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Net05.Tests
{
    /// <summary>
    /// The host's Bin/ folder beside the tests, laid anew from the shipped data.
    /// </summary>
    internal static class Host
    {
        public static readonly string Bin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bin");

        public static void Reset()
        {
            if (Directory.Exists(Bin))
            {
                Directory.Delete(Bin, true);
            }
            Directory.CreateDirectory(Bin);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")))
            {
                File.Copy(file, Path.Combine(Bin, Path.GetFileName(file)));
            }
        }

        /// <summary>
        /// The tax authority's records, to read or to change and save back.
        /// </summary>
        public static XmlDocument Authority()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(Bin, "authority.xml"));
            return doc;
        }

        public static XmlDocument Xml(string text)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(text);
            return doc;
        }

        public static string Text(XmlDocument doc, string xpath)
        {
            return doc.SelectSingleNode(xpath).InnerText;
        }
    }
}
