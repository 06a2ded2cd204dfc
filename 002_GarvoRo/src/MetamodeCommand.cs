/*
 * Json.NET body {"metadata_mode": mode}; the tests expect lower-case music, show or auto here.
 */
using Newtonsoft.Json;

namespace GarvoRo
{
    public class MetamodeCommand
    {
        [JsonProperty("metadata_mode")]
        public string Mode { get; set; }

        public MetamodeCommand(string mode)
        {
            Mode = mode;
        }
    }
}
