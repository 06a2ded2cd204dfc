using Xunit;
using ServiceSettings = GarvoRo.Properties.Settings;

namespace Tests
{
    public class ServiceTests : H
    {
        public ServiceTests(Api fixture) : base(fixture) { }

        /// <summary>
        /// Pipe-separated STRING record with type, start, title, artist, duration and album;
        /// 00:03:25.50 becomes 3·60000 + 25·1000 + 500 = 205500 ms, as in Posted.
        /// </summary>
        const string Track = "MUSIC|10:00:00|First Song|First Artist|00:03:25.50|First Album";
        /// <summary>
        /// ENCO PLAY element: {0} fills INDEX, CUTID and the title number, and the fixed LENGTH of
        /// 00:01:00.00 is expected as 60000 ms.
        /// </summary>
        const string Play = "<PLAY INDEX=\"{0}\"><CUTID>{0}</CUTID><TITLE>Song {0}</TITLE><LENGTH>00:01:00.00</LENGTH><GROUP>music</GROUP><ARTIST>A</ARTIST><ALBUM>B</ALBUM></PLAY>";
        const string Posted = "POST /api/v2/metadata/ {\"stream_id\":\"1001\",\"track_type\":\"MUSIC\",\"start\":\"10:00:00\",\"title\":\"First Song\",\"artist\":\"First Artist\",\"duration\":205500,\"album\":\"First Album\"}";

        [Fact]
        public void S1_start_logs_sends_the_heartbeat_and_opens_both_ports()
        {
            Run(service =>
            {
                Assert.Contains("Service Starting", Log());
                Assert.Contains("PUT /api/mcs-heartbeat/1001/ {\"alive\":true,\"computer_name\":\"" + System.Environment.MachineName + "\",\"public_ip\":\"127.0.0.1\",\"internal_ip\":", Api());
                Assert.Contains("Heartbeat Sent and Success Code Received", Log());
                // Checks by reflection only that a heartbeat timer exists, not its interval.
                Assert.NotNull(service.GetType().GetField("heartbeat_timer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(service));
                Assert.Contains("Failed to start application", Log());
                Assert.Contains("Opened UDP port for METADATA on port: " + MetadataPort, Log());
                Assert.Contains("Opened UDP port for COMMAND on port: " + CommandPort, Log());
            });
        }

        [Fact]
        public void S2_stop_sends_the_final_heartbeat_and_closes_both_ports()
        {
            // With an empty test body only start and stop run, so the stop heartbeat is the last
            // request.
            Run(service => { });
            // The stop heartbeat carries no computer_name or public_ip keys, and its version is
            // the assembly's 1.0.0.0.
            Assert.Matches("PUT /api/mcs-heartbeat/1001/ {\"alive\":false,\"internal_ip\":\"[^\"]+\",\"version\":\"1.0.0.0\"}", Api());
            Assert.Contains("Service Stopped", Log());
            // After stop neither port may react: these datagrams must produce no Received log line
            // within 1.5 s, and Until returns false when it times out.
            Send(MetadataPort, Track);
            Send(CommandPort, "FOO_BAR");
            Assert.False(Until(() => Log().Contains(":: Received "), 1500));
        }

        [Fact]
        public void S3_string_metadata_is_posted_with_the_duration_in_milliseconds()
        {
            Run(service =>
            {
                Send(MetadataPort, Track);
                Expect(Api, Posted);
            });
        }

        [Fact]
        public void S4_each_enco_play_is_posted()
        {
            ServiceSettings.Default.metadata_format = "ENCO_XML";
            Run(service =>
            {
                // One datagram holds three PLAY elements and each is posted separately; the third
                // has no INDEX, LENGTH, GROUP, ARTIST or ALBUM.
                Send(MetadataPort, "<PLAYBACKSTATE>" + string.Format(Play, 1) + string.Format(Play, 2) + "<PLAY><CUTID>3</CUTID><TITLE>Song 3</TITLE></PLAY></PLAYBACKSTATE>");
                // GROUP music becomes the upper-case track_type MUSIC, and CUTID becomes start.
                Expect(Api, "{\"stream_id\":\"1001\",\"track_type\":\"MUSIC\",\"start\":\"1\",\"title\":\"Song 1\",\"artist\":\"A\",\"duration\":60000,\"album\":\"B\"}");
                Expect(Api, "\"title\":\"Song 2\"");
                // Missing text elements are posted as empty strings, and a missing LENGTH is
                // posted as duration 0.
                Expect(Api, "\"track_type\":\"\",\"start\":\"3\",\"title\":\"Song 3\",\"artist\":\"\",\"duration\":0,\"album\":\"\"}");
            });
        }

        [Fact]
        public void S5_an_omt_entry_is_posted()
        {
            ServiceSettings.Default.metadata_format = "OMT_XML";
            Run(service =>
            {
                Send(MetadataPort, "<PlayList><Entry Category=\"song\" Id=\"77\" Title=\"T\" Artist=\"A\" Album=\"B\" Duration=\"00:02:00.00\"/></PlayList>");
                // Category song is upper-cased to SONG, Id becomes start, and a Duration of
                // 00:02:00.00 becomes 120000 ms.
                Expect(Api, "{\"stream_id\":\"1001\",\"track_type\":\"SONG\",\"start\":\"77\",\"title\":\"T\",\"artist\":\"A\",\"duration\":120000,\"album\":\"B\"}");
                Send(MetadataPort, "<PlayList><Entry Category=\"song\" Id=\"78\" Title=\"T\" Artist=\"A\" Duration=\"00:02:00.00\"/></PlayList>");
                // An Entry without an Album attribute is posted with an empty album.
                Expect(Api, "\"start\":\"78\",\"title\":\"T\",\"artist\":\"A\",\"duration\":120000,\"album\":\"\"}");
            });
        }

        [Fact]
        public void S6_geoblocking_is_put_and_enable_kicks_listeners()
        {
            Run(service =>
            {
                Send(CommandPort, "GEOBLOCKING_ENABLE");
                // The two lines must be adjacent in this order, so the kick follows the settings
                // PUT directly.
                Expect(Api, "PUT /api/streams/1001/update/ {\"geoblocking\":true}\nGET /api/streams/1001/kick-current-listeners/");
                Send(CommandPort, "GEOBLOCKING_DISABLE");
                Expect(Api, "PUT /api/streams/1001/update/ {\"geoblocking\":false}");
            });
        }

        [Fact]
        public void S7_blackout_is_put_and_enable_kicks_listeners()
        {
            Run(service =>
            {
                Send(CommandPort, "BLACKOUT_ENABLE");
                Expect(Api, "PUT /api/streams/1001/update/ {\"blackout\":true}\nGET /api/streams/1001/kick-current-listeners/");
                Send(CommandPort, "BLACKOUT_DISABLE");
                Expect(Api, "PUT /api/streams/1001/update/ {\"blackout\":false}");
                ServiceSettings.Default.command_allowed_ip = "192.0.2.1";
                Send(CommandPort, "BLACKOUT_ENABLE");
                Expect(Log, "COMMAND ignored from 127.0.0.1");
                // Exactly one blackout:true PUT may appear for the whole test, which proves the
                // ignored command reached no endpoint.
                Assert.Single(Api().Split('\n'), line => line.Contains("{\"blackout\":true}"));
            });
        }

        [Fact]
        public void S8_metadata_mode_is_put()
        {
            Run(service =>
            {
                foreach (string mode in new[] { "MUSIC", "SHOW", "AUTO" })
                {
                    Send(CommandPort, "METAMODE:" + mode);
                    // The mode is sent upper-case after METAMODE: and expected lower-cased in the
                    // body; for example, METAMODE:SHOW puts {"metadata_mode":"show"}.
                    Expect(Api, "PUT /api/streams/1001/update/ {\"metadata_mode\":\"" + mode.ToLower() + "\"}");
                }
            });
        }

        [Fact]
        public void S9_hls_starts_and_stops_the_stream_and_logs_the_answer()
        {
            Run(service =>
            {
                Send(CommandPort, "HLS_ENABLE");
                Expect(Log, "Response: {\"status\": \"connected\"}");
                Send(CommandPort, "HLS_DISABLE");
                Expect(Log, "Response: {\"status\": \"disconnected\"}");
                Assert.Contains("POST /api/start-stream/1001/", Api());
                Assert.Contains("POST /api/stop-stream/1001/", Api());
            });
        }

        [Fact]
        public void S10_an_unknown_command_is_logged()
        {
            Run(service =>
            {
                Send(CommandPort, "FOO_BAR");
                // An unknown command logs a generic line and then a second line with the command
                // text.
                Expect(Log, "Unrecognized command received...");
                Expect(Log, "COMMAND: FOO_BAR");
            });
        }

        [Fact]
        public void S11_debugging_logs_the_raw_payload_beside_the_exe()
        {
            // With debugging on, the log also holds the raw datagram, the duration field as
            // received and the JSON sent.
            ServiceSettings.Default.debugging = true;
            Run(service =>
            {
                Send(MetadataPort, Track);
                // The trailing \n shows the whole payload was logged unaltered on its own line.
                Expect(Log, ":: " + Track + "\n");
                Expect(Log, ":: 00:03:25.50\n");
                Expect(Log, "Transmitted JSON: {\"stream_id\":\"1001\"");
            });
        }

        [Fact]
        public void Durations_pass_through_as_ms_and_a_bad_one_is_logged_without_closing_the_port()
        {
            Run(service =>
            {
                // 3:25 does not fit hh:mm:ss.ff, so parsing fails: the exception is logged and the
                // listener reopens its port, which Reopened waits for before the next datagram.
                Send(MetadataPort, "MUSIC|1|T|A|3:25|B");
                Expect(Log, ":: Exception: ");
                Reopened("METADATA");
                ServiceSettings.Default.duration_format = "MS";
                Send(MetadataPort, "MUSIC|1|T|A|205500|B");
                // With the MS format the field is already in milliseconds, so 205500 is posted
                // unchanged.
                Expect(Api, "\"duration\":205500");
            });
        }

        [Fact]
        public void Xml_without_its_element_sends_nothing()
        {
            Run(service =>
            {
                // The format is switched after start, and the test expects the next datagram to be
                // parsed with it.
                ServiceSettings.Default.metadata_format = "OMT_XML";
                Send(MetadataPort, "<PlayList></PlayList>");
                Expect(Log, "Entry Event = null, no data received.");
                ServiceSettings.Default.metadata_format = "ENCO_XML";
                // <OTHER/> has no PLAYBACKSTATE and must post nothing, which the single metadata
                // line counted at the end confirms.
                Send(MetadataPort, "<OTHER/>");
                Send(MetadataPort, "<PLAYBACKSTATE>" + string.Format(Play, 1) + "</PLAYBACKSTATE>");
                Expect(Api, "\"title\":\"Song 1\"");
            });
            // This count is taken after Run and covers the whole test, so only Song 1 may have
            // reached the metadata endpoint.
            Assert.Single(Api().Split('\n'), line => line.Contains("/api/v2/metadata/"));
        }

        [Fact]
        public void Listeners_are_kicked_on_enable_only_when_set()
        {
            Run(service =>
            {
                Send(CommandPort, "GEOBLOCKING_DISABLE");
                Send(CommandPort, "BLACKOUT_DISABLE");
                // Waiting for this line makes sure both disables were handled with kicking on
                // before the setting changes.
                Expect(Log, "BLACKOUT_DISABLE command received.");
                ServiceSettings.Default.kick_listeners_on_enable = false;
                Send(CommandPort, "GEOBLOCKING_ENABLE");
                Send(CommandPort, "BLACKOUT_ENABLE");
                // The test relies on commands being handled in order: once FOO_BAR is logged, the
                // two enables before it have been handled too.
                Send(CommandPort, "FOO_BAR");
                Expect(Log, "COMMAND: FOO_BAR");
            });
            Assert.Contains("{\"blackout\":true}", Api());
            // No kick request at all shows that disables with kicking on, and enables with it off,
            // both skip the kick.
            Assert.DoesNotContain("kick-current-listeners", Api());
        }

        [Fact]
        public void A_refused_login_is_logged_and_the_service_keeps_listening()
        {
            using (new StandIn(StandIn.Port + 5, "other"))
            {
                // It is aimed here before Run, so even the start-up heartbeat fails.
                PointAt(StandIn.Port + 5);
                try
                {
                    Run(service =>
                    {
                        // The failed heartbeat is logged, yet start-up still opens both ports,
                        // because Run has already waited for the COMMAND line.
                        Assert.Contains("Heartbeat Failed", Log());
                        Send(MetadataPort, Track);
                        Expect(Log, "WebException: The remote server returned an error: (401) Unauthorized.");
                        Send(CommandPort, "METAMODE:SHOW");
                        // A command failure logs the exception; the listener then reopens, and
                        // FOO_BAR after it is still handled.
                        Expect(Log, ":: Exception: The remote server returned an error: (401) Unauthorized.");
                        Reopened("COMMAND");
                        Send(CommandPort, "FOO_BAR");
                        Expect(Log, "COMMAND: FOO_BAR");
                    });
                }
                finally
                {
                    PointAt(StandIn.Port);
                }
            }
        }
    }
}
