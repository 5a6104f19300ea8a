/*
 * Picks the serializer; only CMXml honours JaldeTecXmlIgnore, per the tests.
 */
namespace JaldeTec.Framework.Common.Enumerators
{
    public enum SerializationType
    {
        Xml,
        Binary,
        CMXml
    }
}
