namespace JaldeTec.Framework.MQ.Interfaces
{
    /// <summary>
    /// The queue contract that both queue helpers implement.
    /// </summary>
    public interface IMessageQueueHS
    {
        string QueueName { get; set; }

        void Send(string bodyMessage);

        string ReceiveFirstMessage();
    }
}
