/*
 * Tests XmlDOMHelper against the sample document, whose content can be read off the assertions. It
 * has a config root with version 1, a db element holding host and port with name and user
 * attributes, and two item elements with ids a and b and texts one and two. The tests cover
 * loading and failed loads, flushing to three kinds of output, node and attribute queries, and
 * name-to-value mappings. They also cover appending text and serialized objects, and removing and
 * updating nodes. The small types declared first serve as objects to serialize.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using MyLibrary.XmlHelper;
using Xunit;

namespace MyLibrary.Tests
{
    /// <summary>
    /// Public fields with defaults, so XmlSerializer writes Host and Port as child elements; the
    /// test expects Port to read 80 after AddNode.
    /// </summary>
    [Serializable]
    public class Endpoint
    {
        public string Host = "localhost";
        public int Port = 80;
    }

    [Serializable]
    public class Setting : SerializableObject
    {
        public string Name = "timeout";
    }

    // No parameterless constructor, so XmlSerializer cannot take it.
    [Serializable]
    public class BrokenSetting : SerializableObject
    {
        public BrokenSetting(int value) { }
    }

    /// <summary>
    /// Read-only properties: the expected output turns the string properties into attributes, a
    /// null Note into an empty attribute and the XmlElement property into a child element, and it
    /// leaves the indexer out.
    /// </summary>
    public class Plain
    {
        public string Name { get { return "cache"; } }
        [XmlElement]
        public int Size { get { return 3; } }
        public string Note { get { return null; } }
        public string this[int index] { get { return "x"; } }
    }

    public class XmlDOMHelperTests
    {
        [Fact]
        public void LoadsFromFileTextAndReaderOrCreatesANewDocument()
        {
            string path = Sample.Write();
            Assert.Equal("config", new XmlDOMHelper(path).GetRoot().Name);
            XmlDOMHelper helper = new XmlDOMHelper();
            using (XmlReader reader = XmlReader.Create(new StringReader(Sample.Xml)))
                helper.CreateDocumentFromText(reader);
            // Three children of config: db and both items.
            Assert.Equal(3, helper.GetChild().Count);
            helper.CreateNewDocument();
            // A new document holds only an XML declaration, so there is no root yet.
            Assert.Equal(XmlNodeType.XmlDeclaration, helper.Doc.FirstChild.NodeType);
            Assert.Null(helper.GetRoot());
        }

        [Fact]
        public void AFailedLoadOrClearLeavesNoDocument()
        {
            XmlDOMHelper helper = Sample.Helper();
            helper.CreateDocumentFromFile(Sample.Write() + ".missing");
            Assert.Null(helper.Doc);
            helper.CreateDocumentFromText(Sample.Xml);
            // A malformed load replaces the previously loaded document with null instead of
            // keeping it.
            helper.CreateDocumentFromText("<config>");
            Assert.Null(helper.Doc);
            helper.CreateDocumentFromText(Sample.Xml);
            helper.ClearDocument();
            Assert.Null(helper.Doc);
            Assert.Null(helper.GetChildMapping());
        }

        [Fact]
        public void FlushWritesToAFileAStreamAndATextWriter()
        {
            XmlDOMHelper helper = Sample.Helper();
            // GetTempFileName makes an empty file that Flush overwrites; reloading it shows the
            // content was written.
            string path = Path.GetTempFileName();
            helper.Flush(path);
            Assert.Equal("localhost", new XmlDOMHelper(path).SelectNodesWithXpath("//host")[0].InnerText);
            MemoryStream stream = new MemoryStream();
            helper.Flush(stream);
            Assert.Contains("<port>5432</port>", Encoding.UTF8.GetString(stream.ToArray()));
            StringWriter writer = new StringWriter();
            helper.Flush(writer);
            Assert.Contains("<item id=\"b\">two</item>", writer.ToString());
        }

        [Fact]
        public void QueriesSelectNodesAndAttributes()
        {
            XmlDOMHelper helper = Sample.Helper();
            XmlNode root = helper.GetRoot();
            XmlNode db = root.FirstChild;
            Assert.Equal(2, helper.GetChild(db).Count);
            // host holds only text, so GetChild gives null for it.
            Assert.Null(helper.GetChild(db.FirstChild));
            Assert.Equal("b", helper.SelectNodesWithString(null, "item", "two")[0].Attributes["id"].Value);
            Assert.Equal("localhost", helper.SelectNodesWithString("db", "host", null)[0].InnerText);
            Assert.Equal(2, helper.SelectNodesWithNode(root, "item", null).Count);
            Assert.Equal("5432", helper.SelectNodesWithXpath(db, "port")[0].InnerText);
            Assert.Equal("sa", helper.GetAttributeWithString(null, new[] { "db" })["user"].Value);
            Assert.Equal("a", helper.GetAttributeWithNode(root, "item")["id"].Value);
            // Index 1 is the second matched id attribute, the one on the b item.
            Assert.Equal("b", helper.GetAttributeWithXpath("//item/@id")[1].Value);
        }

        [Fact]
        public void QueriesGiveNullForAnEmptyNameAndThrowForBadXpath()
        {
            XmlDOMHelper helper = Sample.Helper();
            // A single empty step in the name path is enough to give null.
            Assert.Null(helper.SelectNodesWithString(null, new[] { "db", "" }, null));
            Assert.Null(helper.SelectNodesWithNode(helper.GetRoot(), "", null));
            // A malformed XPath is not caught, so XPathException reaches the caller.
            Assert.Throws<XPathException>(() => helper.SelectNodesWithXpath("//["));
        }

        [Fact]
        public void MappingsNumberDuplicateNamesWithOneCounter()
        {
            XmlDOMHelper helper = Sample.Helper();
            XmlNode db = helper.GetRoot().FirstChild;
            Assert.Equal("db=<host>localhost</host><port>5432</port>,item=one,item1=two",
                Sample.Format(helper.GetChildMapping()));
            Assert.Equal("item=one,item1=two", Sample.Format(helper.GetNodeMappingWithString(null, "item", null)));
            Assert.Equal("port=5432", Sample.Format(helper.GetNodeMappingWithNode(db, "port", null)));
            Assert.Equal("item=one", Sample.Format(helper.GetNodeMappingWithXpath("//item[@id='a']")));
            Assert.Equal("name=main,user=sa", Sample.Format(helper.GetAttributeMappingWithString(null, "db")));
            Assert.Equal("version=1", Sample.Format(helper.GetAttributeMappingWithNode(helper.GetRoot())));
            Assert.Equal("id=a,id1=b", Sample.Format(helper.GetAttributeMappingWithXpath("//item/@id")));

            helper.CreateDocumentFromText("<r><x>1</x><x>2</x><y>3</y><y>4</y></r>");
            // One counter serves all names: the second x takes 1, making x1, and the second y
            // takes the next value, 2, making y2, not y1.
            Assert.Equal("x=1,x1=2,y=3,y2=4", Sample.Format(helper.GetChildMapping()));
            helper.CreateDocumentFromText(Sample.Numbered);
            // Sample.Numbered must give the same mapping here as it does from the navigator and
            // reader helpers.
            Assert.Equal("x=1,x1=0,x2=2", Sample.Format(helper.GetChildMapping()));
        }

        [Fact]
        public void AddNodeAppendsTextAndObjects()
        {
            XmlDOMHelper helper = Sample.Helper();
            Assert.Equal("config", helper.AddNodeWithText("<extra>x</extra>").ParentNode.Name);
            // Unclosed markup adds nothing and gives null.
            Assert.Null(helper.AddNodeWithText("<extra>"));
            helper.AddNode(new Endpoint());
            Assert.Equal("80", helper.SelectNodesWithXpath("/config/Endpoint/Port")[0].InnerText);
            helper.AddNode("/config/db", new Setting());
            Assert.Equal("timeout", helper.SelectNodesWithXpath("/config/db/Setting/Name")[0].InnerText);
            // AddNode takes either a path string or a node as the parent; without one, as in the
            // Endpoint case above, the object goes under the root.
            XmlNode plain = helper.AddNode(helper.GetRoot(), new Plain());
            Assert.Equal("<Plain Name=\"cache\" Note=\"\"><Size>3</Size></Plain>", plain.OuterXml);

            helper.CreateNewDocument();
            // With no root present, the serialized object becomes the root element.
            helper.AddNode(new Plain());
            Assert.Equal("Plain", helper.GetRoot().Name);
        }

        [Fact]
        public void ToXmlStringSerializesOrGivesEmpty()
        {
            Assert.Contains("<Name>timeout</Name>", new Setting().ToXmlString());
            // A serialization failure shows up as an empty string, and AddNode then adds nothing
            // and gives null.
            Assert.Equal(string.Empty, new BrokenSetting(1).ToXmlString());
            Assert.Null(Sample.Helper().AddNode(new BrokenSetting(1)));
        }

        [Fact]
        public void RemoveAllClearsTheDocumentANodeOrAPath()
        {
            XmlDOMHelper helper = Sample.Helper();
            helper.RemoveAll("/config/db");
            // Both db's children and its name and user attributes are gone.
            Assert.Equal("<db></db>", helper.GetRoot().FirstChild.OuterXml);
            helper.RemoveAll(helper.GetRoot());
            Assert.Equal("<config></config>", helper.GetRoot().OuterXml);
            helper.RemoveAll();
            // With no argument, even the root and the declaration go, leaving the document empty.
            Assert.False(helper.Doc.HasChildNodes);
        }

        [Fact]
        public void RemoveTakesNodesByNodePathAndExpressions()
        {
            XmlDOMHelper helper = Sample.Helper();
            Assert.True(helper.Remove("item", RemoveBehavior.Single));
            Assert.True(helper.Remove("/config/db", "port", RemoveBehavior.Single));
            Assert.Equal("host", Sample.Names(helper.GetRoot().FirstChild));
            Assert.True(helper.Remove(helper.GetRoot().FirstChild));
            Assert.Equal("item=two", Sample.Format(helper.GetChildMapping()));
            // A node from another helper's document is not found, so nothing is removed and the
            // call returns false.
            Assert.False(helper.Remove(Sample.Helper().GetRoot().FirstChild));

            helper = Sample.Helper();
            // The predicate matches no item, so Remove reports false even with All.
            Assert.False(helper.Remove("item", null, new[] { "id='z'" }, RemoveBehavior.All));
            Assert.True(helper.Remove("item", "two", new[] { "id='b'" }, RemoveBehavior.Single));
            Assert.Equal("item=one", Sample.Format(helper.GetNodeMappingWithString(null, "item", null)));
            helper.CreateDocumentFromText("<r><a><x/></a><b><a><x/></a></b></r>");
            // The search starts at the given node, so only the x under /r/b/a goes and the one
            // under /r/a stays.
            Assert.True(helper.Remove(helper.SelectNodesWithXpath("/r/b/a")[0], "x", null, null, RemoveBehavior.Single));
            Assert.Equal("<r><a><x /></a><b><a></a></b></r>", helper.GetRoot().OuterXml);
            helper = Sample.Helper();
            // All removes every item, leaving db alone.
            Assert.True(helper.Remove("item", RemoveBehavior.All));
            Assert.Equal("db", Sample.Names(helper.GetRoot()));
        }

        [Fact]
        public void UpdateChangesTextAndAttributes()
        {
            XmlDOMHelper helper = Sample.Helper();
            Assert.True(helper.UpdateText("db/port", "6543"));
            // Empty text is refused, and the port keeps 6543, as checked below.
            Assert.False(helper.UpdateText("db/port", ""));
            Assert.True(helper.UpdateAttribute("db", new[] { "user=admin", "missing=x" }));
            // Only the existing user attribute changes; missing is not added, yet the call still
            // returns true.
            Assert.Equal("name=main,user=admin", Sample.Format(helper.GetAttributeMappingWithString(null, "db")));
            Assert.Equal("6543", helper.SelectNodesWithXpath("//port")[0].InnerText);

            Assert.True(helper.UpdateAttribute(".", "item", new[] { "id=z" }));
            Assert.Equal("db,item,item", Sample.Names(helper.GetRoot()));
            // ChildNodes[1] is the first item, which now has id z.
            Assert.Equal("id=z", Sample.Format(helper.GetAttributeMappingWithNode(helper.GetRoot().ChildNodes[1])));
        }

        [Fact]
        public void UpdateWithAnObjectReplacesTheFirstMatch()
        {
            XmlDOMHelper helper = Sample.Helper();
            Assert.True(helper.UpdateAttribute("item", new Plain()));
            // The expected order shows one item gone and Plain as the last child of config.
            Assert.Equal("db,item,Plain", Sample.Names(helper.GetRoot()));
            Assert.False(helper.UpdateAttribute("none", new Plain()));
            // With no match the call returns false and leaves the children as they were.
            Assert.Equal("db,item,Plain", Sample.Names(helper.GetRoot()));
        }
    }
}
