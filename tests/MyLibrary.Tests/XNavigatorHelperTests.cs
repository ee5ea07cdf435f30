/*
 * Checks XNavigatorHelper's mappings against the sample document. It covers where each constructor
 * starts and how child and attribute mappings are filtered by name, text or XPath. It also checks
 * that empty arguments, no match or a cleared navigator give null.
 */
using System.Xml;
using MyLibrary.XmlHelper;
using Xunit;

namespace MyLibrary.Tests
{
    public class XNavigatorHelperTests
    {
        [Fact]
        public void ConstructorsStartAtTheDocumentOrItsElement()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Sample.Xml);
            // A navigator over an XmlDocument starts at the document node, whose only child is
            // config, valued by all of its text run together.
            Assert.Equal("config=localhost5432onetwo", Sample.Format(new XNavigatorHelper(doc).GetChildMapping()));
            Assert.Equal("config=localhost5432onetwo",
                Sample.Format(new XNavigatorHelper(doc.CreateNavigator()).GetChildMapping()));
            XNavigatorHelper fromText = new XNavigatorHelper();
            fromText.CreateXNavigatorFromText(Sample.Xml);
            Assert.Equal("config=localhost5432onetwo", Sample.Format(fromText.GetChildMapping()));
            // Built from a file path, the navigator starts at the root element, so its children
            // are db and the two items, the second one numbered item1.
            Assert.Equal("db=localhost5432,item=one,item1=two",
                Sample.Format(new XNavigatorHelper(Sample.Write()).GetChildMapping()));
        }

        [Fact]
        public void MappingsSelectNodesAndAttributes()
        {
            XNavigatorHelper navigator = new XNavigatorHelper(Sample.Write());
            Assert.Equal("item=one,item1=two", Sample.Format(navigator.GetChildMapping("item")));
            Assert.Equal("port=5432", Sample.Format(navigator.SelectNodesMappingWithString("db", "port", null)));
            Assert.Equal("item=two", Sample.Format(navigator.SelectNodesMappingWithString(null, "item", "two")));
            Assert.Equal("item=one", Sample.Format(navigator.SelectNodesMappingWithXpath("item[@id='a']")));
            Assert.Equal("id=b", Sample.Format(navigator.GetAttributeMappingWithString(null, "item", "two")));
            // XPath positions count from 1, so item[2] is the second item, the one with id b.
            Assert.Equal("id=b", Sample.Format(navigator.GetAttributeMappingWithXPath("item[2]")));
            navigator = new XNavigatorHelper(Sample.Write(Sample.Numbered));
            Assert.Equal("x=1,x1=0,x2=2", Sample.Format(navigator.GetChildMapping()));
            Assert.Equal("x=1,x1=0,x2=2", Sample.Format(navigator.SelectNodesMappingWithXpath("*")));
            // After Clear there is no navigator left to run on, so the query below gives null.
            navigator.Clear();
            Assert.Null(navigator.SelectNodesMappingWithString(null, "item", null));
        }

        [Fact]
        public void MappingsGiveNullWhenNothingMatchesOrTheArgumentIsEmpty()
        {
            XNavigatorHelper navigator = new XNavigatorHelper(Sample.Write());
            Assert.Null(navigator.GetAttributeMappingWithXPath("none"));
            Assert.Null(navigator.GetAttributeMappingWithXPath(""));
            Assert.Null(navigator.GetAttributeMappingWithString(null, "none"));
            Assert.Null(navigator.GetAttributeMappingWithString(null, ""));
            Assert.Null(navigator.GetAttributeMappingWithString(null, "db/host"));
            Assert.Null(navigator.SelectNodesMappingWithString(null, "", null));
            Assert.Null(navigator.SelectNodesMappingWithXpath(""));
        }
    }
}
