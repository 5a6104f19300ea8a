// A stand-in for the MSMQ server and its client library System.Messaging, with only the members
// that MSQueueHelper calls. Queues live in this process's memory, keyed by path ignoring case.
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace System.Messaging
{
    public class MessageQueue : IDisposable
    {
        private static readonly Dictionary<string, Queue<string>> queues = new Dictionary<string, Queue<string>>(StringComparer.OrdinalIgnoreCase);

        public MessageQueue(string path)
        {
            QueueName = path;
        }

        public string QueueName { get; private set; }

        public IMessageFormatter Formatter { get; set; } = new XmlMessageFormatter(new Type[0]);

        public Guid Category { get; set; }

        public string Label { get; set; }

        public static bool Exists(string path)
        {
            lock (queues)
            {
                return queues.ContainsKey(path);
            }
        }

        /// <summary>
        /// The transactional flag is ignored, and an existing path makes Dictionary.Add throw
        /// ArgumentException; System.Messaging creates a transactional queue when asked and reports
        /// an existing one with MessageQueueException.
        /// </summary>
        public static MessageQueue Create(string path, bool transactional)
        {
            lock (queues)
            {
                queues.Add(path, new Queue<string>());
                return new MessageQueue(path);
            }
        }

        public static void Delete(string path)
        {
            lock (queues)
            {
                if (!queues.Remove(path))
                    throw new MessageQueueException("A fila não existe: " + path);
            }
        }

        public void Send(object obj)
        {
            var content = Write(obj);
            lock (queues)
            {
                Enqueue(GetQueue(), content);
            }
        }

        /// <summary>
        /// The message reaches the queue when the transaction commits and is dropped when it aborts.
        /// </summary>
        public void Send(object obj, MessageQueueTransaction transaction)
        {
            var content = Write(obj);
            lock (queues)
            {
                var queue = GetQueue();
                transaction.Pending.Add(() => { lock (queues) Enqueue(queue, content); });
            }
        }

        public Message Receive()
        {
            // Waits at most int.MaxValue milliseconds, about 24.8 days, where System.Messaging's
            // Receive() waits with no limit.
            return Receive(TimeSpan.FromMilliseconds(int.MaxValue));
        }

        public Message Receive(TimeSpan timeout)
        {
            var limit = DateTime.UtcNow + timeout;
            lock (queues)
            {
                var queue = GetQueue();
                while (queue.Count == 0)
                {
                    var left = limit - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !Monitor.Wait(queues, left))
                        throw new MessageQueueException("Nenhuma mensagem chegou a tempo em " + QueueName);

                    queue = GetQueue();
                }

                return new Message { Content = queue.Dequeue(), Formatter = Formatter };
            }
        }

        /// <summary>
        /// The messages stay on the queue.
        /// </summary>
        public Message[] GetAllMessages()
        {
            lock (queues)
            {
                var messages = new List<Message>();
                foreach (var content in GetQueue())
                    messages.Add(new Message { Content = content, Formatter = Formatter });

                return messages.ToArray();
            }
        }

        /// <summary>
        /// Close and Dispose do nothing here; in System.Messaging they release the queue's
        /// resources.
        /// </summary>
        public void Close()
        {
        }

        public void Dispose()
        {
        }

        private string Write(object obj)
        {
            var message = new Message();
            Formatter.Write(message, obj);
            return message.Content;
        }

        private Queue<string> GetQueue()
        {
            Queue<string> queue;
            if (!queues.TryGetValue(QueueName, out queue))
                throw new MessageQueueException("A fila não existe: " + QueueName);

            return queue;
        }

        private static void Enqueue(Queue<string> queue, string content)
        {
            queue.Enqueue(content);
            Monitor.PulseAll(queues);
        }
    }

    public class Message : IDisposable
    {
        private object body;

        internal string Content { get; set; }

        internal IMessageFormatter Formatter { get; set; }

        public object Body
        {
            get { return body ?? (body = Formatter.Read(this)); }
            set { body = value; }
        }

        public void Dispose()
        {
        }
    }

    public interface IMessageFormatter
    {
        void Write(Message message, object obj);

        object Read(Message message);
    }

    /// <summary>
    /// Writes the body as XML and reads it back as whichever of its target types fits.
    /// </summary>
    public class XmlMessageFormatter : IMessageFormatter
    {
        private readonly Type[] targetTypes;

        public XmlMessageFormatter(Type[] targetTypes)
        {
            this.targetTypes = targetTypes;
        }

        public void Write(Message message, object obj)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(obj.GetType()).Serialize(writer, obj);
                message.Content = writer.ToString();
            }
        }

        public object Read(Message message)
        {
            foreach (var type in targetTypes)
            {
                var serializer = new XmlSerializer(type);
                using (var reader = XmlReader.Create(new StringReader(message.Content)))
                {
                    if (serializer.CanDeserialize(reader))
                        return serializer.Deserialize(reader);
                }
            }

            throw new InvalidOperationException("Nenhum dos tipos do formatador lê a mensagem.");
        }
    }

    public class MessageQueueTransaction : IDisposable
    {
        internal List<Action> Pending { get; } = new List<Action>();

        /// <summary>
        /// Only clears pending sends, where System.Messaging throws InvalidOperationException if
        /// the transaction was already started.
        /// </summary>
        public void Begin()
        {
            Pending.Clear();
        }

        public void Commit()
        {
            Pending.ForEach(send => send());
            Pending.Clear();
        }

        public void Abort()
        {
            Pending.Clear();
        }

        public void Dispose()
        {
            Abort();
        }
    }

    public class MessageQueueException : Exception
    {
        internal MessageQueueException(string message)
            : base(message)
        {
        }
    }
}
