/*
 * Json.NET request body that switches geoblocking, serialized as {"geoblocking":true} or
 * {"geoblocking":false}.
 */
using Newtonsoft.Json;

namespace GarvoRo
{
    public class GeoblockingCommand
    {
        [JsonProperty("geoblocking")]
        public bool Enabled { get; set; }

        public GeoblockingCommand(bool enabled)
        {
            Enabled = enabled;
        }
    }
}
