/*
 * Turns an object graph into indented XML by reflecting over public properties, and rebuilds
 * objects from such XML. Serialize writes one element per object, named after its runtime type. It
 * sends each property by type code to a numeric, enum, string or complex writer, and a list
 * becomes a wrapper element with one element per item. Deserialize follows the same routing in
 * reverse: it finds each value in the child element named after the property and converts the text
 * with the invariant culture. Properties marked JaldeTecXmlIgnoreAttribute are skipped both ways,
 * and most per-property failures are swallowed so the rest of the object still goes through.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;

using JaldeTec.Framework.Common.Configuration;
using JaldeTec.Framework.Common.Extension;
using JaldeTec.Framework.Common.XmlHelper;

namespace JaldeTec.Framework.Common.Serialization
{
    public class JaldeTecXmlSerializer
    {
        #region serialize related
        /// <summary>
        /// The writer is flushed but not closed, so the caller's stream stays open and positioned
        /// after the document; with a null encoding XmlTextWriter writes UTF-8. The empty tag name
        /// makes the root element take the runtime type name of o.
        /// </summary>
        public void Serialize(Stream stream, object o)
        {
            XmlTextWriter writer = new XmlTextWriter(stream, null);
            writer.Formatting = Formatting.Indented;
            writer.Indentation = 2;
            writer.WriteStartDocument();
            Serialize(o, writer, "");
            writer.WriteEndDocument();
            writer.Flush();
        }

        /// <summary>
        /// A null object writes nothing, so a null property or null list item simply has no
        /// element. An empty tagName falls back to the runtime type name, which gives list items
        /// the names that DeserializeList later matches against candidate types.
        /// </summary>
        private void Serialize(object sourceObject, XmlWriter writer, string tagName = "")
        {
            try
            {
                if (sourceObject != null)
                {
                    tagName = tagName.IsNullOrEmpty() ? sourceObject.GetType().Name : tagName;
                    writer.WriteStartElement(tagName);

                    //işaretlenmiş property ler follow edilir.
                    PropertyInfo[] propertyInfoArray = sourceObject.GetType().GetProperties();
                    foreach (PropertyInfo propertyInfo in propertyInfoArray)
                        WriteProperty(sourceObject, propertyInfo, writer);

                    writer.WriteEndElement();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void WriteProperty(object targetObject, PropertyInfo propertyInfo, XmlWriter xmlWriter)
        {
            if (propertyInfo.GetCustomAttributes(typeof(JaldeTecXmlIgnoreAttribute), true).Count() > 0) return;

            // Type.GetTypeCode reports an enum by its underlying type, so enums arrive as Int32 or
            // UInt32 here. For Nullable<T> the underlying type's code is used instead, and
            // bNullable tells CheckEnum to unwrap it.
            TypeCode propertyTypeCode = Type.GetTypeCode(propertyInfo.PropertyType);

            bool bNullable = false;
            
            if (propertyInfo.PropertyType.IsGenericType && propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                propertyTypeCode = Type.GetTypeCode(Nullable.GetUnderlyingType(propertyInfo.PropertyType));
                bNullable = true;
            }
            switch (propertyTypeCode)
            {
                case TypeCode.DBNull:
                    break;
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    WriteNumeric(targetObject, propertyInfo, xmlWriter);
                    break;
                case TypeCode.Empty:
                    break;
                // An enum whose underlying type is not Int32 or UInt32 falls to WriteString below
                // and is written by its ToString member name.
                case TypeCode.Int32:
                case TypeCode.UInt32:
                    CheckEnum(targetObject, propertyInfo, xmlWriter, bNullable);
                    break;
                // Object covers classes, generic collections and structs that are not primitives,
                // such as Guid or TimeSpan; CheckComplexType handles neither of the first two
                // branches for such structs, so they produce no element.
                case TypeCode.Object:
                    CheckComplexType(targetObject, propertyInfo, xmlWriter);
                    break;
                case TypeCode.Boolean:
                case TypeCode.Char:
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.DateTime:
                case TypeCode.String:
                    WriteString(targetObject, propertyInfo, xmlWriter);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The wrapper element takes the property name and each item is written under its own
        /// runtime type name; for example, a list holding a Circle and a Square gives a Shapes
        /// element containing a Circle element and a Square element. A null list writes no wrapper
        /// at all.
        /// </summary>
        private void SerializeList(string listName, IEnumerable list, XmlWriter xmlWriter)
        {
            if (list != null)
            {
                xmlWriter.WriteStartElement(listName);
                foreach (object obj in list)
                {
                    Serialize(obj, xmlWriter);
                }

                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// A null value of a nullable number throws on Equals, and the catch writes nothing. Equals
        /// only matches a boxed value of the same type, so 0d matches a double zero but not a
        /// decimal zero, which is why all three zero forms are checked.
        /// </summary>
        private void WriteNumeric(object o, PropertyInfo propertyInfo, XmlWriter xmlWriter)
        {
            try
            {
                object obj = propertyInfo.GetValue(o, null);
                string s;
                // a number other than zero is written in invariant culture with all its decimals, so it reads back unchanged
                if (!obj.Equals(0d) && !obj.Equals(0m) && !obj.Equals(0f))
                    s = string.Format(CultureInfo.InvariantCulture, "{0}", obj);
                else
                    s = obj.ToString();

                WriteString(propertyInfo.Name, s, xmlWriter);
            }
            catch
            { }
        }

        /// <summary>
        /// Null or empty values are dropped, so an empty string property produces no element and
        /// reads back as whatever the constructor set.
        /// </summary>
        private void WriteString(string key, string value, XmlWriter xmlWriter)
        {
            try
            {
                if (!value.IsNullOrEmpty()) 
                    xmlWriter.WriteElementString(key, value);
            }
            catch
            { }
        }

        /// <summary>
        /// DateTime is formatted with the invariant culture so ReadStringInto can parse it back
        /// with Convert.ChangeType under the same culture; other values use their own ToString,
        /// e.g. a bool becomes True or False. A null value throws inside the try and nothing is
        /// written.
        /// </summary>
        private void WriteString(object o, PropertyInfo propertyInfo, XmlWriter xmlWriter)
        {
            try
            {
                Type tmpnullablePropType = propertyInfo.PropertyType;
                if (propertyInfo.PropertyType.IsGenericType && propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    tmpnullablePropType = Nullable.GetUnderlyingType(propertyInfo.PropertyType);
                }

                string value;
                if (tmpnullablePropType == typeof(DateTime))
                {
                    value = ((DateTime)propertyInfo.GetValue(o, null)).ToString(CultureInfo.InvariantCulture);
                }
                else
                    value = propertyInfo.GetValue(o, null).ToString();
                
                WriteString(propertyInfo.Name, value, xmlWriter);
            }
            catch
            { }
        }
        
        /// <summary>
        /// Only generic types that implement IEnumerable are treated as lists; other reference
        /// types are written as nested objects with their own properties.
        /// </summary>
        private void CheckComplexType(object targetObject, PropertyInfo propertyInfo, XmlWriter xmlWriter)
        {
            if (propertyInfo.PropertyType.IsGenericType && typeof(IEnumerable).IsAssignableFrom(propertyInfo.PropertyType))
            {
                SerializeList(propertyInfo.Name, (IEnumerable)propertyInfo.GetValue(targetObject, null), xmlWriter);
            }
            else if (propertyInfo.PropertyType.IsClass)
            {
                object inspectedObject = propertyInfo.GetValue(targetObject, null);

                string customTypeClassVirtualName = propertyInfo.Name;

                if (inspectedObject != null)
                {
                    Type virtualType = inspectedObject.GetType();

                    // When the runtime type differs from the declared property type, the element
                    // is named after the runtime type instead of the property; for example, a
                    // Shape property holding a Circle is written as a Circle element.
                    if (virtualType == propertyInfo.PropertyType)
                        customTypeClassVirtualName = propertyInfo.Name;
                    else
                        customTypeClassVirtualName = virtualType.Name;
                }

                Serialize(inspectedObject, xmlWriter, customTypeClassVirtualName);
            }
        }

        /// <summary>
        /// Reached for every Int32 or UInt32 property, so a plain int? also enters the first branch
        /// because nullable is true. For int? 5, GetField("5") returns null, the resulting
        /// exception is caught, val stays null and WriteString writes 5. An enum member carrying
        /// XmlEnum with Name "A" is written as A rather than its member name.
        /// </summary>
        private void CheckEnum(object o, PropertyInfo propertyInfo, XmlWriter xmlWriter, bool nullable)
        {
            if (propertyInfo.PropertyType.IsEnum || nullable)
            {
                string value = propertyInfo.GetValue(o, null)?.ToString();
                object[] val = null;

                try
                {
                    Type enumType = propertyInfo.PropertyType;
                    if (nullable) enumType = Nullable.GetUnderlyingType(enumType);

                    // A null value makes GetField throw, which the empty catch absorbs; the
                    // fallback WriteString then also fails on the null and writes nothing.
                    val = enumType.GetField(value).GetCustomAttributes(typeof(XmlEnumAttribute), true);
                }
                catch { }

                if ((val != null) && (val.Count() > 0))
                {
                    WriteString(propertyInfo.Name, ((XmlEnumAttribute)val[0]).Name, xmlWriter);
                }
                else
                    WriteString(o, propertyInfo, xmlWriter);
            }
            else
                WriteString(o, propertyInfo, xmlWriter);
        }
        #endregion

        #region deserialize related
        /// <summary>
        /// Each overload loads the whole document with XmlResolver set to null, so no external
        /// resources are fetched. It then maps the root element onto a new instance of the
        /// requested type; the root element's own name is never checked.
        /// </summary>
        public T Deserialize<T>(TextReader textReader)
        {
            XDocument xDocument = XDocument.Load(new XmlTextReader(textReader) { XmlResolver = null });
            return (T)Deserialize(typeof(T), xDocument.Root);
        }

        public T Deserialize<T>(Stream stream)
        {
            XDocument xDocument = XDocument.Load(new XmlTextReader(stream) { XmlResolver = null });
            return (T)Deserialize(typeof(T), xDocument.Root);
        }

        public object Deserialize(Stream stream, Type type)
        {
            XDocument xDocument = XDocument.Load(new XmlTextReader(stream) { XmlResolver = null });
            return Deserialize(type, xDocument.Root);
        }

        /// <summary>
        /// Picks the concrete type by matching the element's local name against the candidates'
        /// short Name, and the first match wins. An unmatched name leaves targetType null,
        /// CreateInstance throws and the catch returns null, so the list gets a null item. itemType
        /// is used only when the container is not an element.
        /// </summary>
        private object Deserialize(IList<Type> targetTypes, Type itemType, XContainer xContainer)
        {
            try
            {
                if (xContainer == null) return null;

                Type targetType = itemType;
                if (xContainer is XElement)
                {
                    targetType = targetTypes.Where(x => x.Name.Equals((xContainer as XElement).Name.LocalName)).FirstOrDefault();
                }

                // Both Deserialize overloads need a public parameterless constructor on the target
                // type; without one the catch returns null.
                object deserializedObject = Activator.CreateInstance(targetType);

                PropertyInfo[] targetTypePropertyInfoArray = targetType.GetProperties();
                foreach (PropertyInfo propertyInfo in targetTypePropertyInfoArray)
                    ReadPropertyInto(deserializedObject, propertyInfo, xContainer);

                return deserializedObject;
            }
            catch
            {
                return null;
            }
        }

        private object Deserialize(Type targetType, XContainer xContainer)
        {
            try
            {
                if (xContainer == null) return null;

                object deserializedObject = Activator.CreateInstance(targetType);

                //işaretlenmiş property ler follow edilir.
                PropertyInfo[] targetTypePropertyInfoArray = targetType.GetProperties();
                foreach (PropertyInfo propertyInfo in targetTypePropertyInfoArray)
                    ReadPropertyInto(deserializedObject, propertyInfo, xContainer);

                return deserializedObject;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same routing as WriteProperty so each property is read the way it was written.
        /// Numbers share ReadStringInto with the other primitives because they were written as
        /// plain text.
        /// </summary>
        private void ReadPropertyInto(object targetObject, PropertyInfo propertyInfo, XContainer xContainer)
        {
            if (propertyInfo.GetCustomAttributes(typeof(JaldeTecXmlIgnoreAttribute), true).Count() > 0) return;

            TypeCode propertyTypeCode = Type.GetTypeCode(propertyInfo.PropertyType);
            if (propertyInfo.PropertyType.IsGenericType && propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                propertyTypeCode = Type.GetTypeCode(Nullable.GetUnderlyingType(propertyInfo.PropertyType));

            switch (propertyTypeCode)
            {
                case TypeCode.DBNull:
                    break;
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    ReadStringInto(targetObject, propertyInfo, xContainer);
                    break;
                case TypeCode.Empty:
                    break;
                case TypeCode.Int32:
                case TypeCode.UInt32:
                    CheckAndReadEnumInto(targetObject, propertyInfo, xContainer);
                    break;
                case TypeCode.Object:
                    ReadComplexTypeInto(targetObject, propertyInfo, xContainer);
                    break;
                case TypeCode.Boolean:
                case TypeCode.Char:
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.DateTime:
                case TypeCode.String:
                    ReadStringInto(targetObject, propertyInfo, xContainer);
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Tries XmlEnum names first so values written by CheckEnum round-trip, then falls back to
        /// Enum.Parse on the member name, which also accepts a numeric string. A missing element or
        /// an unknown name throws inside the try, and the property keeps its current value.
        /// </summary>
        private void CheckAndReadEnumInto(object targetObject, PropertyInfo propertyInfo, XContainer xContainer)
        {
            Type enumType = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType;
            if (enumType.IsEnum)
            {
                try
                {
                    XElement xElement = xContainer.Elements().Where(x => x.Name.LocalName.Equals(propertyInfo.Name)).FirstOrDefault();
                    FieldInfo xmlEnumField = enumType.GetFields().Where(x => x.GetCustomAttributes(typeof(XmlEnumAttribute), true).Cast<XmlEnumAttribute>().Any(a => a.Name == xElement.Value)).FirstOrDefault();
                    object enumValue = xmlEnumField != null ? xmlEnumField.GetValue(null) : Enum.Parse(enumType, xElement.Value);
                    propertyInfo.SetValue(targetObject, enumValue, null);
                }
                catch { }
            }
            else
                 ReadStringInto(targetObject, propertyInfo, xContainer);
        }
        
        /// <summary>
        /// Takes the first child element named after the property; when none exists, reading Value
        /// throws and the property is left unchanged. Convert.ChangeType cannot target
        /// Nullable&lt;T&gt;, so the underlying type is used; for example, text 2.5 for a double?
        /// property becomes a boxed double 2.5, which SetValue accepts.
        /// </summary>
        private void ReadStringInto(object targetObject, PropertyInfo propertyInfo, XContainer xContainer)
        {
            try
            {
                XElement xElement = xContainer.Elements().Where(x => x.Name.LocalName.Equals(propertyInfo.Name)).FirstOrDefault();
                //target type cast edilecek neseye en uygun türü özelliğe set eder.
                Type realSetType = propertyInfo.PropertyType;
                if (propertyInfo.PropertyType.IsGenericType && propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    realSetType = Nullable.GetUnderlyingType(propertyInfo.PropertyType);

                object targetTypedPropertyValue = Convert.ChangeType(xElement.Value, realSetType, CultureInfo.InvariantCulture);
                propertyInfo.SetValue(targetObject, targetTypedPropertyValue, null);
            }
            catch
            { }
        }

        /// <summary>
        /// Lists go through DeserializeList; other classes are read from the child element named
        /// after the property.
        /// </summary>
        private void ReadComplexTypeInto(object targetObject, PropertyInfo propertyInfo, XContainer xContainer)
        {
            if (propertyInfo.PropertyType.IsGenericType && typeof(IEnumerable).IsAssignableFrom(propertyInfo.PropertyType))
            {
                object collectionObject = DeserializeList(propertyInfo, xContainer);
                propertyInfo.SetValue(targetObject, collectionObject, null);
            }
            else if (propertyInfo.PropertyType.IsClass)
            {
                XElement xElement = xContainer.Elements().Where(x => x.Name.LocalName.Equals(propertyInfo.Name)).FirstOrDefault();
                object deserializedObject = null;

                if (xElement == null)
                {
                    IList<Type> derivedTypes = GetDerivedTypes(propertyInfo.PropertyType);

                    XElement xElement1 = null;
                    Type targetType = null;

                    // The container passed here is null, so Deserialize returns null at its first
                    // check and the property is set to null.
                    deserializedObject = Deserialize(targetType, xElement1);
                }
                else
                    deserializedObject = Deserialize(propertyInfo.PropertyType, xElement);

                propertyInfo.SetValue(targetObject, deserializedObject, null);
            }
        }

        /// <summary>
        /// Searches only the base type's own assembly, and the result includes the base type itself
        /// because every type is assignable to itself.
        /// </summary>
        private IList<Type> GetDerivedTypes(Type baseType)
        {
            return baseType.Assembly.GetTypes().Where(x => baseType.IsAssignableFrom(x)).ToList();
        }

        /// <summary>
        /// Always builds a List&lt;T&gt; of the first generic argument, whatever collection type
        /// the property declares, and adds one item per child of the element named after the
        /// property. A missing element throws and the method returns null, which
        /// ReadComplexTypeInto then assigns to the property.
        /// </summary>
        private object DeserializeList(PropertyInfo propertyInfo, XContainer xContainer)
        {
            try
            {
                Type itemType = propertyInfo.PropertyType.GetGenericArguments()[0];
                IList<Type> derivedTypes = GetDerivedTypes(itemType);

                XElement xElement = xContainer.Elements().Where(x => x.Name.LocalName.Equals(propertyInfo.Name)).FirstOrDefault();
                Type listType = typeof(List<>);
                Type concreteType = listType.MakeGenericType(new Type[] { itemType });
                IList collection = (IList)Activator.CreateInstance(concreteType);
                
                foreach (XElement xItem in xElement.Elements())
                    collection.Add(Deserialize(derivedTypes, itemType, xItem));

                return collection;
            }
            catch
            {
                return null;
            }
        }
        #endregion
    }
}
