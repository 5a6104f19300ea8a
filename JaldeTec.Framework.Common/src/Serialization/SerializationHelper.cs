/*
 * Converts values of T to and from strings in three formats chosen by SerializationType. Xml uses
 * XmlSerializer, Binary uses BinaryFormatter with Base64 text, and any other value uses
 * JaldeTecXmlSerializer. The string methods swallow every exception and return default(T) or an
 * empty string, so a failure looks like an empty result. A second group converts to and from
 * XmlNode with XmlSerializer without catching errors, and RemoveAllNamespaces rebuilds XML using
 * local names only.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using JaldeTec.Framework.Common.Enumerators;
using JaldeTec.Framework.Common.Configuration;

namespace JaldeTec.Framework.Common.Serialization
{
    /// <summary>
    /// Seriliazation ve Deserilaziton yapan yardımcı sınıf.
    /// </summary>
    public static class SerializationHelper<T>
    {
        #region String
        /// <summary>
        /// XML stringini nesneye aktarır.
        /// </summary>
        /// <param name="source">Xml String değer.</param>
        /// <returns>T tipi Nesne.</returns>
        public static T DeserializeFromString(string source, SerializationType serializationType)
        {
            switch (serializationType)
            {
                case SerializationType.Xml:
                    return XmlDeserializationFromString(source);
                case SerializationType.Binary:
                    return BinaryDeserializationFromString(source);
                default:
                    // Every SerializationType other than Xml and Binary, including undefined
                    // numeric values, takes this branch to the JaldeTec XML format.
                    return CMXmlDeserializationFromString(source);
            }
        }

        /// <summary>
        /// Verilen Nesneyi Xml String'e aktarır.
        /// </summary>
        /// <returns>Xml String.</returns>
        public static string SerializeToString(T source, SerializationType serializationType)
        {
            switch (serializationType)
            {
                case SerializationType.Xml:
                    return XmlSerializationToString(source);
                case SerializationType.Binary:
                    return BinarySerializationToString(source);
                default:
                    return CMXmlSerializationToString(source);
            }
        }

        /// <summary>
        /// XML stringini nesneye aktarır.
        /// </summary>
        /// <param name="source">Xml String değer.</param>
        /// <returns>T tipi Nesne.</returns>
        private static T CMXmlDeserializationFromString(string source)
        {
            // Returns default(T), which is null for reference types, when the text is not
            // well-formed XML. JaldeTecXmlSerializer already swallows per-property errors, so a
            // partly filled object can also come back.
            try
            {
                using (var stringReader = new StringReader(source))
                {
                    JaldeTecXmlSerializer serializer = new JaldeTecXmlSerializer();
                    return serializer.Deserialize<T>(stringReader);
                }
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Verilen Nesneyi Xml String'e aktarır.
        /// </summary>
        /// <returns>Xml String.</returns>
        private static string CMXmlSerializationToString(T source)
        {
            try
            {
                using (var mem = new MemoryStream())
                {
                    JaldeTecXmlSerializer serializer = new JaldeTecXmlSerializer();

                    using (var memReader = new StreamReader(mem))
                    {
                        serializer.Serialize(mem, source);

                        mem.Flush();
                        // Serialize leaves the stream positioned after the written XML, so it is
                        // rewound before the StreamReader reads it back; disposing the reader also
                        // disposes mem.
                        mem.Seek(0, SeekOrigin.Begin);
                        return memReader.ReadToEnd();
                    }
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// XML stringini nesneye aktarır.
        /// </summary>
        /// <param name="source">Xml String değer.</param>
        /// <returns>T tipi Nesne.</returns>
        private static T XmlDeserializationFromString(string source)
        {
            try
            {
                using (var stringReader = new StringReader(source))
                {
                    // XmlSerializer needs T to be public with a public parameterless constructor;
                    // any failure to build or read becomes default(T).
                    var serializer = new XmlSerializer(typeof(T));
                    return (T)serializer.Deserialize(stringReader);
                }
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Verilen Nesneyi Xml String'e aktarır.
        /// </summary>
        /// <returns>Xml String.</returns>
        private static string XmlSerializationToString(T source)
        {
            try
            {
                using (var mem = new MemoryStream())
                {
                    var serializer = new XmlSerializer(typeof(T));

                    using (var memReader = new StreamReader(mem))
                    {
                        serializer.Serialize(mem, source);

                        mem.Flush();
                        // Rewinding is needed because XmlSerializer leaves the position at the end
                        // of what it wrote; otherwise ReadToEnd would return an empty string.
                        mem.Seek(0, SeekOrigin.Begin);
                        return memReader.ReadToEnd();
                    }
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Binary String'i nesneye aktarır.
        /// </summary>
        /// <param name="source">Binary String değer.</param>
        /// <returns>T tipi Nesne.</returns>
        private static T BinaryDeserializationFromString(string source)
        {
            try
            {
                // The text must be Base64 as produced by BinarySerializationToString; invalid
                // Base64 makes FromBase64String throw FormatException, which the catch turns into
                // default(T).
                using (var mem = new MemoryStream(Convert.FromBase64String(source)))
                {
                    var binaryFormatter = new BinaryFormatter();
                    return (T)binaryFormatter.Deserialize(mem);
                }
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Verilen Nesneyi Binary String'e aktarır.
        /// </summary>
        /// <returns>Binary String.</returns>
        private static string BinarySerializationToString(T source)
        {
            try
            {
                using (var mem = new MemoryStream())
                {
                    // BinaryFormatter requires the object's type to be marked serializable,
                    // otherwise the exception is caught and an empty string comes back; Base64
                    // keeps the raw bytes intact inside a string.
                    var binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Serialize(mem, source);
                    return Convert.ToBase64String(mem.ToArray());
                }
            }
            catch
            {
                return string.Empty;
            }
        }
        #endregion

        #region XMLPart

        public static XmlNode Serialize(T obj)
        {
            // Passes an empty root name to the overload below.
            return Serialize(obj, string.Empty);
        }

        /// <summary>
        /// Serializes an object to an XML node
        /// </summary>
        /// <param name="obj">Object you want to serialize</param>
        /// <param name="rootName">Name of the root element</param>
        /// <returns>The newly created node</returns>
        public static XmlNode Serialize(T obj, string rootName)
        {
            // The object is written to text and then parsed into a new XmlDocument, so the
            // returned node belongs to that document and must be imported with ImportNode before
            // being added to another document.
            XmlDocument doc = new XmlDocument();
            using (StringWriter sw = new StringWriter())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T), new XmlRootAttribute(rootName));
                serializer.Serialize(sw, obj);
                doc.LoadXml(sw.ToString());
            }
            return doc.DocumentElement;
        }

        /// <summary>
        /// Deserializes an XML node to an object of the specified type
        /// </summary>
        /// <param name="xmlNode">XML node you serialized in the past</param>
        /// <returns>An object of the specified type</returns>
        public static T Deserialize(XmlNode xmlNode)
        {
            // Reads the node's OuterXml, so the node itself must be the root element XmlSerializer
            // expects for T; unlike the string methods, exceptions reach the caller.
            T obj;
            using (StringReader sr = new StringReader(xmlNode.OuterXml))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                obj = (T)serializer.Deserialize(sr);
            }
            return (obj);
        }

        /// <summary>
        /// Parses the text, strips namespaces recursively and returns the result through
        /// XElement.ToString, which indents the output and writes no XML declaration.
        /// </summary>
        public static string RemoveAllNamespaces(string xmlDocument)
        {
            XElement xmlDocumentWithoutNs = RemoveAllNamespaces(XElement.Parse(xmlDocument));

            return xmlDocumentWithoutNs.ToString();
        }

        /// <summary>
        /// Leaf elements keep their text value and every attribute except namespace declarations.
        /// Elements with children are rebuilt from their attributes and recursively cleaned child
        /// elements only, so text or comments mixed between child elements are dropped. Element
        /// names lose their namespace; for example, a:Item containing a:Id becomes Item containing
        /// Id. Attributes keep their own full names.
        /// </summary>
        private static XElement RemoveAllNamespaces(XElement xmlDocument)
        {
            if (!xmlDocument.HasElements)
            {
                XElement xElement = new XElement(xmlDocument.Name.LocalName);
                xElement.Value = xmlDocument.Value;

                foreach (XAttribute attribute in xmlDocument.Attributes().Where(a => !a.IsNamespaceDeclaration))
                    xElement.Add(attribute);

                return xElement;
            }
            return new XElement(xmlDocument.Name.LocalName, xmlDocument.Attributes().Where(a => !a.IsNamespaceDeclaration), xmlDocument.Elements().Select(el => RemoveAllNamespaces(el)));
        }

        #endregion XMLPart
    }
}
