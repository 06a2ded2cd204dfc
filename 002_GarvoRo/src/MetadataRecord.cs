/*
 * Json.NET body for one track posted to the metadata endpoint, with each property written under
 * the snake_case name in its attribute.
 */
using Newtonsoft.Json;

namespace GarvoRo
{
    public class MetadataRecord
    {
        [JsonProperty("stream_id")]
        public string StreamId { get; set; }

        [JsonProperty("track_type")]
        public string TrackType { get; set; }

        /// <summary>
        /// The tests show this holding the start time for pipe-separated input, but the CUTID or
        /// Entry Id for the XML formats.
        /// </summary>
        [JsonProperty("start")]
        public string Start { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("artist")]
        public string Artist { get; set; }

        /// <summary>
        /// Duration in milliseconds.
        /// </summary>
        [JsonProperty("duration")]
        public int Duration { get; set; }

        [JsonProperty("album")]
        public string Album { get; set; }

        /// <summary>
        /// Takes every field as given, so the duration must already be in milliseconds; for
        /// example, 00:03:25.50 arrives as 205500 (180000 + 25000 + 500).
        /// </summary>
        public MetadataRecord(string streamId, string trackType, string start, string title, string artist, int duration, string album)
        {
            StreamId = streamId;
            TrackType = trackType;
            Start = start;
            Title = title;
            Artist = artist;
            Duration = duration;
            Album = album;
        }
    }
}
