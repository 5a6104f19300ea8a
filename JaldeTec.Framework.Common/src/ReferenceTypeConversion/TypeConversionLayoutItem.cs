namespace JaldeTec.Framework.Common.ReferenceTypeConversion
{
    /// <summary>
    /// Dönüşüm tablosu içindeki nesne.
    /// </summary>
    public class TypeConversionLayoutItem
    {
        /// <summary>
        /// Kaynak nesneinin özellik adı.
        /// </summary>
        public string SourceName
        {
            get;
            set;
        }

        /// <summary>
        /// Hedef nesnenin özellik adı.
        /// </summary>
        public string TargetName
        {
            get;
            set;
        }
    }
}
