/*
 * Shows a stream's on-air status, listener count, track text and album art, refreshed from a web
 * API. On load the form can snap to the screen's lower right, then calls RefreshData once and
 * starts a 30-second repeating timer that calls it again from the thread pool. RefreshData builds
 * an ApiClient from the stored credentials, has GetSimplifiedMetadataAsync fetch and map the
 * status JSON, writes the labels on the UI thread, and then hands the artwork URL to
 * LoadImageFromUrlAsync. Errors in each step are written to the console and never reach the user.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BelreBex.Properties;

namespace BelreBex
{
    public partial class StreamStats : Form
    {
        /// <summary>
        /// Static, so every StreamStats instance shares one timer; it is created in
        /// StreamStats_Load.
        /// </summary>
        private static System.Timers.Timer refreshTimer;
        private readonly HttpClient client;

        /// <summary>
        /// Field initializers copy the settings when the form is constructed, so later changes to
        /// Settings.Default do not reach an existing form.
        /// </summary>
        public string streamID = Settings.Default.StreamID;
        public string PAU_user = Settings.Default.PAU_Username;
        public string PAU_pass = Settings.Default.PAU_Password;

        

        public StreamStats()
        {
            InitializeComponent();
        }



        private void StreamStats_Load(object sender, EventArgs e)
        {
            if (Settings.Default.SnapToLowerRight)
            {
                var screen = Screen.PrimaryScreen.WorkingArea;
                // Example: a 1920x1040 working area and a 350x316 form give Left 1570 and Top 724.
                this.Left = screen.Width - this.Width;
                this.Top = screen.Height - this.Height;
            }
            // The first refresh runs on the UI thread, and because RefreshData is async void, Load
            // carries on without waiting for it.
            RefreshData(streamID, PAU_user, PAU_pass);

            // With no SynchronizingObject, Elapsed fires on a thread-pool thread, and AutoReset
            // makes it repeat every 30 seconds.
            refreshTimer = new System.Timers.Timer(30000);
            // Hook up the Elapsed event for the timer.
            refreshTimer.Elapsed += refreshTimer_TickAsync;
            refreshTimer.AutoReset = true;
            refreshTimer.Enabled = true;

        }

        

        private async void refreshTimer_TickAsync(object sender, EventArgs e)
        {
            try
            {
                Console.WriteLine($"Timer ticked...");

                // RefreshData is async void, so this task finishes at its first await, and its
                // exceptions are caught inside RefreshData rather than by this catch.
                await Task.Run(() =>
                {
                    RefreshData(streamID, PAU_user, PAU_pass);
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error in timer tick: {ex.Message}");
            }
        }


        /// <summary>
        /// Updates only when the status is "connected" and the title is not blank; otherwise it
        /// shows OFFAIR and "Not Available" and leaves the listener count and album art unchanged.
        /// </summary>
        public async void RefreshData(string streamID, string user, string pass)
        {
            try
            {
                // A fresh ApiClient is built on every refresh, and its Client property supplies
                // the HttpClient for the request.
                var apiClient = new ApiClient(user, pass);

                var metadata = await GetSimplifiedMetadataAsync(apiClient, streamID);

                if (metadata != null && metadata.Status == "connected" && !string.IsNullOrWhiteSpace(metadata.Title))
                {
                    // InvokeRequired is true when the caller is not on the thread that owns the
                    // form, and Invoke blocks until the UI thread has run the delegate.
                    if (line1text.InvokeRequired)
                    {
                        // We're on a background thread, so we need to invoke the UI thread
                        line1text.Invoke(new Action(() =>
                        {
                            listeners.Text = metadata.CurrentListenerCount.ToString();
                            line1text.Text = metadata.Title;
                            line2text.Text = metadata.Artist;
                            line3text.Text = metadata.Album;
                            statusimage.Image = metadata.Status == "connected" ? Resources.ONAIR : Resources.OFFAIR;
                        }));
                    }
                    else
                    {
                        // We are on the UI thread, can update controls directly
                        listeners.Text = metadata.CurrentListenerCount.ToString();
                        line1text.Text = metadata.Title;
                        line2text.Text = metadata.Artist;
                        line3text.Text = metadata.Album;
                        statusimage.Image = metadata.Status == "connected" ? Resources.ONAIR : Resources.OFFAIR;
                    }

                    // LoadImageFromUrlAsync sets the picture box through Invoke itself, so it can
                    // run on a pool thread.
                    await Task.Run(() => LoadImageFromUrlAsync(metadata.ArtworkUrl));
                }
                else
                {
                    if (line1text.InvokeRequired)
                    {
                        // We're on a background thread, so we need to invoke the UI thread
                        line1text.Invoke(new Action(() =>
                        {
                            statusimage.Image = Resources.OFFAIR;
                            line1text.Text = "Not Available";
                            line2text.Text = "";
                            line3text.Text = "";
                            }));
                    }
                    else
                    {
                        statusimage.Image = Resources.OFFAIR;
                        line1text.Text = "Not Available";
                        line2text.Text = "";
                        line3text.Text = "";
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error refreshing data: {ex.Message}");
            }
        }


        public async Task<SimplifiedMetadata> GetSimplifiedMetadataAsync(ApiClient apiClient, string streamId)
        {
            try
            {
                string endpoint = Settings.Default.app_base_url + $"current-status/{streamId}/";

                var response = await apiClient.Client.GetAsync(endpoint);
                // A non-2xx response throws here, and the catch below wraps that exception.
                response.EnsureSuccessStatusCode();

                var responseBody = await response.Content.ReadAsStringAsync();
                JObject jsonResponse = JObject.Parse(responseBody);

                // Missing metadata fields fall back to "Unknown ..." strings and ArtworkUrl may be
                // null, but the int cast throws when current_listener_count is absent or not
                // numeric.
                var simplifiedMetadata = new SimplifiedMetadata
                {
                    Status = jsonResponse["status"]?.ToString(),
                    CurrentListenerCount = (int)jsonResponse["current_listener_count"],
                    Artist = jsonResponse["metadata"]?["artist"]?.ToString() ?? "Unknown Artist",
                    Title = jsonResponse["metadata"]?["title"]?.ToString() ?? "Unknown Title",
                    Album = jsonResponse["metadata"]?["album"]?.ToString() ?? "Unknown Album",
                    ArtworkUrl = jsonResponse["metadata"]?["artwork_url"]?.ToString()
                };

                return simplifiedMetadata;
            }
            catch (Exception ex)
            {
                // RefreshData logs only this wrapper's message; the underlying cause stays in
                // InnerException.
                throw new Exception("Error fetching or parsing metadata", ex);
            }
        }

        private async Task LoadImageFromUrlAsync(string url)
        {
            // Create a new HTTP client for this request
            using (HttpClient client = new HttpClient())
            {
                try
                {
                    // A null or unreachable URL throws and is only logged, leaving the previous
                    // image in place.
                    byte[] bytes = await client.GetByteArrayAsync(url);
                    // GDI+ reads the stream for as long as the image lives, so it stays open.
                    MemoryStream ms = new MemoryStream(bytes);
                    Image image = Image.FromStream(ms);
                    // This runs on a thread-pool thread, so the picture box is changed on the UI thread.
                    albumart.Invoke(new Action(() => albumart.Image = image));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        
    }
}
