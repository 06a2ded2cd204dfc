using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace BelreBex
{
    public class ApiClient
    {
        /// <summary>
        /// Sends Basic auth with the credentials given to the constructor.
        /// </summary>
        public HttpClient Client { get; }

        public ApiClient(string user, string pass)
        {
            Client = new HttpClient();
            string authInfo = Convert.ToBase64String(Encoding.ASCII.GetBytes(user + ":" + pass));
            Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authInfo);
        }
    }
}
