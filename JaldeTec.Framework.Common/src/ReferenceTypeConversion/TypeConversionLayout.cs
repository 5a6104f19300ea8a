using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace JaldeTec.Framework.Common.ReferenceTypeConversion
{
    /// <summary>
    /// Dönüşüm tablosu.
    /// </summary>
    public class TypeConversionLayout : List<TypeConversionLayoutItem>
    {
        /// <summary>
        /// XML olarak kaydedilmiş dönüşüm tablosunu açar.
        /// </summary>
        /// <param name="path">Dönüşüm tablosu dosyasının yolu.</param>
        /// <returns>Dönüşüm tablosu.</returns>
        public static TypeConversionLayout OpenTypeConversionLayoutFromFile(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (TypeConversionLayout)new XmlSerializer(typeof(TypeConversionLayout)).Deserialize(stream);
            }
        }
    }
}
