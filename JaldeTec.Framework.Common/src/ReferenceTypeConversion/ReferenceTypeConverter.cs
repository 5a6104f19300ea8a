using System;
using System.Reflection;

using JaldeTec.Framework.Common.Extension;
using JaldeTec.Framework.Common.Configuration;

namespace JaldeTec.Framework.Common.ReferenceTypeConversion
{
    /// <summary>
    /// Reference type için dönüşüm işlemlerini yapan sınıf.
    /// </summary>
    public class ReferenceTypeConverter
    {
        /// <summary>
        /// Verilen nesneyi, belirtilen türe dönüştürür.
        /// </summary>
        /// <typeparam name="T">Dönüşüm yaplacak tür.</typeparam>
        /// <param name="obj">Dönüştürülerek T türüne aktarılması istenen nesne.</param>
        /// <returns>Dönüştürülerek T türüne aktarılmış nesne.</returns>
        public T ConvertTo<T>(object obj)
        {
            T hedefNesne = Activator.CreateInstance<T>();

            try
            {
                PropertyInfo[] piArray = obj.GetType().GetProperties();

                foreach (PropertyInfo pi in piArray)
                {
                    try {
                        hedefNesne.GetType().GetProperty(pi.Name).SetValue(hedefNesne, pi.GetValue(obj, null).TryConvert(hedefNesne.GetType().GetProperty(pi.Name).PropertyType), null);
                    }
                    catch{}
                }
            }
            catch
            {
                /* do nothing. */
            }

            return hedefNesne;
        }

        /// <summary>
        /// Verilen nesneyi, belirtilen türe dönüştürür.
        /// </summary>
        /// <typeparam name="T">Dönüşüm yaplacak tür.</typeparam>
        /// <param name="obj">Dönüştürülerek T türüne aktarılması istenen nesne.</param>
        /// <param name="typeConversionLayout">Dönüşüm tablosu.</param>
        /// <returns>Dönüştürülerek T türüne aktarılmış nesne.</returns>
        public T ConvertTo<T>(object obj, TypeConversionLayout typeConversionLayout)
        {
            T hedefNesne = Activator.CreateInstance<T>();

            try
            {
                var sourceType = obj.GetType();
                var targetType = hedefNesne.GetType();

                foreach (var item in typeConversionLayout)
                {
                    try
                    {
                        targetType.GetProperty(item.TargetName).SetValue(hedefNesne, sourceType.GetProperty(item.SourceName).GetValue(obj, null).TryConvert(targetType.GetProperty(item.TargetName).PropertyType), null);
                    }
                    catch {}
                }
            }
            catch {/* do nothing. */}

            return hedefNesne;   
        }

        /// <summary>
        /// Verilen nesneyi, belirtilen türe dönüştürür.
        /// </summary>
        /// <typeparam name="T">Dönüşüm yaplacak tür.</typeparam>
        /// <param name="obj">Dönüştürülerek T türüne aktarılması istenen nesne.</param>
        /// <param name="typeConversionLayoutFilePath">Dönüşüm tablosu dosyasının yolu.</param>
        /// <returns>Dönüştürülerek T türüne aktarılmış nesne.</returns>
        public T ConvertTo<T>(object obj, string typeConversionLayoutFilePath)
        {
            return this.ConvertTo<T>(obj, TypeConversionLayout.OpenTypeConversionLayoutFromFile(ConfigurationHelper.GetFileNameValueByKey(typeConversionLayoutFilePath)));
        }
    }
}
