using System;

namespace JaldeTec.Framework.Common.XmlHelper
{
    /// <summary>
    /// Marca uma propriedade que o JaldeTecXmlSerializer não escreve nem lê.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class JaldeTecXmlIgnoreAttribute : Attribute
    {
    }
}
