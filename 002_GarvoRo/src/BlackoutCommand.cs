/*
 * Json.NET request body that switches a stream's blackout, serialized as {"blackout":true} or
 * {"blackout":false}.
 */
using Newtonsoft.Json;

namespace GarvoRo
{
    public class BlackoutCommand
    {
        [JsonProperty("blackout")]
        public bool Enabled { get; set; }

        public BlackoutCommand(bool enabled)
        {
            Enabled = enabled;
        }
    }
}
