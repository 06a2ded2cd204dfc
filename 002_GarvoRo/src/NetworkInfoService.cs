/*
 * Gathers the machine name, the first IPv4 address that the host's own name resolves to, and the
 * public address as an HTTP service reports it.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace GarvoRo
{
    public class NetworkInfoService
    {
        public string GetComputerName()
        {
            return Environment.MachineName;
        }

        public string GetInternalIpAddress()
        {
            // Only InterNetwork (IPv4) addresses count; when there are none, FirstOrDefault gives
            // null and the method returns null instead of throwing.
            var address = Dns.GetHostEntry(Dns.GetHostName()).AddressList
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return address?.ToString();
        }

        /// <summary>
        /// Asks the what-is-my-address service named by the public_ip_url setting.
        /// </summary>
        public async Task<string> GetPublicIpAddressAsync()
        {
            using (HttpClient client = new HttpClient())
            {
                // The reply is bare text, so Trim strips surrounding whitespace such as a trailing
                // newline; a new HttpClient is created and disposed on each call.
                string response = await client.GetStringAsync(Properties.Settings.Default.public_ip_url);
                return response.Trim();
            }
        }
    }
}
