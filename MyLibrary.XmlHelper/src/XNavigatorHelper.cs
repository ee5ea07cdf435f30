/*
 * Wraps one XPathNavigator, set from an XmlDocument, an existing navigator, a file or XML text,
 * and answers queries with StringDictionary maps of node names to text values or attribute names
 * to values. Each query works on a clone, so the stored position never moves between calls. Path
 * queries build an XPath from the navigator's own node name, the given segments and an optional
 * text match, then evaluate it from the document root. XPath queries evaluate the given expression
 * relative to the current node. Only the path queries return null when no navigator is loaded; the
 * others need one set first.
 */
using System;
using System.Text;
using System.Collections.Specialized;
using System.Xml;
using System.Xml.XPath;
using System.IO;

namespace MyLibrary.XmlHelper
{
    public class XNavigatorHelper
    {
        /// <summary>
        /// Shared by every query; it stays null until a constructor or CreateXNavigatorFromText
        /// sets it, and Clear resets it to null.
        /// </summary>
        private XPathNavigator navigator;

        /// <summary>
        /// Leaves the navigator null, so CreateXNavigatorFromText must run before GetChildMapping
        /// or the XPath queries are used.
        /// </summary>
        public XNavigatorHelper()
        {
        }

        /// <summary>
        /// Positions the navigator on the document node rather than on the root element, unlike the
        /// file constructor.
        /// </summary>
        public XNavigatorHelper(XmlDocument doc)
        {
            // A null document leaves the navigator null instead of throwing.
            if (null != doc)
                navigator = doc.CreateNavigator();
        }

        public XNavigatorHelper(XPathNavigator nav)
        {
            navigator = nav;
        }

        /// <summary>
        /// Any load failure ends the constructor early through the catch blocks, so no exception
        /// reaches the caller and the navigator stays null.
        /// </summary>
        public XNavigatorHelper(string filepath)
        {
            XmlDocument xmldoc = null;
            try
            {
                xmldoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                xmldoc.XmlResolver = null;
                xmldoc.Load(filepath);
                xmldoc.PreserveWhitespace = true;
            }
            catch (System.IO.IOException)
            {
                return;
            }
            catch (System.Xml.XmlException)
            {
                return;
            }
            catch (Exception)
            {
                return;
            }
            // Starts on the document element, so path queries built by
            // SelectNodesNavigatorWithString begin with that element's name.
            navigator = xmldoc.DocumentElement.CreateNavigator();
        }



        #region Utility interface
        /// <summary>
        /// Clear xpath document
        /// </summary>
        /// <returns></returns>
        public void Clear()
        {
            // Afterwards the path queries return null and the other queries need a new navigator.
            navigator = null;
        }

        /// <summary>
        /// Create navigator from string
        /// </summary>
        /// <param name="xml"></param>
        public void CreateXNavigatorFromText(string xml)
        {
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, external DTDs and entities in the text are not fetched.
            xmldoc.XmlResolver = null;
            try
            {
                xmldoc.LoadXml(xml);
            }
            catch (XmlException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            // Assigned only after a successful parse, so a parse error propagates to the caller
            // and the previous navigator is kept.
            navigator = xmldoc.CreateNavigator();
        }

        #endregion


        /// <summary>
        /// Get all children of current node
        /// </summary>
        /// <returns></returns>
        public StringDictionary GetChildMapping()
        {
            // A node without children gives null, not an empty map.
            if (false == navigator.HasChildren)
                return null;

            StringDictionary childrenMappings = new StringDictionary();
            XPathNavigator navClone = navigator.Clone();
            // The child axis includes text nodes as well as elements, and an element's Value is
            // the joined text of all its descendants.
            navClone.MoveToFirstChild();
            childrenMappings.Add(navClone.Name, navClone.Value);
            int similarity = 1;
            string currentName = null;

            // Repeated names get a counter suffix that is shared across all names, so children a,
            // a, b, b become keys a, a1, b, b2.
            while (navClone.MoveToNext())
            {
                currentName = navClone.Name;
                while (childrenMappings.ContainsKey(currentName))
                {
                    currentName = navClone.Name + similarity.ToString();
                    similarity++;
                }
                childrenMappings.Add(currentName, navClone.Value);
            }

            return childrenMappings;
        }

        /// <summary>
        /// Get all childen nodes starts with specified node name
        /// </summary>
        /// <param name="nodeName">start mark name string</param>
        /// <returns></returns>
        public StringDictionary GetChildMapping(string nodeName)
        {
            if(false == navigator.HasChildren)
                return null;
            if (null == nodeName || 0 == nodeName.Trim().Length)
                return null;

            StringDictionary childrenMappings = new StringDictionary();

            XPathNavigator navClone = navigator.Clone();
            // Matches only direct children with this local name and an empty namespace.
            XPathNodeIterator itor = navClone.SelectChildren(nodeName, "");
            addIteratorNodeMapping(itor, childrenMappings);

            return childrenMappings;
        }

        /// <summary>
        /// Builds a path of the form currentNodeName/current/segments[.=text] and selects it from
        /// the document root. For example, a navigator on element config with current app, segments
        /// item and name, and text x gives config/app/item/name[.="x"].
        /// </summary>
        internal XPathNodeIterator SelectNodesNavigatorWithString(string current,
            string[] nodeNames, string nodeText)
        {
            if (null == nodeNames || 0 == nodeNames.Length) return null;
            if (null == navigator)
            {
                return null;
            }
            // Comes back empty when any segment is null or empty, which makes the method return
            // null.
            string subPath = concatString(nodeNames);
            if (0 == subPath.Length)
            {
                return null;
            }
            // Cloned because MoveToRoot would otherwise move the shared navigator for every later
            // query.
            XPathNavigator nav = navigator.Clone();

            string current_node = nav.Name;
            nav.MoveToRoot();
            string path = null;
            if (null == current || 0 == current.Length)
            {
                current = current_node;
                path = current_node + "/" + subPath; 
            }
            else
            {
                path = current_node + "/" + current + "/" + subPath;
            }
            // The text filter keeps only nodes whose whole string value equals nodeText.
            if (null != nodeText && 0 != nodeText.Length)
                path += "[.=" + toXPathLiteral(nodeText) + "]";
            XPathNodeIterator itor = null;
            try
            {
                // Evaluated from the root, so the leading node name must match the document
                // element for anything to be found.
                itor = nav.Select(path);
            }
            catch (XPathException)
            {
                throw;
            }
            catch(Exception)
            {
                // Errors other than XPath syntax errors give null, and callers return null then.
                return null;
            }

            return itor;
        }
       

        /// <summary>
        /// Get node element child mapping with specified path
        /// </summary>
        /// <param name="nodeNames">nodeName starting node</param>
        /// <param name="nodeText">node's text</param>
        /// <returns></returns>
        public StringDictionary SelectNodesMappingWithString(string current,
            string[] nodeNames, string nodeText)
        {
            XPathNodeIterator itor = SelectNodesNavigatorWithString(current,
                nodeNames, nodeText);
            // Invalid arguments or a missing navigator come through as null here.
            if (null == itor)
                return null;
            StringDictionary childrenMappings = new StringDictionary();
            addIteratorNodeMapping(itor, childrenMappings);
            return childrenMappings;
        }

        /// <summary>
        /// Get node element chidl mapping with specified path
        /// </summary>
        /// <param name="nodeNames">nodeName starting node</param>
        /// <param name="nodeText">node's text</param>
        /// <returns></returns>
        public StringDictionary SelectNodesMappingWithString(string current,
            string nodeName, string nodeText)
        {
            return SelectNodesMappingWithString(current,
                new string[] { nodeName }, nodeText);
        }

        /// <summary>
        /// Get node element child mapping with specified xpath
        /// </summary>
        /// <param name="xpath">xpath string to specify path</param>
        /// <returns></returns>
        public StringDictionary SelectNodesMappingWithXpath(string xpath)
        {
            if (null == xpath || xpath.Trim().Length == 0)
                return null;
            // Cloned so the selection leaves the stored position unchanged; the expression is
            // relative to the current node unless it starts with a slash.
            XPathNavigator nav = navigator.Clone();
            XPathNodeIterator itor = null;
            StringDictionary childMapping = new StringDictionary();
            try
            {
                itor = nav.Select(xpath);
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            // Every selected node is added, whatever its type, with repeated names suffixed as in
            // addIteratorNodeMapping.
            addIteratorNodeMapping(itor, childMapping);
            return childMapping;
        }

        /// <summary>
        /// Get attribute maping
        /// </summary>
        /// <param name="nodeNames">first node name as a parameter to find/param>
        /// <param name="nodeText">first node text</param>
        /// <returns></returns>
        public StringDictionary GetAttributeMappingWithString(string current,
            string[] nodeNames, string nodeText)
        {
            XPathNodeIterator itor = SelectNodesNavigatorWithString(current,
                nodeNames, nodeText);
            // Only the first matching node is used; any later matches are ignored.
            if (null == itor || false == itor.MoveNext())
                return null;
            XPathNavigator tmp = itor.Current;
            if (false == tmp.HasAttributes)
                return null;
            StringDictionary attributeMapping = new StringDictionary();
            // itor.Current is moved onto its attributes here, so the iterator's current node is
            // left on an attribute afterwards.
            return addIteratorAttributeMapping(tmp, attributeMapping);
        }
        /// <summary>
        /// Get attribute maping
        /// </summary>
        /// <param name="nodeName">first node name as a parameter to find/param>
        /// <param name="nodeText">first node text</param>
        /// <returns></returns>
        public StringDictionary GetAttributeMappingWithString(string current,
            string nodeName, string nodeText)
        {
            return GetAttributeMappingWithString(current,
                new string[]{nodeName}, nodeText);
        }

        /// <summary>
        /// Get attribute maping
        /// </summary>
        /// <param name="nodeName">first node name as a parameter to find/param>
        public StringDictionary GetAttributeMappingWithString(string current,
            string nodeName)
        {
            return GetAttributeMappingWithString(current,
                new string[] { nodeName }, null);
        }
        /// <summary>
        /// Get attribute mapping with xpath
        /// </summary>
        /// <param name="xpath">xpath string to specify path</param>
        public StringDictionary GetAttributeMappingWithXPath(string xpath)
        {
            // Same as the path version, but the node comes from an XPath relative to the current
            // node.
            XPathNodeIterator itor = SelectNodesIteratorWithXpath(xpath);
            if (null == itor || false == itor.MoveNext())
                return null;
            XPathNavigator tmp = itor.Current;
            if (false == tmp.HasAttributes)
                return null;
            StringDictionary attributeMapping = new StringDictionary();
            return addIteratorAttributeMapping(tmp, attributeMapping);
        }

        /// <summary>
        /// Returns the raw iterator for callers that walk the matches themselves; a blank
        /// expression gives null and a bad expression throws.
        /// </summary>
        internal XPathNodeIterator SelectNodesIteratorWithXpath(string xpath)
        {
            if (null == xpath || xpath.Trim().Length == 0)
                return null;
            XPathNavigator nav = navigator.Clone();
            XPathNodeIterator itor = null;
            
            try
            {
                itor = nav.Select(xpath);
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            return itor;
        }

        //fill mapping with a xpath node iterator
        private void addIteratorNodeMapping(XPathNodeIterator itor
            , StringDictionary mapping)
        {
            XPathNavigator tmp = null;
            // The counter starts at 1 for each call and is shared by all names in that call, so
            // names a, a, a give a, a1, a2.
            int similarity = 1;
            string currentName = null;
            while (itor.MoveNext())
            {
                tmp = itor.Current;
                currentName = tmp.Name;
                while (mapping.ContainsKey(currentName))
                {
                    currentName = tmp.Name + similarity.ToString();
                    similarity++;
                }
                // StringDictionary keys ignore case, so Item and item also count as a repeat here.
                mapping.Add(currentName, tmp.Value);
            }
        }

        //fill mapping with attribute names and values of a node
        private StringDictionary addIteratorAttributeMapping(XPathNavigator nav
            , StringDictionary mapping)
        {
            // Callers check HasAttributes first, so this move succeeds and the first attribute can
            // be added before the loop.
            nav.MoveToFirstAttribute();
            mapping.Add(nav.Name, nav.Value);
            while (nav.MoveToNextAttribute())
            {
                mapping.Add(nav.Name, nav.Value);
            }
            return mapping;
        }

        //combinate strings with slashes
        private string concatString(string[] items)
        {
            // An empty result signals invalid input to SelectNodesNavigatorWithString, which then
            // returns null.
            if (0 == items.Length) return string.Empty;
            for (int i = 0; i < items.Length; ++i)
                if (string.IsNullOrEmpty(items[i]))
                    return string.Empty;
            StringBuilder result = new StringBuilder(items[0]);
            for (int i = 1; i < items.Length; ++i)
            {
                // Segments such as app and item become app/item.
                result = result.Append("/").Append(items[i]);
            }
            return result.ToString();
        }

        //quote a text as an xpath string literal
        private static string toXPathLiteral(string text)
        {
            // Double quotes are used when the text has none; for example, it's becomes "it's".
            if (text.IndexOf('"') < 0) return "\"" + text + "\"";
            if (text.IndexOf('\'') < 0) return "'" + text + "'";
            // Text with both quote kinds is split at each double quote and rebuilt with concat, so
            // a"b'c becomes concat("a",'"',"b'c").
            return "concat(\"" + text.Replace("\"", "\",'\"',\"") + "\")";
        }
    }
}
