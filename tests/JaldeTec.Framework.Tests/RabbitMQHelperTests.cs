/*
 * Checks RabbitMQHelper against a live broker: messages come back in send order, and an empty
 * queue gives null.
 */
using JaldeTec.Framework.MQ.RabbitMQueue;
using Xunit;

namespace JaldeTec.Framework.Tests
{
    /// <summary>
    /// Against the RabbitMQ broker on localhost that .ci/run starts.
    /// </summary>
    public class RabbitMQHelperTests
    {
        /// <summary>
        /// Drains messages earlier runs left on the broker, relying on null for an empty queue, so
        /// the assertions see only this fact's messages.
        /// </summary>
        private static void Esvaziar(IRabbitMQHelper helper)
        {
            while (helper.ReceiveFirstMessage() != null)
            {
            }
        }

        [Fact]
        public void ReceivesMessagesInOrderThenNull()
        {
            using (var helper = new RabbitMQHelper("localhost", "JaldeTecTesteOrdem", "JaldeTecTesteOrdem"))
            {
                Esvaziar(helper);
                helper.Send("first");
                helper.Send("second");

                Assert.Equal("first", helper.ReceiveFirstMessage());
                Assert.Equal("second", helper.ReceiveFirstMessage());
                Assert.Null(helper.ReceiveFirstMessage());
            }
        }

        [Fact]
        public void DefaultConstructorReceivesWhatItSent()
        {
            // The parameterless constructor must read from the same queue it sends to.
            using (var helper = new RabbitMQHelper())
            {
                Esvaziar(helper);
                helper.Send("olá");

                Assert.Equal("olá", helper.ReceiveFirstMessage());
            }
        }
    }
}
