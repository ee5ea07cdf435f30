/*
 * Checks XmlReaderHelper's reads of the sample file: the first matching element's inner markup or
 * attribute, an element's attributes, and every element below a node.
 */
using MyLibrary.XmlHelper;
using Xunit;

namespace MyLibrary.Tests
{
    public class XmlReaderHelperTests
    {
        [Fact]
        public void ReadsTheFirstMatchingElementOrAttribute()
        {
            string path = Sample.Write();
            Assert.Equal("<host>localhost</host><port>5432</port>", XmlReaderHelper.ReadSingleElement(path, "db"));
            // No match gives null, as does asking for the attributes of an element that has none.
            Assert.Null(XmlReaderHelper.ReadSingleElement(path, "none"));
            Assert.Equal("a", XmlReaderHelper.ReadSingleAttribute(path, "item", "id"));
            Assert.Equal("name=main,user=sa", Sample.Format(XmlReaderHelper.GetAttributes(path, "db")));
            Assert.Null(XmlReaderHelper.GetAttributes(path, "host"));
        }

        [Fact]
        public void GetElementsGivesEveryElementBelowTheNode()
        {
            Assert.Equal("db=,host=localhost,item=one,item1=two,port=5432",
                Sample.Format(XmlReaderHelper.GetElements(Sample.Write(), "config")));
            // Elements with no text of their own, such as a, which holds only children, and the
            // empty b, map to an empty value.
            Assert.Equal("a=,b=,c=1",
                Sample.Format(XmlReaderHelper.GetElements(Sample.Write("<r><a><b/><c>1</c></a></r>"), "r")));
            Assert.Equal("x=1,x1=0,x2=2", Sample.Format(XmlReaderHelper.GetElements(Sample.Write(Sample.Numbered), "r")));
            // An unknown node yields no entries.
            Assert.Equal("", Sample.Format(XmlReaderHelper.GetElements(Sample.Write(), "none")));
        }
    }
}
