using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using BelreBex;
using Newtonsoft.Json.Linq;
using Xunit;
using Resources = BelreBex.Properties.Resources;
using WindowSettings = BelreBex.Properties.Settings;

namespace Tests
{
    public class WindowTests : H, IDisposable
    {
        public WindowTests(Api fixture) : base(fixture) { }

        /// <summary>
        /// Reads StreamStats' private static refreshTimer by reflection, which is why GetValue
        /// takes null instead of an instance.
        /// </summary>
        static System.Timers.Timer RefreshTimer =>
            (System.Timers.Timer)typeof(StreamStats).GetField("refreshTimer", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

        /// <summary>The program's timer outlives a closed form; only one form is open in the program.</summary>
        public void Dispose() => RefreshTimer?.Dispose();

        static void Track(string title, string artworkUrl = null) =>
            Post("v2/metadata/", new JObject { ["stream_id"] = "2002", ["title"] = title, ["artist"] = title + " Artist", ["album"] = title + " Album", ["artwork_url"] = artworkUrl });

        /// <summary>
        /// Show returns at once, unlike ShowDialog, so the test keeps running on the same thread
        /// and drives the form through Until.
        /// </summary>
        static StreamStats Open()
        {
            var form = new StreamStats();
            form.Show();
            return form;
        }

        /// <summary>
        /// Controls are looked up by name, and the indexer gives null for an unknown name, so a
        /// renamed control fails here with a NullReferenceException.
        /// </summary>
        static string Text(Form form, string label) => form.Controls[label].Text;

        /// <summary>
        /// Pixel (1,1) is compared with the same pixel of a reference image to tell the status and
        /// artwork images apart.
        /// </summary>
        static Color Pixel(Form form, string box) => ((Bitmap)((PictureBox)form.Controls[box]).Image).GetPixel(1, 1);

        /// <summary>
        /// The label's actual text is passed as the failure message, so a timeout shows what was on
        /// screen.
        /// </summary>
        static void Shows(Form form, string line1) => Assert.True(Until(() => Text(form, "line1text") == line1), Text(form, "line1text"));

        /// <summary>Serves one PNG of that colour, once, as an artwork URL.</summary>
        static string Artwork(Color color)
        {
            var png = new MemoryStream();
            using (var bitmap = new Bitmap(4, 4))
            {
                // Every pixel of the 4×4 image, including (1,1), has the given colour.
                using (var g = Graphics.FromImage(bitmap)) g.Clear(color);
                bitmap.Save(png, ImageFormat.Png);
            }
            var listener = new HttpListener();
            // The port is fixed at 5190; the listener answers the first request whatever its path
            // and then closes, so each call serves the image once.
            listener.Prefixes.Add("http://127.0.0.1:5190/");
            listener.Start();
            // GetContext blocks until the form requests the image, so it runs on a worker thread.
            Task.Run(() =>
            {
                var context = listener.GetContext();
                context.Response.OutputStream.Write(png.ToArray(), 0, (int)png.Length);
                context.Response.Close();
                listener.Close();
            });
            return "http://127.0.0.1:5190/art.png";
        }

        [Fact]
        public void W1_the_borderless_skinned_window_snaps_to_the_lower_right()
        {
            using (var form = Open())
            {
                // Snapping puts the form flush with the working area's right and bottom edges; for
                // example, a 1920-wide area and a 350-wide form give a Left of 1570.
                var area = Screen.PrimaryScreen.WorkingArea;
                Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
                Assert.Equal(new Size(350, 316), form.BackgroundImage.Size);
                Assert.Equal(area.Width - form.Width, form.Left);
                Assert.Equal(area.Height - form.Height, form.Top);
            }
        }

        [Fact]
        public void W2_now_playing_shows_the_track_on_air_and_its_artwork()
        {
            // Marks stream 2002 as connected before the form opens, so the first refresh finds it
            // on air.
            Post("start-stream/2002/");
            Track("Blue Song", Artwork(Color.Blue));
            using (var form = Open())
            {
                int offThread = 0;
                // Counts repaints of the artwork box raised off the UI thread; the later assertion
                // of 0 requires the image to be set on the form's own thread.
                form.Controls["albumart"].Invalidated += (s, e) => offThread += form.InvokeRequired ? 1 : 0;
                Shows(form, "Blue Song");
                Assert.Equal("42", Text(form, "listeners"));
                Assert.Equal("Blue Song Artist", Text(form, "line2text"));
                Assert.Equal("Blue Song Album", Text(form, "line3text"));
                Assert.Equal(Resources.ONAIR.GetPixel(1, 1), Pixel(form, "statusimage"));
                // The artwork arrives after the labels, so the test polls until the blue PNG
                // shows.
                Assert.True(Until(() => Pixel(form, "albumart").ToArgb() == Color.Blue.ToArgb()));
                Assert.Equal(0, offThread);
            }
        }

        [Fact]
        public void W3_a_blank_title_or_a_disconnected_stream_is_not_available()
        {
            Post("start-stream/2002/");
            // A title of a single space counts as blank and shows Not Available with the OFF AIR
            // image, even though the stream is connected.
            Track(" ");
            using (var form = Open())
            {
                Shows(form, "Not Available");
                Assert.Equal(Resources.OFFAIR.GetPixel(1, 1), Pixel(form, "statusimage"));
                Track("Song");
                // RefreshData is called directly with stream id, user and password instead of
                // waiting for the timer.
                form.RefreshData("2002", "mcs", "secret");
                Shows(form, "Song");
                Post("stop-stream/2002/");
                form.RefreshData("2002", "mcs", "secret");
                Shows(form, "Not Available");
                Assert.Equal("", Text(form, "line2text") + Text(form, "line3text"));
                Assert.Equal(Resources.OFFAIR.GetPixel(1, 1), Pixel(form, "statusimage"));
            }
        }

        [Fact]
        public void W3_a_failed_fetch_writes_a_line_and_keeps_the_labels()
        {
            Post("start-stream/2002/");
            Track("Kept Song");
            var console = new StringWriter();
            // The window writes its failure text to Console, so stdout is captured here and
            // replaced at the end with a fresh auto-flushing writer.
            Console.SetOut(console);
            using (var form = Open())
            {
                Shows(form, "Kept Song");
                // The wrong password gets a 401; the window writes an error line and leaves the
                // labels and status image as they were.
                form.RefreshData("2002", "mcs", "wrong");
                Assert.True(Until(() => console.ToString().Contains("Error refreshing data: Error fetching or parsing metadata")));
                Assert.Equal("Kept Song Artist", Text(form, "line2text"));
                Assert.Equal(Resources.ONAIR.GetPixel(1, 1), Pixel(form, "statusimage"));
            }
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        }

        [Fact]
        public void W4_the_timer_refreshes_every_30_s_from_a_worker_thread()
        {
            Post("start-stream/2002/");
            Track("Old Song");
            using (var form = Open())
            {
                Shows(form, "Old Song");
                var timer = RefreshTimer;
                // The timer is expected to be enabled and repeating with a 30000 ms (30 s)
                // interval.
                Assert.True(timer.Enabled && timer.AutoReset && timer.Interval == 30000);
                Track("New Song");
                // The tick handler is invoked by reflection with the timer as sender, rather than
                // waiting 30 s.
                Call(form, "refreshTimer_TickAsync", timer, EventArgs.Empty);
                Shows(form, "New Song");
            }
        }

        [Fact]
        public void Whole_a_track_sent_to_the_service_shows_in_the_window()
        {
            // Stream 1001 is stopped first, so its connected status can only come from the
            // service's HLS_ENABLE and not from an earlier test.
            Post("stop-stream/1001/");
            Run(service =>
            {
                Send(CommandPort, "HLS_ENABLE");
                Send(MetadataPort, "MUSIC|10:00:00|Whole Song|Whole Artist|00:03:25.50|Whole Album");
                Expect(Log, "Response: {\"status\": \"connected\"}");
                Expect(Api, "\"title\":\"Whole Song\"");
            });
            WindowSettings.Default.StreamID = "1001";
            using (var form = Open())
            {
                Shows(form, "Whole Song");
                Assert.Equal("Whole Artist", Text(form, "line2text"));
                Assert.Equal(Resources.ONAIR.GetPixel(1, 1), Pixel(form, "statusimage"));
            }
        }
    }
}
