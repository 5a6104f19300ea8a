/*
 * An exception type that only forwards a message and an inner exception to Exception.
 */
using System;

namespace JaldeTec.Framework.Common.Exceptions
{
    public class FalhaNaConfiguracaoDoPathDaLibraryException : Exception
    {
        public FalhaNaConfiguracaoDoPathDaLibraryException(string message, Exception innerException)
            : base(message, innerException)
        {}
    }
}
