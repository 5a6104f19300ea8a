namespace JaldeTec.Framework.Microservices.Client
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Net.Http.Formatting;
    using System.Threading.Tasks;
    using System.Web;
    using Common.Security;

    /// <summary>
    ///     Clase base para el helper de peticiones al servidor de Microservicios.
    /// </summary>
    public abstract class ApiHelperBase
    {
        /// <summary>
        ///     Dirección base del servicio
        /// </summary>
        public Uri BaseAddress = new Uri("http://localhost:9000");

        /// <summary>
        ///     Prefijo de la ruta de WebAPI
        /// </summary>
        public readonly string ApiPrefix = "api";

        /// <summary>
        ///     Cifra una cadena utilizando UrlEncode y Des.
        /// </summary>
        /// <param name="phrase">Frase que será cifrada</param>
        /// <returns>Frase cifrada como un UrlEncode</returns>
        internal static string Encode(string phrase)
        {
            // The cipher text is URL-encoded so it can be placed inside a request URI without
            // breaking the path or query.
            return HttpUtility.UrlEncode(DESUtility.Encriptar(phrase));
        }

        /// <summary>
        ///     Realiza una petición GET hacia el servidor de Microservicios.
        /// </summary>
        /// <param name="uri">Dirección a donde se hará la petición.</param>
        /// <returns>Resultado de la petición (string)</returns>
        internal async Task<string> BaseGetAsync(string uri)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    // A relative uri passed in is resolved against BaseAddress, so it must be set
                    // before the request is sent.
                    client.BaseAddress = this.BaseAddress;
                    client.DefaultRequestHeaders.Accept.Clear();
                    // Only JSON is advertised as acceptable, but the body is still returned as raw
                    // text.
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    using (var httpResponse = await client.GetAsync(uri))
                    {
                        // Any non-2xx status throws HttpRequestException here instead of returning
                        // a value.
                        httpResponse.EnsureSuccessStatusCode();
                        if (!httpResponse.IsSuccessStatusCode)
                            return null;

                        var formatters = new List<MediaTypeFormatter>
                                             {
                                                 new JsonMediaTypeFormatter(),
                                             };

                        // The body is returned unparsed; deserialization is left to the caller.
                        var result = await httpResponse.Content.ReadAsStringAsync();

                        return result;
                    }
                }
            }
            catch (HttpRequestException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
