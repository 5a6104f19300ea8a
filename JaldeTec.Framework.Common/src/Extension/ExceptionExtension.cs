/*
 * Gathers the message of an exception and of each nested InnerException, outermost first and one
 * per line, then hands the builder to a caller-supplied action.
 */
using System;
using System.Text;

namespace JaldeTec.Framework.Common.Extension
{
    public static class ExceptionExtension
    {
        public static void CustomTrace(this Exception ex, Action<StringBuilder> action)
        {
            var builder = new StringBuilder();
            builder.AppendLine(ex.Message);
            
            while ((ex = ex.InnerException) != null)
                builder.AppendLine(ex.Message);

            action.Invoke(builder);
        }
    }

}
