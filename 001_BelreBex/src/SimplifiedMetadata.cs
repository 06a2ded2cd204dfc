/*
 * Holds one stream's status, current listener count and now-playing track fields as settable
 * properties.
 */
namespace BelreBex
{
    public class SimplifiedMetadata
    {
        public string Status { get; set; }
        public int CurrentListenerCount { get; set; }
        public string Artist { get; set; }
        public string Title { get; set; }
        public string Album { get; set; }
        public string ArtworkUrl { get; set; }
    }
}
