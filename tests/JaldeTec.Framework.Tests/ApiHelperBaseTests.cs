/*
 * Tests ApiHelperBase against a real HttpListener on a loopback port, and checks that Encode
 * produces URL-encoded DES text. The first fact runs a server task beside the client calls and
 * awaits it at the end, so a server-side exception fails the test.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using JaldeTec.Framework.Common.Security;
using JaldeTec.Framework.Microservices.Client;
using Xunit;

namespace JaldeTec.Framework.Tests
{
    public class ApiHelperBaseTests
    {
        private class PessoasApi : ApiHelperBase
        {
        }

        [Fact]
        public async Task BaseGetAsyncReturnsBodyAndThrowsOnFailingStatus()
        {
            // Binding to port 0 lets the OS pick a free port, which is read and released before
            // HttpListener takes it.
            var porta = new TcpListener(IPAddress.Loopback, 0);
            porta.Start();
            var endereco = "http://127.0.0.1:" + ((IPEndPoint)porta.LocalEndpoint).Port + "/";
            porta.Stop();

            using (var servidor = new HttpListener())
            {
                servidor.Prefixes.Add(endereco);
                servidor.Start();
                string accept = null;
                var atendimento = Task.Run(() =>
                {
                    // Exactly two requests are served, matching the two BaseGetAsync calls below;
                    // a missing call would leave GetContext blocked and the final await hanging.
                    for (var i = 0; i < 2; i++)
                    {
                        var contexto = servidor.GetContext();
                        // Only /api/pessoas answers 200 with a JSON array and records the Accept
                        // header; any other path gets an empty 404.
                        var encontrado = contexto.Request.Url.AbsolutePath == "/api/pessoas";
                        if (encontrado)
                            accept = contexto.Request.Headers["Accept"];

                        var corpo = Encoding.UTF8.GetBytes(encontrado ? "[\"Ana\"]" : "");
                        contexto.Response.StatusCode = encontrado ? 200 : 404;
                        contexto.Response.OutputStream.Write(corpo, 0, corpo.Length);
                        contexto.Response.Close();
                    }
                });
                // The trailing slash on the base address lets the relative path api/pessoas
                // resolve to /api/pessoas.
                var api = new PessoasApi { BaseAddress = new Uri(endereco) };

                Assert.Equal("[\"Ana\"]", await api.BaseGetAsync("api/pessoas"));
                Assert.Equal("application/json", accept);
                // A 404 must surface as HttpRequestException rather than an empty body.
                await Assert.ThrowsAsync<HttpRequestException>(() => api.BaseGetAsync("api/nada"));
                await atendimento;
            }
        }

        [Fact]
        public void EncodeGivesUrlEncodedDesText()
        {
            // Outside the default AppDomain, Mono's HttpUtility looks its encoder up in the web
            // configuration, which then hides the test's appSettings from the other tests.
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
            var codificado = ApiHelperBase.Encode("frase secreta");

            // Encode's output is URL-encoded, so no raw '=' remains; decoding and then decrypting
            // must give the input back.
            Assert.DoesNotContain("=", codificado);
            Assert.Equal("frase secreta", DESUtility.Decriptar(HttpUtility.UrlDecode(codificado)));
        }
    }
}
