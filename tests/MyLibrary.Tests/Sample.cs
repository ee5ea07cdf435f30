/*
 * Supplies fixtures for the XmlHelper tests: a fixed config document, a temp-file writer, a helper
 * preloaded with that document, and two formatters that turn a node's child names or a mapping
 * into one comma-joined string to compare. Each Write or Helper call builds a fresh file or
 * helper.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using MyLibrary.XmlHelper;

namespace MyLibrary.Tests
{
    /// <summary>
    /// The document the XmlHelper tests work on, and texts of a node's children and of a
    /// mapping to compare.
    /// </summary>
    internal static class Sample
    {
        public const string Xml =
            "<config version=\"1\">\n" +
            "  <db name=\"main\" user=\"sa\"><host>localhost</host><port>5432</port></db>\n" +
            "  <item id=\"a\">one</item>\n" +
            "  <item id=\"b\">two</item>\n" +
            "</config>\n";

        // A numbered name before the names it could be taken for.
        public const string Numbered = "<r><x1>0</x1><x>1</x><x>2</x></r>";

        public static string Write(string xml = Xml)
        {
            // GetTempFileName creates an empty file with a unique name, which the text then
            // overwrites; nothing here deletes it.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, xml);
            return path;
        }

        public static XmlDOMHelper Helper()
        {
            XmlDOMHelper helper = new XmlDOMHelper();
            helper.CreateDocumentFromText(Xml);
            return helper;
        }

        public static string Names(XmlNode node)
        {
            List<string> names = new List<string>();
            foreach (XmlNode child in node.ChildNodes)
                names.Add(child.Name);
            return string.Join(",", names);
        }

        public static string Format(StringDictionary mapping)
        {
            List<string> keys = new List<string>();
            foreach (string key in mapping.Keys)
                keys.Add(key);
            // StringDictionary hands back keys lowercased and in hash order, so an ordinal sort
            // keeps the text stable: keys b and a give "a=…,b=…".
            keys.Sort(StringComparer.Ordinal);
            return string.Join(",", keys.ConvertAll(key => key + "=" + mapping[key]));
        }
    }
}
