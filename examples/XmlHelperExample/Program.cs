/*
 * Loads the XML file named on the command line and prints three name-to-value mappings for its
 * root: its child elements, its attributes, and every element below it as XmlReaderHelper reads
 * them. It then appends a note element under the root and writes the whole document to standard
 * output.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using MyLibrary.XmlHelper;

namespace XmlHelperExample
{
    /// <summary>
    /// Prints what the XmlHelper classes read from an XML file, then adds a node and writes the
    /// document to standard output.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: XmlHelperExample FILE");
                // Exit code 2 marks a usage error, kept apart from 1, which marks a file that
                // fails to load.
                return 2;
            }
            XmlDOMHelper helper = new XmlDOMHelper(args[0]);
            if (null == helper.Doc)
            {
                Console.Error.WriteLine("cannot load " + args[0]);
                return 1;
            }
            string root = helper.GetRoot().Name;
            Print("children of " + root, helper.GetChildMapping());
            Print("attributes of " + root, helper.GetAttributeMappingWithNode(helper.GetRoot()));
            Print("elements below " + root, XmlReaderHelper.GetElements(args[0], root));
            helper.AddNodeWithText("<note>added by XmlHelperExample</note>");
            helper.Flush(Console.Out);
            Console.WriteLine();
            return 0;
        }

        private static void Print(string heading, StringDictionary mapping)
        {
            Console.WriteLine(heading + ":");
            // StringDictionary stores its keys in lower case and enumerates them in no fixed
            // order.
            foreach (DictionaryEntry entry in mapping)
                Console.WriteLine("  " + entry.Key + " = " + entry.Value);
        }
    }
}
