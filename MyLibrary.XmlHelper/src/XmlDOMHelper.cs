/*
 * Wraps one XmlDocument held in a private field and offers loading, saving, querying, adding,
 * removing and updating of nodes on it. A failed load sets that field to null. Most other members
 * return null or false while it is null, so a load or CreateNewDocument call comes first.
 * Overloads that take a file name load that file themselves before querying. Queries build XPath
 * strings from names, optional text and attribute expressions, and hand them to SelectNodes;
 * mapping methods pass the nodes or attributes they find to XmlStringParser. Replacing an object
 * node is done as a remove of the first match followed by an add of a freshly built node.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace MyLibrary.XmlHelper
{
    /// <summary>
    /// Read by removeList to choose whether only the first node of a matched list is detached or
    /// every node of it.
    /// </summary>
    public enum RemoveBehavior
    {
        /// 只删除第一个匹配项
        Single,

        /// 删除所有匹配项
        All
    }

    /// <summary>
    /// Each instance holds at most one document at a time, and every successful load overwrites it,
    /// so a helper shared between callers works on whichever document was loaded last.
    /// </summary>
    public class XmlDOMHelper
    {
        //属性
        private XmlDocument doc;
        /// <summary>
        /// Returns the live document rather than a copy, so edits made through it are the same ones
        /// the helper's methods see and later save.
        /// </summary>
        public XmlDocument Doc
        {
            get { return doc; }
        }

        /// <summary>
        /// Until a Create method succeeds, most queries return null and most edits report false.
        /// </summary>
        public XmlDOMHelper() { doc=null; }

        /// 若构造函数传入 XmlDocument 参数, 则依赖于此 XmlDocument
        public XmlDOMHelper(XmlDocument doc)
        {
            // The given document is shared, not cloned, so changes made here show up for every
            // other holder of it.
            this.doc=doc;
        }

        /// 若构造函数传入文件,则之后的操作在此文件的基础上进行.
        public XmlDOMHelper(string fileName) { CreateDocumentFromFile(fileName); }

        #region 创建XmlDocument

        #region Create Xml Document method

        /// 创建成功, 在用户使用构造函数时应调用此函数, 之后应使用 Doc 属性获得构造好的 Document
        public void CreateDocumentFromFile(string filePath)
        {
            // A null or empty path returns early and leaves the current document untouched.
            if((filePath==null)||(filePath.Length==0)) return;
            // Any failure, from a missing file to malformed XML, is swallowed and sets doc to
            // null, so callers detect failure by checking Doc.
            try
            {
                // An existing document is reused, and Load replaces its whole content.
                if(null==doc) doc=new XmlDocument();
                // With no resolver, the document does not fetch external DTDs or entities while
                // loading.
                doc.XmlResolver=null;
                doc.Load(filePath);
            }
            catch(FileNotFoundException) { doc=null; }
            catch(IOException) { doc=null; }
            catch(XmlException) { doc=null; }
            catch(Exception) { doc=null; }
        }

        /// 创建成功
        public void CreateDocumentFromText(string xmlText)
        {
            // Null or empty text returns early, leaving any previous document in place.
            if((xmlText==null)||(xmlText.Length==0)) return;
            try
            {
                // A fresh document is created before parsing, so a parse failure below discards
                // the former document as well, because doc ends up null.
                doc=new XmlDocument();
                doc.XmlResolver=null;
                doc.LoadXml(xmlText);
            }
            catch(XmlException) { doc=null; }
            catch(Exception) { doc=null; }
        }

        /// 创建新对象的合适空实体
        public void CreateNewDocument()
        {
            // Replaces any current document with an empty one that holds only a declaration:
            // version 1.0, utf-8, with no standalone value.
            doc=new XmlDocument();
            XmlDeclaration dec=doc.CreateXmlDeclaration("1.0","utf-8",null);
            // A new document has no root, so the reference node is null and InsertBefore appends
            // the declaration as the first and only child.
            doc.InsertBefore(dec,doc.DocumentElement);
        }

        /// 创建成功
        /// 必须使用 open 之类的操作在外边建立连接
        /// 且用完用户自行释放
        public void CreateDocumentFromText(XmlReader reader)
        {
            // The reader is only consumed here; it is not closed, so the caller still owns it.
            if(null==reader) return;
            try
            {
                // As with the text overload, any exception leaves doc null.
                doc=new XmlDocument();
                doc.Load(reader);
            }
            catch(XmlException) { doc=null; }
            catch(Exception) { doc=null; }
        }

        #endregion

        /// 清空 Document 对象, 用户可以重新使用构造函数创建实体
        public void ClearDocument() { doc=null; }

        #endregion

        //********************************************* 临时保存当前配置信息及相关方法

        #region Flush operation

        #region flush document to file methods

        /// 将当前的文档保存到文件中,如果没有当前的文档.return to
        public void Flush(string filename)
        {
            // With no document nothing is written, so the target file is neither created nor
            // overwritten.
            if(null==doc) return;
            // Unlike the load methods, save failures are not swallowed; each catch rethrows the
            // exception to the caller.
            try { doc.Save(filename); }
            catch(IOException) { throw; }
            catch(Exception) { throw; }
        }

        /// 将 Document 对象保存至 Stream 中.其中IO过程可在方法内完成
        /// 调用完毕后调用都应显式调用 IDisposable.Dispose()
        public void Flush(Stream str)
        {
            // The stream is written to but not closed; the caller keeps ownership of it.
            if(null==doc) return;
            try { doc.Save(str); }
            catch(IOException) { throw; }
            catch(Exception) { throw; }
        }

        /// 将 Document 对象保存至 TextWriter 中 . 其中IO过程可在方法内完成
        /// 调用完毕后调用都应显式调用 IDisposable.Dispose()
        public void Flush(TextWriter tw)
        {
            // The writer is not closed here either, and any save error reaches the caller.
            if(null==doc) return;
            try { doc.Save(tw); }
            catch(XmlException) { throw; }
            catch(Exception) { throw; }
        }

        #endregion

        #endregion

        #region 获得相关 Document 属性

        #region get Document's attribute methods

        /// 获得DocumentElement
        public XmlNode GetRoot()
        {
            // Returns null both when no document is loaded and when the loaded one has no root
            // element yet, as after CreateNewDocument.
            if(null==doc) return null;
            return doc.DocumentElement;
        }

        /// 获得Document包含的子节点集合
        public XmlNodeList GetChild()
        {
            if(null==doc) return null;
            // The list holds every node type under the root, such as comments and text, not only
            // elements.
            return doc.DocumentElement.ChildNodes;
        }

        /// <summary>
        /// Loads fileName first, which replaces the document or nulls it on failure; an empty name
        /// keeps the current document, and the root's children are then listed.
        /// </summary>
        public XmlNodeList GetChild(string fileName)
        {
            CreateDocumentFromFile(fileName);
            return GetChild();
        }

        /// 获得指定 XmlNode 的子节点
        public XmlNodeList GetChild(XmlNode node)
        {
            // A null node or one with no children yields null.
            if((node==null)||(!node.HasChildNodes)) return null;
            XmlNodeList children=node.ChildNodes;
            // A node whose only child is text, such as <name>abc</name>, counts as having no
            // children and yields null, just like an empty element.
            if(children.Count==1)
            {
                if(children[0].NodeType==XmlNodeType.Text)
                {
                    return null;
                }
            }
            return children;
        }

        /// 相当于调用 XmlStringParser.Parse(XmlNodeList list), 将对象结果返回
        public StringDictionary GetChildMapping()
        {
            if(null==doc) return null;
            // Hands the root's child list to XmlStringParser.ParseXmlNodeList.
            return XmlStringParser.ParseXmlNodeList(GetChild());
        }

        /// <summary>
        /// Same load-then-query pattern as GetChild(string).
        /// </summary>
        public StringDictionary GetChildMapping(string fileName)
        {
            CreateDocumentFromFile(fileName);
            return GetChildMapping();
        }

        /// 获得指定 XmlNode 的子结点对应的 map
        public StringDictionary GetChildMapping(XmlNode node)
        {
            // For a node holding only text, GetChild returns null, and that null is what reaches
            // the parser.
            if((node==null)||(!node.HasChildNodes)) return null;
            return XmlStringParser.ParseXmlNodeList(GetChild(node));
        }

        /// 获得指定 XmlNode 对象的 Attributes
        public XmlAttributeCollection GetAttributeWithNode(XmlNode node)
        {
            // Attributes is null for node types that cannot carry attributes, such as text or
            // comment nodes, so both checks end in null.
            if(null==node) return null;
            if(null==node.Attributes) return null;
            return node.Attributes;
        }

        /// <summary>
        /// Selects nodes by a name path below the root (see SelectNodesWithString) and returns the
        /// attributes of the first match only.
        /// </summary>
        public XmlAttributeCollection GetAttributeWithString(string current,string[] nodeNames)
        {
            XmlNodeList list;
            list=SelectNodesWithString(current,nodeNames,null);
            if((list==null)||(list.Count==0)) return null;
            return GetAttributeWithNode(list[0]);
        }

        public XmlNodeList GetAttributeWithXpath(XmlNode node,string xPath)
        {
            return SelectNodesWithXpath(node,xPath);
        }

        /// <summary>
        /// The XPath is evaluated from the document node, so both absolute and root-relative paths
        /// start at the top.
        /// </summary>
        public XmlNodeList GetAttributeWithXpath(string xPath)
        {
            if(null==doc) return null;
            return SelectNodesWithXpath(doc,xPath);
        }

        public XmlNodeList GetAttributeWithXpath(string fileName,string xPath)
        {
            // If the load fails, doc is null, and SelectNodesWithXpath returns null for a null
            // context node.
            CreateDocumentFromFile(fileName);
            return SelectNodesWithXpath(doc,xPath);
        }


        public XmlAttributeCollection GetAttributeWithNode(XmlNode node,string nodeName)
        {
            // nodeName is a path relative to node; only the first match's attributes are returned.
            XmlNodeList list=SelectNodesWithNode(node,nodeName,null);
            if((list==null)||(list.Count==0)) return null;
            return GetAttributeWithNode(list[0]);
        }

        #endregion

        #region For select

        /// <summary>
        /// Builds an XPath anchored at the root element's name. With root "cfg", current "a", names
        /// {"b","c"} and nodeText "x", it gives cfg/a/b/c[.="x"]. The path is evaluated from the
        /// document node, so it only matches when the root is actually named cfg.
        /// </summary>
        public XmlNodeList SelectNodesWithString(string current,string[] nodeNames,string nodeText)
        {
            if((nodeNames==null)||(nodeNames.Length==0)) return null;
            if(null==doc) { return null; }

            // concatString returns an empty string when any name is null or empty, so one blank
            // entry rejects the whole query.
            string appendPath=concatString(nodeNames);
            if(appendPath.Length==0) { return null; }

            string root=doc.DocumentElement.Name;
            string xpath=null;
            XmlNodeList list=null;

            // Without current, the names follow the root directly: {"b"} gives cfg/b.
            if((current==null)||(current.Length==0))
            {
                current=root;
                xpath=root+"/"+appendPath;
            }
            else
            {
                xpath=root+"/"+current+"/"+appendPath;
            }
            // The test compares the node's string value, meaning all its descendant text joined
            // together, with nodeText, which sits inside double quotes.
            if((nodeText!=null)&&(nodeText.Length!=0))
                xpath=xpath+"[.=\""+nodeText+"\"]";

            // An invalid expression reaches the caller as XPathException, while any other
            // exception turns into a null result.
            try { list=doc.SelectNodes(xpath); }
            catch(XPathException) { throw; }
            catch(Exception) { return null; }

            return list;
        }

        public XmlNodeList SelectNodesWithString(string current,string nodeName,string nodeText)
        {
            // Wraps the single name in an array; a null name makes concatString reject the query.
            return SelectNodesWithString(current,new string[] { nodeName },nodeText);
        }

        public XmlNodeList SelectNodesWithNode(XmlNode node,string nodeName,string nodeText)
        {
            if(null==node) return null;
            if(null==doc) return null;
            if((nodeName==null)||(nodeName.Length==0)) return null;
            // Forwards to the array overload after checking nodeName.
            return SelectNodesWithNode(node,new string[] { nodeName },nodeText);
        }

        /// <summary>
        /// Unlike SelectNodesWithString, the path is relative to node: from &lt;a&gt;, names
        /// {"b","c"} with text "x" evaluate b/c[.="x"].
        /// </summary>
        public XmlNodeList SelectNodesWithNode(XmlNode node,string[] nodeNames,string nodeText)
        {
            if(null==node) return null;
            if(null==doc) return null;
            if((nodeNames==null)||(nodeNames.Length==0)) return null;
            string appendPath=null;

            appendPath=concatString(nodeNames);
            if(appendPath.Length==0) { return null; }
            if((nodeText!=null)&&(nodeText.Length!=0))
                appendPath=appendPath+"[.=\""+nodeText+"\"]";

            return SelectNodesWithXpath(node,appendPath);
        }

        public XmlNodeList SelectNodesWithXpath(XmlNode node,string xPath)
        {
            if(null==node) { return null; }
            if((xPath==null)||(xPath.Length==0)) { return null; }
            // Even though the query runs on node alone, a helper with no document of its own
            // returns null.
            if(null==doc) { return null; }

            XmlNodeList list=null;
            // XPathException is rethrown; other exceptions give null.
            try { list=node.SelectNodes(xPath); }
            catch(XPathException) { throw; }
            catch(Exception) { return null; }

            return list;
        }

        public XmlNodeList SelectNodesWithXpath(string fileName,string xPath)
        {
            // Loads the file, then queries from its document node; a failed load yields null.
            CreateDocumentFromFile(fileName);
            return SelectNodesWithXpath(doc,xPath);
        }

        public XmlNodeList SelectNodesWithXpath(string xPath)
        {
            // Queries from the document node of the current document.
            if(null==doc) return null;
            return SelectNodesWithXpath(doc,xPath);
        }

        #endregion

        #region get mapping with something

        /// <summary>
        /// Selects with the matching SelectNodes overload and hands the list to
        /// XmlStringParser.ParseXmlNodeList; a null selection returns null without calling the
        /// parser.
        /// </summary>
        public StringDictionary GetNodeMappingWithNode(XmlNode node,string[] nodeNames,string nodeText)
        {
            XmlNodeList list=SelectNodesWithNode(node,nodeNames,nodeText);
            if(null==list) { return null; }
            return XmlStringParser.ParseXmlNodeList(list);
        }

        /// <summary>
        /// Single-name form of the method above; a null or empty nodeName gives null.
        /// </summary>
        public StringDictionary GetNodeMappingWithNode(XmlNode node,string nodeName,string nodeText)
        {
            XmlNodeList list=SelectNodesWithNode(node,nodeName,nodeText);
            if(null==list) { return null; }
            return XmlStringParser.ParseXmlNodeList(list);
        }

        /// <summary>
        /// The names are resolved below the root element as in SelectNodesWithString.
        /// </summary>
        public StringDictionary GetNodeMappingWithString(string current,string[] nodeNames,string nodeText)
        {
            XmlNodeList list=SelectNodesWithString(current,nodeNames,nodeText);
            if(null==list) { return null; }
            return XmlStringParser.ParseXmlNodeList(list);
        }

        /// <summary>
        /// Wraps nodeName in an array, so a null name is rejected by concatString and the result is
        /// null.
        /// </summary>
        public StringDictionary GetNodeMappingWithString(string current,string nodeName,string nodeText)
        {
            XmlNodeList list=SelectNodesWithString(current,new string[] { nodeName },nodeText);
            if(null==list) { return null; }
            return XmlStringParser.ParseXmlNodeList(list);
        }

        /// <summary>
        /// The XPath runs with node as its context.
        /// </summary>
        public StringDictionary GetNodeMappingWithXpath(XmlNode node,string xPath)
        {
            XmlNodeList list=SelectNodesWithXpath(node,xPath);
            if(null==list) { return null; }
            return XmlStringParser.ParseXmlNodeList(list);
        }
        /// <summary>
        /// Unlike the node overload, the list goes to the parser even when selection returns null,
        /// for example for an empty xPath.
        /// </summary>
        public StringDictionary GetNodeMappingWithXpath(string xPath)
        {
            if(null==doc) return null;
            XmlNodeList list=SelectNodesWithXpath(doc,xPath);

            return XmlStringParser.ParseXmlNodeList(list);
        }

        /// <summary>
        /// Loads the file; an empty name keeps the current document.
        /// </summary>
        public StringDictionary GetNodeMappingWithXpath(string fileName,string xPath)
        {
            CreateDocumentFromFile(fileName);
            return GetNodeMappingWithXpath(xPath);
        }

        /// <summary>
        /// Attribute mappings go through XmlStringParser.ParseXmlAttribute, which receives null
        /// when the node is null or has no attribute collection.
        /// </summary>
        public StringDictionary GetAttributeMappingWithNode(XmlNode node)
        {
            XmlAttributeCollection list=GetAttributeWithNode(node);
            return XmlStringParser.ParseXmlAttribute(list);
        }

        /// <summary>
        /// Uses the first node matched by nodeName below node.
        /// </summary>
        public StringDictionary GetAttributeMappingWithNode(XmlNode node,string nodeName)
        {
            XmlAttributeCollection list=GetAttributeWithNode(node,nodeName);
            return XmlStringParser.ParseXmlAttribute(list);
        }

        /// <summary>
        /// Uses the first node matched by the root-anchored name path.
        /// </summary>
        public StringDictionary GetAttributeMappingWithString(string current,string[] nodeNames)
        {
            XmlAttributeCollection list=GetAttributeWithString(current,nodeNames);
            return XmlStringParser.ParseXmlAttribute(list);
        }

        /// <summary>
        /// Single-name wrapper around the array overload.
        /// </summary>
        public StringDictionary GetAttributeMappingWithString(string current,string nodeName)
        {
            return GetAttributeMappingWithString(current,new string[] { nodeName });
        }

        /// <summary>
        /// Despite the name, this selects nodes and parses them with ParseXmlNodeList; a null
        /// selection is passed on to the parser.
        /// </summary>
        public StringDictionary GetAttributeMappingWithXpath(XmlNode node,string xPath)
        {
            XmlNodeList list=SelectNodesWithXpath(node,xPath);
            return XmlStringParser.ParseXmlNodeList(list);
        }

        public StringDictionary GetAttributeMappingWithXpath(string xPath)
        {
            // Evaluates the XPath from the document node.
            if(null==doc) return null;
            XmlNodeList list=SelectNodesWithXpath(doc,xPath);

            return XmlStringParser.ParseXmlNodeList(list);
        }

        public StringDictionary GetAttributeMappingWithXpath(string fileName,string xPath)
        {
            // Loads the file, then maps from the resulting document.
            CreateDocumentFromFile(fileName);
            return GetAttributeMappingWithXpath(xPath);
        }
        #endregion

        #endregion

        #region 关于增加节点的相关方法

        #region add node start at Document or given XmlNode

        /// add a node with InnerText only
        public XmlNode AddNodeWithText(string text)
        {
            // New XML goes under the root element when there is one; on a document with no root,
            // the parsed element becomes the root.
            if(null!=doc.DocumentElement)
                return AddNodeWithText(doc.DocumentElement,text);
            return AddNodeWithText(doc,text);
        }

        /// 参数应为 XmlElement 类型,若使用XmlAttiribute类型转换到 XmlElemnt
        /// error will appear
        public XmlNode AddNodeWithText(XmlNode current,string text)
        {
            // A null parent gives null without parsing.
            if(null==current) return null;

            // The text is parsed in a separate helper, so a malformed fragment fails there without
            // touching this document and returns null.
            XmlDOMHelper xdh=new XmlDOMHelper();
            xdh.CreateDocumentFromText(text);
            if(null==xdh.Doc) return null;

            // ImportNode deep-copies the parsed root so this document owns it, since AppendChild
            // takes only nodes owned by the same document. For example, "<item
            // id=\"1\"><v>2</v></item>" is added as an item element with its v child.
            XmlNode newOne=doc.ImportNode(xdh.GetRoot(),true);

            // The new node becomes the last child of current, and the imported copy is returned.
            current.AppendChild(newOne);
            return newOne;
        }

        /// 可添加自定义类
        public XmlNode AddNode(object obj)
        {
            // The object goes under the root, or becomes the root of a document that has none.
            if((doc==null)||(null==obj)) return null;
            if(null!=doc.DocumentElement) return AddNode(doc.DocumentElement,obj);
            return AddNode(doc,obj);
        }

        /// 可添加自定义类
        public XmlNode AddNode(string nodePath,object obj)
        {
            // nodePath is an XPath from the document node, and the object goes under the first
            // node it selects.
            if((null==obj)) return null;
            if((nodePath==null)||(nodePath.Length==0)) return null;

            XmlNodeList nodeList=SelectNodesWithXpath(nodePath);
            if((nodeList==null)||(nodeList.Count==0)) return null;

            return AddNode(nodeList[0],obj);
        }

        /// 可添加自定义类
        public XmlNode AddNode(XmlNode current,object obj)
        {
            if((null==obj)||(null==current)) return null;
            Type objType=obj.GetType();

            // Serializable types go through XML text: SerializableObject subclasses give their own
            // ToXmlString, while other types go through XmlSerializer, and AddNodeWithText then
            // parses and imports the result.
            if(objType.IsSerializable)
            {
                string serializedString=string.Empty;
                if(objType.IsSubclassOf(typeof(SerializableObject)))
                {
                    serializedString=((SerializableObject)obj).ToXmlString();
                }
                else
                {
                    serializedString=parseObjectToXmlString(obj);
                }
                // An empty string marks a failed serialization, since parseObjectToXmlString
                // returns string.Empty when XmlSerializer throws.
                if(serializedString==string.Empty) return null;
                return AddNodeWithText(current,serializedString);
            }

            // Other types are mapped by reflection over their public properties.
            PropertyInfo[] objProps=objType.GetProperties();
            if(null==objProps) return null;
            PropertyInfo objProp=null;

            // The element is named after the runtime type's short name without its namespace, so
            // an object of class Point becomes <Point>.
            XmlNode father=doc.CreateNode(XmlNodeType.Element,objType.Name,"");
            string propertyValue=null;
            for(int i=0;i<objProps.Length;i++)
            {
                objProp=objProps[i];
                // An indexer has no single value, so it is passed over; a null value gives "".
                if(objProp.GetIndexParameters().Length!=0) continue;
                // Convert.ToString formats with the current culture, so numbers and dates are
                // written as that culture shows them.
                propertyValue=Convert.ToString(objProp.GetValue(obj,null));
                // Properties marked with XmlElementAttribute become child elements holding the
                // value as text, and all others become attributes. An object with unmarked X=3 and
                // marked Label="a" gives <Point X="3"><Label>a</Label></Point>.
                if(objProp.IsDefined(typeof(XmlElementAttribute),false))
                {
                    XmlNode child=doc.CreateNode(XmlNodeType.Element,objProp.Name,"");
                    child.InnerText=propertyValue;
                    father.AppendChild(child);
                }
                else
                {
                    XmlAttribute attri=doc.CreateAttribute(objProp.Name);
                    attri.Value=propertyValue;
                    father.Attributes.Append(attri);
                }
            }
            // The element is built detached and appended only after all properties are set, so
            // current receives one complete node at its end.
            current.AppendChild(father);
            return father;
        }

        #endregion

        #endregion

        #region  关于删除节点的相关方法

        #region remove all node

        /// 移除 XmlDocument 中所有元素,从新建立的文档开始
        public void RemoveAll()
        {
            // Drops every child of the document, declaration and root included, so root-based
            // methods afterwards find DocumentElement null.
            if(null==doc) return;
            doc.RemoveAll();
        }

        /// 移除指定节点的所有元素
        public void RemoveAll(XmlNode current)
        {
            if(null!=current)
            {
                // Removes both the node's children and its attributes, and the node itself stays
                // in place.
                current.RemoveAll();
            }
        }

        /// <summary>
        /// nodePath is an XPath from the document node; only the first match is cleared.
        /// </summary>
        public void RemoveAll(string nodePath)
        {
            if((nodePath==null)||(nodePath.Length==0)) return;
            XmlNodeList nodeList=SelectNodesWithXpath(nodePath);
            if((nodeList==null)||(nodeList.Count==0)) return;
            RemoveAll(nodeList[0]);
        }

        #endregion

        #region remove method using XmlNode

        /// 移除指定节点的子节点 child 为 father 的子节点
        public bool Remove(XmlNode child)
        { return Remove(doc.DocumentElement,child); }

        /// 移除指定节点的子节点 child 为 father 的子节点
        public bool Remove(XmlNode father,XmlNode child)
        {
            // A father with no children returns false at once. RemoveChild throws
            // ArgumentException when child is not a direct child of father, and that becomes false
            // as well.
            if((father==null)||(!father.HasChildNodes)) return false;
            if(null==child) return false;

            try { father.RemoveChild(child); }
            catch(ArgumentException) { return false; }
            catch(Exception) { return false; }

            return true;
        }

        #endregion

        #region remove method using path/name/property

        /// 将child移除,child为father的子节点,childPath为child相对于father的path
        public bool Remove(XmlNode father,string childPath,RemoveBehavior behavior)
        {
            // childPath is evaluated with father as the context node, and only matches that are
            // direct children of father can be detached.
            if(null==father) return false;
            if((childPath==null)||(childPath.Length==0)) return false;

            XmlNodeList childList=selectNodeList(father,childPath);
            if(null==childList) return false;

            return removeList(father,childList,behavior);
        }

        /// 相当于 Remove(doc.DocumentElement,childPath,behavior);
        public bool Remove(string childPath,RemoveBehavior behavior)
        { return Remove(string.Empty,childPath,behavior); }

        /// 以文档根结点为操作文档 childPath针对fatherPath
        /// 若childPath中第一个字符不是'/',childPath的绝对路径为fatherPath+"/"+childPath
        public bool Remove(string fatherPath,string childPath,RemoveBehavior behavior)
        {
            if(null==doc) return false;
            // With no father path the root's absolute path is used, such as /cfg, so the call acts
            // on the root element's children.
            if((fatherPath==null)||(fatherPath.Length==0)) fatherPath="/"+doc.DocumentElement.Name;
            if((childPath==null)||(childPath.Length==0)) return false;

            // Only the first node matched by fatherPath serves as the parent.
            XmlNodeList list=SelectNodesWithXpath(fatherPath);
            if((list==null)||(list.Count==0)) return false;
            XmlNode node=list[0];
            return Remove(node,childPath,behavior);
        }

        /// 删除参数给定的node,node名,node的值和node属性匹配节点
        /// 如果值为空,将不参与匹配,如果name为空,false
        /// 若childPropertyExpression中无"@",childPropertyExpression的绝对路径应为"[@"+childPropertyExpression.Name+"='"+"属性值pathName]"
        public bool Remove(XmlNode father,string childName,string childText,string[] childPropertyExpression,RemoveBehavior behavior)
        {
            // For father <list>, childName "item", childText "a" and expressions {"id='3'", "on"},
            // the path is self::list/item[.='a'][@id='3'][@on]. A bare name like "on" matches any
            // child that has that attribute, and an expression already holding '@' is used as
            // given.
            if((childName==null)||(childName.Length==0)) return false;
            StringBuilder factor=new StringBuilder();
            // The path starts at father itself, so only its own children match.
            factor.Append("self::");
            factor.Append(father.Name);
            factor.Append("/");
            factor.Append(childName);
            if((childText!=null)&&(childText.Length!=0))
            {
                factor.Append("[.=");
                factor.Append("'");
                factor.Append(childText);
                factor.Append("'");
                factor.Append("]");
            }

            if((null!=childPropertyExpression)&&(childPropertyExpression.Length!=0))
            {
                foreach(string propertyExpression in childPropertyExpression)
                {
                    factor.Append("[");
                    if(propertyExpression.IndexOf('@')==-1)
                    {
                        factor.Append("@");
                    }
                    factor.Append(propertyExpression);
                    factor.Append("]");
                }
            }
            // selectNodeList turns an invalid expression into null, so a malformed filter reports
            // false instead of throwing.
            XmlNodeList childList=selectNodeList(father,factor.ToString());
            if(null==childList) return false;
            return removeList(father,childList,behavior);
        }

        /// <summary>
        /// Uses the root element as the parent.
        /// </summary>
        public bool Remove(string childName,string childText,string[] childPropertyExpression,RemoveBehavior behavior)
        { return Remove(doc.DocumentElement,childName,childText,childPropertyExpression,behavior); }

        /// <summary>
        /// With Single, the result is whether the first match was detached. With All, every match
        /// is attempted and true is returned once the list is non-empty, whatever the per-node
        /// results.
        /// </summary>
        private bool removeList(XmlNode father,XmlNodeList childList,RemoveBehavior behavior)
        {
            if((childList==null)||(childList.Count==0)) return false;

            if(behavior==RemoveBehavior.Single)
                return Remove(father,childList[0]);
            else
            {
                foreach(XmlNode child in childList)
                {
                    Remove(father,child);
                }
            }
            return true;
        }

        #endregion

        #endregion

        #region 关于更新节点的相关方法

        #region update using add/remove

        /// 更新属性
        public bool UpdateAttribute(XmlNode node,string nodePath,object obj)
        {
            // Replacement is remove-then-add: the first node matched by nodePath under node is
            // removed, and obj is appended as a new last child, so the old position among siblings
            // is lost. If removal fails, nothing is added.
            if((node==null)||(null==obj)) return false;
            if((nodePath==null)||(nodePath.Length==0)) return false;

            bool success=Remove(node,nodePath,RemoveBehavior.Single);
            if(!success) return false;
            return (null!=AddNode(node,obj));
        }

        /// 更新属性
        public bool UpdateAttribute(string fatherPath,string nodePath,object obj)
        {
            // fatherPath is evaluated from the root element, so "section" means the root's section
            // children; a missing or invalid path gives false.
            XmlNode father=selectSingleNode(doc.DocumentElement,fatherPath);
            if(null==father) return false;
            return UpdateAttribute(father,nodePath,obj);
        }

        /// 更新属性
        public bool UpdateAttribute(string nodePath,object obj)
        {
            // Paths are taken relative to the root element.
            if(null==doc) return false;
            return UpdateAttribute(doc.DocumentElement,nodePath,obj);
        }

        #endregion

        #region update using setValue

        /// <summary>
        /// Each expression has the form name=value, so "port=8080" sets an existing port attribute
        /// to "8080". Names not already present are not added, and the result is true once the node
        /// has attributes and the array is non-empty, even if nothing changed.
        /// </summary>
        public bool UpdateAttribute(XmlNode node,string[] propertyExpression)
        {
            // Only existing attributes are changed, so a node without any gives false.
            if((node==null)||(node.Attributes.Count==0)) return false;
            if((propertyExpression==null)||(propertyExpression.Length==0)) return false;

            int j;
            int len=propertyExpression.Length;
            string[] first=new string[len];
            string[] appendix=new string[len];
            string pe=null;

            for(int i=0;i<len;i++)
            {
                pe=propertyExpression[i];
                j=pe.IndexOf('=');
                // Entries without '=' or with nothing after it, such as "name=", are skipped, so
                // an attribute cannot be set to empty this way.
                if(j!=-1&&j<pe.Length-1)
                {
                    first[i]=pe.Substring(0,j);
                    appendix[i]=pe.Substring(j+1);
                }
            }

            XmlAttributeCollection attris=node.Attributes;

            for(int i=0;i<len;i++)
            {
                // Lookup is by qualified name, and a name with no matching attribute is passed
                // over.
                if(null!=attris[first[i]])
                {
                    attris[first[i]].Value=appendix[i];
                }
            }
            return true;
        }

        public bool UpdateAttribute(string fatherPath,string nodePath,string[] propertyExpression)
        {
            XmlNode father=selectSingleNode(doc.DocumentElement,fatherPath);
            if(null==father) return false;
            // nodePath is relative to the father found from the root; a missing node gives null,
            // and the call returns false.
            return UpdateAttribute(selectSingleNode(father,nodePath),propertyExpression);
        }

        public bool UpdateAttribute(string nodePath,string[] propertyExpression)
        {
            // nodePath is evaluated from the root element, and only its first match is updated.
            XmlNode node=selectSingleNode(doc.DocumentElement,nodePath);
            if(null==node) return false;
            return UpdateAttribute(node,propertyExpression);
        }

        /// <summary>
        /// 更新文本
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nodeText"></param>
        /// <returns></returns>
        public bool UpdateText(XmlNode node,string nodeText)
        {
            // Empty text is rejected, so a node cannot be cleared here. Assigning InnerText
            // replaces all of the node's children with a single text node.
            if(null==node) return false;
            if((nodeText==null)||(nodeText.Length==0)) return false;

            node.InnerText=nodeText;
            return true;
        }

        public bool UpdateText(XmlNode father,string nodePath,string nodeText)
        {
            if((nodeText==null)||(nodeText.Length==0)) return false;
            // Only the first node matched under father is changed.
            XmlNode node=selectSingleNode(father,nodePath);
            if(null==node) return false;
            return UpdateText(node,nodeText);
        }

        public bool UpdateText(string fatherPath,string nodePath,string nodeText)
        {
            // fatherPath is evaluated from the root element.
            XmlNode father=selectSingleNode(doc.DocumentElement,fatherPath);
            if(null==father) return false;
            return UpdateText(father,nodePath,nodeText);
        }

        public bool UpdateText(string nodePath,string nodeText)
        {
            if(null==doc) return false;
            // nodePath is evaluated from the root element.
            return UpdateText(doc.DocumentElement,nodePath,nodeText);
        }

        #endregion

        #endregion

        #region 解析处理字符串
        /// <summary>
        /// Joins names into a relative path, so {"a","b","c"} gives a/b/c. An empty array or any
        /// null or empty entry gives string.Empty, which every caller treats as an invalid query.
        /// </summary>
        private string concatString(string[] items)
        {
            if(items.Length==0) return string.Empty;
            for(int i=0;i<items.Length;i++)
            {
                if(string.IsNullOrEmpty(items[i])) return string.Empty;
            }
            StringBuilder sb=new StringBuilder(items[0]);
            for(int i=1;i<items.Length;i++)
            {
                sb=sb.Append("/").Append(items[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Serializes obj with an XmlSerializer for its runtime type and returns the text. Any
        /// exception, including one for a type XmlSerializer cannot handle, yields string.Empty.
        /// </summary>
        private string parseObjectToXmlString(object obj)
        {
            if(null==obj) return string.Empty;
            StringWriter stringWriter=null;
            try
            {
                Type objType=obj.GetType();
                StringBuilder sb=new StringBuilder();
                stringWriter=new StringWriter(sb);
                XmlSerializer serializer=new System.Xml.Serialization.XmlSerializer(objType);
                serializer.Serialize(stringWriter,obj);
                return stringWriter.GetStringBuilder().ToString();
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
                // Close runs on both the success and the failure path; the returned text was
                // already copied out of the builder.
                stringWriter.Close();
            }
        }
        #endregion

        /// <summary>
        /// Unlike the public Select methods, any exception from the XPath becomes null, so callers
        /// cannot tell a malformed path from one with no match. The node returned is the first
        /// match in document order.
        /// </summary>
        private XmlNode selectSingleNode(XmlNode father,string nodePath)
        {
            if(null==father) return null;
            if((nodePath==null)||(nodePath.Length==0)) return null;

            XmlNode child=null;
            try { child=father.SelectSingleNode(nodePath); }
            catch(XmlException) { return null; }
            catch(Exception) { return null; }

            return child;
        }

        /// <summary>
        /// Same as selectSingleNode but returns every match; failures give null, while a valid path
        /// with no match gives an empty list.
        /// </summary>
        private XmlNodeList selectNodeList(XmlNode father,string nodePath)
        {
            if(null==father) return null;
            if((nodePath==null)||(nodePath.Length==0)) return null;

            XmlNodeList childList=null;
            try { childList=father.SelectNodes(nodePath); }
            catch(XmlException) { return null; }
            catch(Exception) { return null; }

            return childList;
        }
    }
}
