using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;

namespace MyLibrary.XmlHelper
{
    /// <summary>
    /// This class serialize objects to strings.             
    /// </summary>
    [Serializable()]
    public abstract class SerializableObject
    {
        public SerializableObject()
        {
        }

        /// <summary>
        /// Will return representation of this SerializableObject as an xml string.
        /// </summary>
        /// <returns>An xml string</returns>
        public virtual string ToXmlString()
        {
            // Null until creation succeeds; if the constructor fails, Close in finally throws
            // NullReferenceException.
            StringWriter writer = null;
            try
            {
                // Get the object type
                Type objectType = this.GetType();

                // Create a string builder
                StringBuilder settingXml = new StringBuilder();

                // Create a string writer
                writer = new StringWriter(settingXml);
                // Create an XmlSerializer specifying the type
                XmlSerializer serializer = new XmlSerializer(objectType);

                // Serialize the Object (to the string) using the XmlSerializer
                serializer.Serialize(writer, this);

                // Return the string
                return writer.GetStringBuilder().ToString();
            }
            catch
            {
                // Any serialization failure, such as a type without a public parameterless
                // constructor, gives an empty string instead of an exception.
                return string.Empty;
            }
            finally
            {
                writer.Close();
            }
        }

    }
}
