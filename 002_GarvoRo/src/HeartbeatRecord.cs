/*
 * Heartbeat body whose five properties Json.NET writes under the snake_case names in the
 * attributes; the constructor sets every one. The tests see it PUT to mcs-heartbeat/{stream_id}/,
 * with alive true at start and false at stop.
 */
using Newtonsoft.Json;

namespace GarvoRo
{
    public class HeartbeatRecord
    {
        [JsonProperty("alive")]
        public bool Alive { get; set; }

        [JsonProperty("computer_name")]
        public string ComputerName { get; set; }

        [JsonProperty("public_ip")]
        public string PublicIp { get; set; }

        [JsonProperty("internal_ip")]
        public string InternalIp { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        public HeartbeatRecord(bool alive, string computerName, string publicIp, string internalIp, string version)
        {
            Alive = alive;
            ComputerName = computerName;
            PublicIp = publicIp;
            InternalIp = internalIp;
            Version = version;
        }
    }
}
