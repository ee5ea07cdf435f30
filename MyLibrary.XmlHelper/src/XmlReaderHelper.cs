using System;
using System.Xml;
using System.Collections.Specialized;

namespace MyLibrary.XmlHelper
{
    /// <summary>
    /// Static-only helper; every method opens the file, scans forward with a reader and closes it,
    /// so nothing is held between calls.
    /// </summary>
    public sealed class XmlReaderHelper
    {

        /// <summary>
        /// Private constructor so the type is never instantiated.
        /// </summary>
        private XmlReaderHelper(){
        }

        /// <summary>
        /// Read one node's innerXml
        /// </summary>
        /// <param name="fileName">target xml file name,the file must be valid</param>
        /// <param name="nodeName">Node name you want to retrive</param>
        /// <returns></returns>
        public static string ReadSingleElement(string fileName, string nodeName)
        {
            // Empty or null file name yields null instead of an exception from the reader.
            if (null == fileName || 0 == fileName.Length) return null;

            XmlTextReader reader = null;
            string innerXml = null;

            try
            {
                reader = new XmlTextReader(fileName);
                // No resolver, so external DTDs and entities in the file are not fetched while
                // reading.
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.Significant;

                while (reader.Read())
                {
                    // Only the first matching element counts; the name comparison is ordinal and
                    // includes any prefix, e.g. "cfg:item" does not match "item".
                    if (XmlNodeType.Element == reader.NodeType && reader.Name.Equals(nodeName))
                    {
                        // ReadInnerXml moves the reader past the element, which is why the loop
                        // stops here rather than reading on.
                        innerXml = reader.ReadInnerXml();
                        break;
                    }
                }
            }
            finally
            {
                if (null != reader) reader.Close();
            }

            // Null when the element is absent; an empty string when it exists but has no content.
            return innerXml;
        }

        /// <summary>
        /// Read single node attribute 
        /// </summary>
        /// <param name="fileName">target xml file name,the file must be valid</param>
        /// <param name="nodeName">Node element which you want to retrive</param>
        /// <param name="attributeName">Attribute which you want to retrive</param>
        /// <returns></returns>
        public static string ReadSingleAttribute(string fileName, string nodeName, string attributeName)
        {
            if (null == fileName || 0 == fileName.Length) return null;
            if (null == attributeName || 0 == attributeName.Length) return null;

            XmlTextReader reader = null;
            string attributeValue = null;


            try
            {
                reader = new XmlTextReader(fileName);
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                while (reader.Read())
                {
                    if (XmlNodeType.Element == reader.NodeType && reader.Name.Equals(nodeName))
                    {
                        // GetAttribute returns null when the first matching element lacks the
                        // attribute; later elements with the same name are not searched.
                        attributeValue = reader.GetAttribute(attributeName);
                        break;
                    }
                }
            }
            finally
            {
                if(null != reader) reader.Close();
            }

            return attributeValue;
        }
        /// <summary>
        /// Obtain all attributes for one node
        /// </summary>
        /// <param name="fileName">target xml file name,the file must be valid</param>
        /// <param name="nodeName">Node element which you want to retrive its all attributes</param>
        /// <returns>Attribute name is the dictionary key,attribute value is the dictionary value</returns>
        public static StringDictionary GetAttributes(string fileName, string nodeName)
        {
            if (null == fileName || 0 == fileName.Length) return null;
            if (null == nodeName || 0 == nodeName.Length) return null;

            XmlTextReader reader = null;
            StringDictionary attributeMapping = null;
  
            try
            {
                reader = new XmlTextReader(fileName);
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                while (reader.Read())
                {
                    // An element with no attributes is skipped, so the scan can go on to a later
                    // same-named element that has some.
                    if (XmlNodeType.Element == reader.NodeType && reader.Name.Equals(nodeName)
                        && reader.HasAttributes)
                    {
                        attributeMapping = new StringDictionary();
                        for (int i = 0; i < reader.AttributeCount; ++i)
                        {
                            reader.MoveToAttribute(i);
                            // StringDictionary keys are case-insensitive, so attributes differing
                            // only in case make Add throw.
                            attributeMapping.Add(reader.Name, reader.Value);
                        }
                        break;
                    }
                }
            }
            finally
            {
                if (null != reader) reader.Close();
            }

            // Null when no matching element carries attributes.
            return attributeMapping;
        }
        /// <summary>
        /// Obtain all element for one node
        /// </summary>
        /// <param name="fileName">target xml file name,the file must be valid</param>
        /// <param name="nodeName">Node element which you want to retrive its all children</param>
        /// <returns>element name is the dictionary key,element value is the dictionary value</returns>

        public static StringDictionary GetElements(string fileName, string nodeName)
        {
            if (null == fileName || 0 == fileName.Length) return null;
            if (null == nodeName || 0 == nodeName.Length) return null;

            XmlTextReader reader = null;
            StringDictionary elementMapping = null;
            bool originalNodeMet = false;
            // Counter shared by all duplicates, e.g. children a, a, b, b become keys a, a1, b, b2.
            int similarity = 1;
            string currentName = null;
            // Set when ReadString stopped on a child's start tag, which the loop must not read past.
            bool onChildElement = false;
   
            try
            {
                reader = new XmlTextReader(fileName);
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                elementMapping = new StringDictionary();
                while (onChildElement || reader.Read())
                {
                    onChildElement = false;
                    // Elements before the target node are skipped until it is met.
                    if (XmlNodeType.Element == reader.NodeType &&
                        false == originalNodeMet &&
                        false == reader.Name.Equals(nodeName)) continue;
                    if (XmlNodeType.Element == reader.NodeType)
                    {
                        if (reader.Name.Equals(nodeName))
                        {
                            originalNodeMet = true;
                            // Once met, every element below the target is collected, not only
                            // direct children.
                            continue;
                        }
                        currentName = reader.Name;
                        while (elementMapping.ContainsKey(currentName))
                        {
                            currentName = reader.Name + similarity.ToString();
                            similarity++;
                        }
                        // ReadString gives only the text up to the first child markup, and it
                        // moves the reader forward, onto that child when there is one. An empty
                        // element stays where it is, at the same depth.
                        int depth = reader.Depth;
                        elementMapping.Add(currentName, reader.ReadString());
                        onChildElement = XmlNodeType.Element == reader.NodeType && reader.Depth > depth;
                    }

                    // Stops at the first closing tag with the target name, so a nested element
                    // with the same name ends the collection early.
                    if (XmlNodeType.EndElement == reader.NodeType
                        && reader.Name.Equals(nodeName) && originalNodeMet )
                    {
                        originalNodeMet = false;
                        break;
                    }

                    
                }
            }
            finally
            {
                if (null != reader) reader.Close();
            }
            // An empty dictionary, not null, when the node is missing.
            return elementMapping;
        }

    }
}
