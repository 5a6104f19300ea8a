/*
 * Exercises MSQueueHelper over the in-process System.Messaging queues: plain text, typed Pedido
 * bodies, transactional sends and queue deletion. Each fact uses its own queue path, because those
 * queues are static and shared by the whole test process. Helpers sit in using blocks, so each is
 * disposed when its fact ends.
 */
using System;
using System.Messaging;
using JaldeTec.Framework.MQ.MSMQueue;
using Xunit;

namespace JaldeTec.Framework.Tests
{
    public class Pedido
    {
        public int Numero { get; set; }
        public string Cliente { get; set; }
    }

    public class MSQueueHelperTests
    {
        /// <summary>
        /// The formatter lists Pedido, so typed bodies can be read back; the label is Pedidos and
        /// the second argument is a fresh GUID string.
        /// </summary>
        private static MSQueueHelper PedidoHelper(string queueName, bool isTransactional = false)
        {
            return new MSQueueHelper(queueName, Guid.NewGuid().ToString(), new XmlMessageFormatter(new[] { typeof(Pedido) }), "Pedidos", isTransactional);
        }

        [Fact]
        public void SendTextAndReceiveFirstMessage()
        {
            // Send works straight after construction, and the stub's Send throws for an unknown
            // path, so the helper creates the queue when it is missing.
            using (var helper = new MSQueueHelper(@".\Private$\TesteTexto"))
            {
                helper.Send("olá");
                helper.Send("mundo");

                Assert.Equal("olá", helper.ReceiveFirstMessage());
                Assert.Equal("mundo", helper.ReceiveFirstMessage());
                // An empty queue gives null instead of an exception.
                Assert.Null(helper.ReceiveFirstMessage());
            }
        }

        [Fact]
        public void SendAndReceiveTypedMessage()
        {
            using (var helper = PedidoHelper(@".\Private$\TesteTipado"))
            {
                helper.Send(new Pedido { Numero = 7, Cliente = "Ana" });

                var pedido = helper.Receive<Pedido>();
                Assert.Equal(7, pedido.Numero);
                Assert.Equal("Ana", pedido.Cliente);
                // On an empty queue, Receive<Pedido> waits its default two seconds and then yields
                // a Pedido whose Numero is 0; it is not null, since reading Numero on null would
                // throw.
                Assert.Equal(0, helper.Receive<Pedido>().Numero);
            }
        }

        [Fact]
        public void SendWithTransaction()
        {
            using (var texto = new MSQueueHelper(@".\Private$\TesteTransacaoTexto", true))
            using (var tipado = PedidoHelper(@".\Private$\TesteTransacaoTipado", true))
            {
                texto.SendWithTransaction("confirmada");
                tipado.SendWithTransaction(new Pedido { Numero = 9 });

                // Both messages are readable at once, so SendWithTransaction commits before
                // returning; in the stub, an uncommitted send never reaches the queue.
                Assert.Equal("confirmada", texto.ReceiveFirstMessage());
                Assert.Equal(9, tipado.Receive<Pedido>().Numero);
            }
        }

        [Fact]
        public void DeleteMessageDeletesOwnOrNamedQueue()
        {
            using (var helper = new MSQueueHelper(@".\Private$\TesteExcluir"))
            using (var outra = new MSQueueHelper(@".\Private$\TesteExcluirOutra"))
            {
                helper.Send("a");
                outra.Send("b");

                // Without a name, the helper's whole queue is removed, not just its messages, and
                // the other queue is untouched.
                helper.DeleteMessage();
                Assert.False(MessageQueue.Exists(@".\Private$\TesteExcluir"));
                Assert.True(MessageQueue.Exists(@".\Private$\TesteExcluirOutra"));

                // Given a path, the named queue is deleted instead, even one another helper uses.
                helper.DeleteMessage(@".\Private$\TesteExcluirOutra");
                Assert.False(MessageQueue.Exists(@".\Private$\TesteExcluirOutra"));
            }
        }
    }
}
