/*
 * Combines the shared message-queue contract with disposal, adding settable broker host, exchange
 * and routing key.
 */
namespace JaldeTec.Framework.MQ.RabbitMQueue
{
    using System;
    using Interfaces;
    public interface IRabbitMQHelper: IMessageQueueHS, IDisposable
    {
        string HostName { get; set; }
        string Exchange { get; set; }
        string RoutingKey { get; set; }
    }
}
