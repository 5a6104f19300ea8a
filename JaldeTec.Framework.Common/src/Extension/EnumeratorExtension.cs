using System;

namespace JaldeTec.Framework.Common.Extension
{
    public static class EnumeratorExtension
    {
        /// <summary>
        /// Obtém um determinado tipo de atributo da constante do enum passado. 
        /// </summary>
        /// <typeparam name="T">Tipo do atributo</typeparam>
        /// <param name="enumVal">Constante do enum</param>
        /// <returns>Atributo encontrado</returns>
        public static T GetAttributeOfType<T>(this Enum enumVal) where T : Attribute
        {
            var type = enumVal.GetType();
            var memInfo = type.GetMember(enumVal.ToString());
            var attributes = memInfo.Length > 0 ? memInfo[0].GetCustomAttributes(typeof(T), false) : new object[0];
            return attributes.Length > 0 ? (T)attributes[0] : null;
        }
    }


}
