/*
 * Turns already-loaded node lists and attribute collections into StringDictionary maps from name
 * to content. Node lists keep every node by giving repeated names a counter suffix, and attributes
 * are copied under their own names.
 */
using System.Xml;
using System.Collections.Specialized;

namespace MyLibrary.XmlHelper {
    internal sealed class XmlStringParser {

        private XmlStringParser() {
        }
        /// <summary>
        /// Returns null for a null list. Nodes a, a, b, a give keys a, a1, b, a2, because the
        /// counter is shared across all names.
        /// </summary>
        public static StringDictionary ParseXmlNodeList(XmlNodeList nodes) {
            
            if (null == nodes) return null;
            int similarity = 1;
            string currentName = null;
            StringDictionary tmpCollection = new StringDictionary();
            foreach (XmlNode node in nodes) {
                currentName = node.Name;
                // A suffixed name can itself be taken, so the counter moves on until it is free.
                while (tmpCollection.ContainsKey(currentName)) {
                    currentName = node.Name + similarity.ToString();
                    similarity++;
                }
                // InnerXml keeps any child markup, not just the text.
                tmpCollection.Add(currentName, node.InnerXml);
            }

            return tmpCollection;
        }

        public static StringDictionary ParseXmlAttribute(XmlAttributeCollection attributes) {
            if (null == attributes) return null;
            StringDictionary tmpCollection = new StringDictionary();
            foreach (XmlAttribute attr in attributes) {
                // No suffix is added here; each attribute goes in under its own name.
                tmpCollection.Add(attr.Name, attr.Value);
            }

            return tmpCollection;
        }
    }



}
