/*
 * Wraps one System.Messaging queue for sending and receiving. The constructors store the path and
 * the transactional flag and call Init, which opens a MessageQueue with a string XML formatter and
 * a reusable Message. Each send checks that a path is set, creates the queue if it is missing,
 * puts the body into the shared _msg and hands that body to the queue, either inside a
 * MessageQueueTransaction or without one. Receives first read GetAllMessages and take a message
 * only if one exists, so an empty queue yields a fresh T or null instead of a wait. Dispose
 * releases both fields and sets them to null.
 */
using JaldeTec.Framework.MQ.Interfaces;
using System;
using System.Linq;

namespace JaldeTec.Framework.MQ.MSMQueue
{
    public class MSQueueHelper : IMSQueueHelper, IMessageQueueHS, IDisposable
    {
        #region PROPERTIES

        /// <summary>
        /// Local private-queue path in MSMQ path syntax, where "." names this machine; it is used
        /// when a constructor gets no queue name.
        /// </summary>
        private string _queueName = @".\Private$\JaldeTec";

        /// <summary>
        /// Changing this later does not rebuild _msgQ. Only Init, reached from the constructors and
        /// Send(string), opens a MessageQueue at this path, while the existence check in every send
        /// reads this property.
        /// </summary>
        public string QueueName
        {
            get { return _queueName; }
            set { _queueName = value; }
        }

        private System.Messaging.MessageQueue _msgQ;

        /// <summary>
        /// Holds the latest body. Sends write its Body and pass only that value on, so no other
        /// Message property reaches the queue.
        /// </summary>
        private System.Messaging.Message _msg;

        private bool _isTransacional = false;

        /// <summary>
        /// Only the non-transactional sends read this, to decide how a missing queue is created;
        /// the transactional sends always create it as transactional.
        /// </summary>
        public bool IsTransacional
        {
            get { return _isTransacional; }
            set { _isTransacional = value; }
        }

        private System.Messaging.MessageQueue MessageQueue
        {
            get
            {
                return _msgQ;
            }
            set
            {
                _msgQ = value;
            }
        }

        private System.Messaging.Message Message
        {
            get
            {
                return _msg;
            }
            set
            {
                _msg = value;
            }
        }

        #endregion PROPERTIES

        #region CONSTRUCTORS

        public MSQueueHelper()
        {
            Init(_queueName);
        }

        /// <summary>
        /// A call with just a name binds here, since C# prefers the overload that needs no omitted
        /// optional parameters.
        /// </summary>
        public MSQueueHelper(string queueName)
        {
            this.QueueName = queueName;
            Init(this.QueueName);
        }

        public MSQueueHelper(bool isTransactional = false)
        {
            this.IsTransacional = isTransactional;
            Init(_queueName);
        }

        public MSQueueHelper(string queueName, bool isTransactional = false)
        {
            this.QueueName = queueName;
            this.IsTransacional = isTransactional;
            Init(this.QueueName);
        }

        public MSQueueHelper(string queueName, string guid = null, object formatter = null, string label = null, bool isTransactional = false)
        {
            this.QueueName = queueName;
            this.IsTransacional = isTransactional;
            Init(this.QueueName);

            // These settings are applied after Init because Init builds a new _msgQ; new Guid
            // throws FormatException on a malformed string.
            if (guid != null)
            {
                _msgQ.Category = new Guid(guid);
            }

            if (formatter != null)
            {
                // The cast throws InvalidCastException if the object is not an IMessageFormatter.
                _msgQ.Formatter = (System.Messaging.IMessageFormatter)formatter;
            }

            if (label != null)
            {
                _msgQ.Label = label;
            }
        }

        #endregion CONSTRUCTORS

        #region METHODS

        /// <summary>
        /// Every call disposes the MessageQueue held before, builds a new one and resets the
        /// formatter to XML with string as the only target type. Any category, label or custom
        /// formatter applied earlier is lost. The existing message object is kept.
        /// </summary>
        internal virtual void Init(string queueName)
        {
            _msgQ?.Dispose();
            _msgQ = new System.Messaging.MessageQueue(queueName);
            _msgQ.Formatter = new System.Messaging.XmlMessageFormatter(new Type[] { typeof(string) });

            if (_msg == null)
            {
                _msg = new System.Messaging.Message();
            }
        }

        /// <summary>
        /// When the queue is missing, the queue is created and _msgQ is kept, with its formatter,
        /// category and label. The transactional flag is fixed at creation and cannot change for
        /// an existing queue.
        /// </summary>
        private void VerifyMessageQueueExists(string queueName, bool isTransactional)
        {
            if (!System.Messaging.MessageQueue.Exists(queueName))
            {
                System.Messaging.MessageQueue.Create(queueName, isTransactional);
            }
        }

        #region SEND MESSAGE

        /// <summary>
        /// Envia uma mensagem com transação
        /// </summary>
        public virtual void SendWithTransaction<T>(T bodyMessage)
        {
            // This check reads the path of _msgQ, set by the last Init, while the existence check
            // and queue creation use QueueName.
            if (string.IsNullOrEmpty(_msgQ.QueueName))
            {
                throw new Exception("Não existe um caminho de fila de mensagem definido!");
            }

            VerifyMessageQueueExists(this.QueueName, true);

            // Begin must come before Send and Commit after it, so the message becomes visible only
            // on commit; a MessageQueueException aborts the transaction before it is rethrown.
            using (var transaction = new System.Messaging.MessageQueueTransaction())
            {
                try
                {
                    transaction.Begin();

                    if (_msg == null)
                    {
                        _msg = new System.Messaging.Message();
                    }

                    _msg.Body = bodyMessage;

                    // Passing the body object lets the queue's Formatter serialize it, as XML with
                    // string as the target type unless a constructor set another formatter.
                    _msgQ.Send(_msg.Body, transaction);

                    transaction.Commit();
                }
                catch (System.Messaging.MessageQueueException msqException)
                {
                    transaction.Abort();
                    throw msqException;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // This runs whether the send committed or failed and closes the queue's
                    // handles; the MessageQueue object itself stays in _msgQ.
                    _msgQ.Close();
                }
            }
        }

        /// <summary>
        /// Envia uma mensagem sem transação
        /// </summary>
        public virtual void Send<T>(T bodyMessage)
        {

            if (string.IsNullOrEmpty(_msgQ.QueueName))
            {
                throw new Exception("Não existe um caminho de fila de mensagem definido!");
            }
            // A missing queue is created transactional or not according to IsTransacional.
            VerifyMessageQueueExists(this.QueueName, this.IsTransacional);

            try
            {
                if (_msg == null)
                {
                    _msg = new System.Messaging.Message();
                }

                _msg.Body = bodyMessage;

                _msgQ.Send(_msg.Body);
            }
            catch (System.Messaging.MessageQueueException msqException)
            {
                throw msqException;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Envia uma mensagem de texto com transação
        /// </summary>
        public virtual void SendWithTransaction(string bodyMessage)
        {
            // Same flow as the generic overload, with the body typed as string.
            if (string.IsNullOrEmpty(_msgQ.QueueName))
            {
                throw new Exception("Não existe um caminho de fila de mensagem definido!");
            }
            VerifyMessageQueueExists(this.QueueName, true);

            using (var transaction = new System.Messaging.MessageQueueTransaction())
            {
                try
                {
                    transaction.Begin();

                    if (_msg == null)
                    {
                        _msg = new System.Messaging.Message();
                    }

                    _msg.Body = bodyMessage;

                    _msgQ.Send(_msg.Body, transaction);

                    transaction.Commit();
                }
                catch (System.Messaging.MessageQueueException msqException)
                {
                    transaction.Abort();
                    throw msqException;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    _msgQ.Close();
                }
            }
        }

        /// <summary>
        /// Envia uma mensagem de texto sem transação
        /// </summary>
        public virtual void Send(string bodyMessage)
        {
            if (string.IsNullOrEmpty(this.QueueName))
            {
                throw new Exception("Não existe um caminho de fila de mensagem definido!");
            }
            VerifyMessageQueueExists(this.QueueName, this.IsTransacional);

            try
            {
                // Init reopens _msgQ at the current QueueName, so a category, label or formatter
                // passed to the constructor no longer applies to this send; it also recreates _msg
                // if Dispose cleared it.
                Init(this.QueueName);

                _msg.Body = bodyMessage;

                _msgQ.Send(_msg.Body);
            }
            catch (System.Messaging.MessageQueueException msqException)
            {
                throw msqException;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion SEND MESSAGE

        #region RECEIVE MESSAGE

        /// <summary>
        /// Recebe uma mensagem da fila, retornando um tipo <typeparamref name="T"/> passado como parametro
        /// </summary>
        public virtual T Receive<T>(int timeoutHours = 00, int timeoutMinute = 00, int timeoutSeconds = 02)
        {
            // Default result for an empty queue; CreateInstance needs T to have a public
            // parameterless constructor and throws MissingMethodException otherwise.
            T result = Activator.CreateInstance<T>();

            try
            {
                // GetAllMessages reads a snapshot of the queue; when it is empty the method
                // returns at once instead of waiting out the timeout.
                if (_msgQ.GetAllMessages().Any())
                {
                    // With the defaults the TimeSpan is 0 h, 0 min, 2 s, so Receive waits at most
                    // two seconds, for example if another reader took the message after the check,
                    // and then throws MessageQueueException. Body is cast directly to T.
                    result = (T)_msgQ.Receive(new TimeSpan(timeoutHours, timeoutMinute, timeoutSeconds)).Body;
                }

                return result;
            }
            catch (System.Messaging.MessageQueueException msqException)
            {
                throw msqException;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Recebe a primeira mensagem da fila como texto
        /// </summary>
        public virtual string ReceiveFirstMessage()
        {
            // Stays null when the queue is empty.
            string result = null;
            try
            {
                if (_msgQ.GetAllMessages().Any())
                {
                    // Receive without a timeout blocks until a message arrives, and the cast needs
                    // the formatter to produce a string.
                    result = (string)_msgQ.Receive().Body;
                }

                return result;
            }
            catch (System.Messaging.MessageQueueException msqException)
            {
                throw msqException;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion RECEIVE MESSAGE

        #region DELETE MESSAGE
        /// <summary>
        /// Exclui a fila de mensagens informada ou, se nenhuma for informada, a fila atual
        /// </summary>
        public virtual void DeleteMessage(string queueName = null)
        {
            // Null or empty selects QueueName, and a queue that does not exist is skipped without
            // error. _msgQ is not touched, and the next send recreates the queue through
            // VerifyMessageQueueExists.
            if (string.IsNullOrEmpty(queueName))
            {
                if (System.Messaging.MessageQueue.Exists(this.QueueName))
                {
                    System.Messaging.MessageQueue.Delete(this.QueueName);
                }
            }
            else
            {
                if (System.Messaging.MessageQueue.Exists(queueName))
                {
                    System.Messaging.MessageQueue.Delete(queueName);
                }
            }

        }
        #endregion DELETE MESSAGE
        #endregion METHODS

        #region DISPOSE
        public virtual void Dispose()
        {
            // Both fields are set to null after disposal, so a second Dispose does nothing.
            // Afterwards, of the sends and receives only Send(string) still works, because its
            // Init builds a new queue and message.
            _msgQ?.Dispose();

            if (_msgQ != null)
            {
                _msgQ = null;
            }

            _msg?.Dispose();

            if (_msg != null)
            {
                _msg = null;
            }
        }
        #endregion DISPOSE

    }
}
