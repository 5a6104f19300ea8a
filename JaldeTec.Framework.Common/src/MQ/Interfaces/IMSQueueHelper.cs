namespace JaldeTec.Framework.MQ.Interfaces
{
    /// <summary>
    /// The MSMQ-only members of the MSMQ queue helper.
    /// </summary>
    public interface IMSQueueHelper
    {
        bool IsTransacional { get; set; }

        void Send<T>(T bodyMessage);

        void SendWithTransaction<T>(T bodyMessage);

        void SendWithTransaction(string bodyMessage);

        T Receive<T>(int timeoutHours = 00, int timeoutMinute = 00, int timeoutSeconds = 02);

        void DeleteMessage(string queueName = null);
    }
}
