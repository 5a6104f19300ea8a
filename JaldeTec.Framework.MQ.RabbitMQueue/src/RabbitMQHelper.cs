namespace JaldeTec.Framework.MQ.RabbitMQueue
{
    using RabbitMQ.Client;
    using System.Text;

    /// <summary>
    /// Each Send and ReceiveFirstMessage call opens and closes its own connection and channel, so
    /// settings changed through the properties apply from the next call on.
    /// </summary>
    public class RabbitMQHelper : IRabbitMQHelper
    {
        #region private variables

        private string _queueName;
        private string _hostName;
        private string _routingKey;
        private string _exchange;

        #endregion private variables

        #region .Ctors

        public RabbitMQHelper()
        {
            // The defaults point at a broker on the local machine.
            _queueName = "JaldeTec";
            _hostName = "localhost";
            _routingKey = "JaldeTec";
            // An empty exchange name selects the broker's default exchange, which delivers to the
            // queue whose name equals the routing key.
            _exchange = "";
        }

        /// <param name="hostName"></param>
        /// <param name="queueName"></param>
        /// <param name="routingKey"></param>
        /// <param name="exchange"></param>
        public RabbitMQHelper(string hostName, string queueName, string routingKey, string exchange="")
        {
            _hostName = hostName;
            _queueName = queueName;
            _routingKey = routingKey;
            // The exchange defaults to empty, meaning the default exchange.
            _exchange = exchange;
        }

        #endregion .Ctors

        #region Properties

        public string QueueName
        {
            get { return _queueName; }
            set { _queueName = value; }
        }

        public string HostName
        {
            get { return _hostName; }
            set { _hostName = value; }
        }

        public string RoutingKey
        {
            get { return _routingKey; }
            set { _routingKey = value; }
        }

        public string Exchange
        {
            get { return _exchange;}
            set { _exchange = value; }
        }
        #endregion Properties

        #region private variables

        /// <summary>
        /// Send assigns these and disposes the connection and channel before returning, so between
        /// calls they hold disposed objects, not open ones.
        /// </summary>
        private ConnectionFactory factory;
        private IConnection connection;
        private IModel model;

        #endregion private variables

        #region methods
        /// <param name="bodyMessage"></param>
        public virtual void Send(string bodyMessage)
        {
            // create instance of connection factory
            factory = new ConnectionFactory() { HostName = _hostName };
            // create instance of connection interface
            using (connection = factory.CreateConnection())
            {
                // create instance of model(channel)
                using (model = connection.CreateModel())
                {
                    // create a queue using chanel
                    model.QueueDeclare(queue: _queueName,
                                 durable: false,
                                 exclusive: false,
                                 autoDelete: false,
                                 arguments: null);
                    // convert messge body to bye[] format to use in basicPublish method
                    byte[] body = Encoding.UTF8.GetBytes(bodyMessage);

                    //basic publish method sends message to the exchange using the routing key
                    model.BasicPublish(exchange: _exchange,
                                 routingKey: _routingKey,
                                 basicProperties: null,
                                 body: body);
                }
            }
            // release connection factory
            factory = null;
        }

        /// <returns></returns>
        public virtual string ReceiveFirstMessage()
        {
            // An empty queue gives null.
            string message = null;
            // create instance of connection factory
            ConnectionFactory factory = new ConnectionFactory() { HostName = _hostName };

            // create instance of connection interface
            using (IConnection connection = factory.CreateConnection())
            {
                // create instance of model(channel)
                using (IModel model = connection.CreateModel())
                {
                    // create a queue using chanel
                    model.QueueDeclare(queue: _queueName,
                                     durable: false,
                                     exclusive: false,
                                     autoDelete: false,
                                     arguments: null);

                    // take the first message of the queue, acknowledging it
                    BasicGetResult result = model.BasicGet(queue: _queueName,
                                     autoAck: true);
                    if (result != null)
                    {
                        // decoding message bytes format and assigned to local variable message
                        message = Encoding.UTF8.GetString(result.Body.ToArray());
                    }
                }
            }
            return message;
        }

        /// <summary>
        /// This releases whatever the fields still reference. Calling it more than once is harmless
        /// because each field is set to null after use.
        /// </summary>
        public void Dispose()
        {
            factory = null;
            if (connection != null) connection.Dispose();
            connection = null;
            if (model != null) model.Dispose();
            model = null;
        }

        #endregion methods
    }
}
