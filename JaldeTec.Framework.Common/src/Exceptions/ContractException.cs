using System;

namespace JaldeTec.Framework.Common.Exceptions
{
    /// <summary>
    /// Exceção utilizada como excessão de Assert de violação de Contrato.
    /// </summary>
    public class ContractException : Exception
    {
        /// <summary>
        /// Construtor básico.
        /// </summary>
        /// <param name="message">Mensagem de violação.</param>
        public ContractException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Construtor básico.
        /// </summary>
        /// <param name="message">Mensagem de violação.</param>
        /// <param name="exception">Excessão interna para debugging.</param>
        public ContractException(string message, Exception exception)
            : base(message, exception)
        {
        }

        /// <summary>
        /// Validate joins messages with AppendLine, so each failure becomes its own HTML line. Only
        /// line breaks are changed.
        /// </summary>
        public string MensagemTratadaHTML
        {
            get
            {
                var errorMessage = Message.Replace(System.Environment.NewLine, "<br/>");
                return errorMessage;
            }
        }
    }
}
