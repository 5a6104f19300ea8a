/*
 * Demonstrates the framework end to end. It round-trips a Cliente through CMXml, encrypts and
 * decrypts with DES, hashes with MD5 and prints a paging message. It then sends and receives
 * through an MSMQ private queue and through a RabbitMQ queue on localhost. Everything is printed
 * to the console.
 */
using System;
using System.Collections.Generic;
using JaldeTec.Framework.Common;
using JaldeTec.Framework.Common.Enumerators;
using JaldeTec.Framework.Common.Extension;
using JaldeTec.Framework.Common.Security;
using JaldeTec.Framework.Common.Serialization;
using JaldeTec.Framework.MQ.MSMQueue;
using JaldeTec.Framework.MQ.RabbitMQueue;

namespace JaldeTec.Framework.Example
{
    public class Cliente
    {
        public string Nome { get; set; }
        public int Idade { get; set; }
    }

    public class Program
    {
        public static void Main()
        {
            var texto = new Cliente { Nome = "Maria", Idade = 42 }.Serialize(SerializationType.CMXml);
            var cliente = SerializationHelper<Cliente>.DeserializeFromString(texto, SerializationType.CMXml);
            Console.WriteLine(texto);
            Console.WriteLine("De volta: " + cliente.Nome + ", " + cliente.Idade);

            var cifrado = DESUtility.Encriptar("Olá, JaldeTec");
            Console.WriteLine("DES: " + cifrado + " -> " + DESUtility.Decriptar(cifrado));
            Console.WriteLine("MD5: " + MD5Utility.Encriptar("Olá, JaldeTec"));

            // Page 3 of 25 records at 10 per page holds items 21 to 25, so the message reads from
            // 21 to 25 of a total of 25.
            Console.WriteLine(new Paginacao<List<int>>(new List<int> { 21, 22, 23, 24, 25 }, 10, 25, 3).MensagemNavegacao);

            using (var msmq = new MSQueueHelper(@".\Private$\JaldeTecExemplo"))
            {
                msmq.Send("mensagem pelo MSMQ");
                Console.WriteLine("MSMQ: " + msmq.ReceiveFirstMessage());
            }

            using (var rabbit = new RabbitMQHelper("localhost", "JaldeTecExemplo", "JaldeTecExemplo"))
            {
                rabbit.Send("primeira");
                rabbit.Send("segunda");
                // Each receive takes the next message, so this prints primeira, then segunda.
                Console.WriteLine("RabbitMQ: " + rabbit.ReceiveFirstMessage() + ", " + rabbit.ReceiveFirstMessage());
            }
        }
    }
}
