/*
 * Runs as a Windows service that relays data received over UDP to a remote HTTP API. OnStart sends
 * a blocking heartbeat, schedules an hourly one, launches a desktop program if no process of that
 * name is running, and starts two threads that each listen on a UDP port. Metadata datagrams are
 * parsed according to the metadata_format setting into MetadataRecord objects and POSTed to
 * meta_base_url. Command datagrams from the one allowed address become PUT, POST or GET calls
 * under cmd_base_url. Every request uses Basic authentication from the same user and password
 * settings, and all activity goes through AppendLog to a daily file. OnStop cancels the shared
 * token so both sockets close, then reports the service as not alive.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace GarvoRo
{
    public class Service1 : ServiceBase
    {
        /// <summary>
        /// These five values are copied from Settings.Default once, when the type is first
        /// initialized, and feed the command path and metadata authentication. Heartbeat and
        /// metadata URLs read Settings.Default directly on each call, so a settings change made at
        /// run time reaches those but not these.
        /// </summary>
        private static int metadata_listen_port = Properties.Settings.Default.metadata_listen_port;
        private static int command_listen_port = Properties.Settings.Default.command_listen_port;
        private static string streamID = Properties.Settings.Default.stream_id;
        private static string PAUid = Properties.Settings.Default.pau_user_id;
        private static string PAUpass = Properties.Settings.Default.pau_user_password;

        /// <summary>
        /// Shared by both listener loops. Cancelling it in OnStop closes each open socket through
        /// the registration in UdpListenerAsync, which ends their outer loops.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Created once in the constructor and reused by every heartbeat to gather the computer
        /// name, addresses and version.
        /// </summary>
        private readonly NetworkInfoService _networkInfoService;
        private readonly VersionHelper _versionHelper;
        /// <summary>
        /// Fires OnTimerElapsed hourly on a thread-pool thread. It is held in a field so it stays
        /// referenced and can be disposed in OnStop.
        /// </summary>
        private System.Threading.Timer heartbeat_timer;
        static UdpClient udpClient;
        private static readonly object logLock = new object();

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Only sets up the component container, the service name and the two helpers. No network
        /// or socket work happens until OnStart.
        /// </summary>
        public Service1()
        {

            InitializeComponent();
            _networkInfoService = new NetworkInfoService();
            _versionHelper = new VersionHelper();

        }

        /// <summary>
        /// The first heartbeat is waited on synchronously, so OnStart does not return to the
        /// service control manager until that request finishes or fails.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            AppendLog("Service Starting at " + DateTime.Now);

            try
            {
                // If the heartbeat task throws, Wait rethrows it wrapped in an AggregateException,
                // and the catch skips the next line, so no hourly timer is created for this run.
                // SendHeartbeat catches HTTP failures itself, so this happens only when gathering
                // the computer name, addresses or version throws.
                SendHeartbeat().Wait();
                // The first tick comes 60 minutes after start and then every 60 minutes, so the
                // start heartbeat above covers the first hour.
                heartbeat_timer = new System.Threading.Timer(OnTimerElapsed, null, TimeSpan.FromMinutes(60), TimeSpan.FromMinutes(60));
            }
            catch
            {
                AppendLog("Initial Heartbeat failed...");
            }
            


            try
            {
                // Runs after the heartbeat and before the listeners. A failure here is logged and
                // does not stop the listeners from starting.
                StartApplicationIfNotRunning();
            }
            catch
            {
                AppendLog("TrayIconHelper failed to launch...");
            }
            

            // Each lambda discards the Task returned by UdpListenerAsync. The thread runs the loop
            // synchronously until an await yields. The metadata path has no await, so that
            // listener stays on its own thread for its whole life.
            Thread threadMetadataListener = new Thread(() => UdpListenerAsync(metadata_listen_port, "metadata", cancellationTokenSource.Token));
            Thread threadCommandListener = new Thread(() => UdpListenerAsync(command_listen_port, "command", cancellationTokenSource.Token));
            threadMetadataListener.Start();
            // The command listener starts one second after the metadata listener. Both read the
            // same cancellation token.
            Thread.Sleep(1000);
            threadCommandListener.Start();

        }

        /// <summary>
        /// Cancellation comes first, so both receive loops close their sockets and exit while the
        /// final heartbeat is still being sent. The stop then waits a further two seconds before
        /// logging that it is done.
        /// </summary>
        protected override void OnStop()
        {
            AppendLog("Service Stopping at " + DateTime.Now);
            cancellationTokenSource.Cancel();

            try
            {
                SendFinalHeartbeat().Wait();
                heartbeat_timer?.Dispose();
            }
            catch
            {
                AppendLog("Final Heartbeat failed...");
            }

            Thread.Sleep(2000);

            if (udpClient != null)
            {
                udpClient.Close();
                udpClient = null;
            }

            AppendLog("Service Stopped at " + DateTime.Now);
        }

        /// <summary>
        /// This timer callback blocks a thread-pool thread for the whole heartbeat. It logs instead
        /// of letting an exception escape, because an unhandled exception in a timer callback ends
        /// the process.
        /// </summary>
        private void OnTimerElapsed(object state)
        {
            try { SendHeartbeat().Wait(); }
            catch 
            { AppendLog("Heartbeat failed..."); }
        }

        /// <summary>
        /// Process names are matched without the .exe extension, and the executable is started only
        /// when no process of that name is found. UseShellExecute with the runas verb asks Windows
        /// to start it elevated. Start failures are logged here, while a failure of the lookup
        /// itself reaches the catch in OnStart.
        /// </summary>
        private void StartApplicationIfNotRunning()
        {
            var processes = Process.GetProcessesByName("GallaTia MCS");
            if (!processes.Any())
            {
                try
                {
                    var startInfo = new ProcessStartInfo
                    {
                        FileName = @"C:\ProgramData\JalsaNo\GallaTia\Metadata and Control Service\Utilities\GallaTia MCS\GallaTia MCS.exe",
                        UseShellExecute = true,
                        Verb = "runas"
                    };
                    Process.Start(startInfo);
                }
                catch (Exception ex)
                {
                    AppendLog("Failed to start application: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Gathers host details, then PUTs a HeartbeatRecord built with alive set to true. The
        /// public-IP lookup is blocked on with GetResult, so the calling thread waits for it too.
        /// Only the HTTP part is inside the try, so a failure while gathering details escapes to
        /// OnStart or OnTimerElapsed.
        /// </summary>
        private async Task SendHeartbeat()
        {
            string computerName = _networkInfoService.GetComputerName();
            string internalIp = _networkInfoService.GetInternalIpAddress();
            string publicIp = _networkInfoService.GetPublicIpAddressAsync().GetAwaiter().GetResult();
            string version = _versionHelper.GetServiceVersion();

            // cmd_base_url must end with a slash, because none is added before mcs-heartbeat. The
            // result ends with a slash after the stream id.
            string url = Properties.Settings.Default.cmd_base_url + "mcs-heartbeat/"+ Properties.Settings.Default.stream_id + "/";

            HeartbeatRecord pl = new HeartbeatRecord(true, computerName, publicIp, internalIp, version);

            try
            {
                // The Basic credential is the Base64 of user:password in ASCII. For user u and
                // password p, the header value is Basic dTpw.
                string authInfo = Convert.ToBase64String(Encoding.ASCII.GetBytes(Properties.Settings.Default.pau_user_id + ":" + Properties.Settings.Default.pau_user_password));

                // A new HttpClient is made for each heartbeat and disposed when the request ends.
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authInfo);

                    var content = new StringContent(JsonConvert.SerializeObject(pl), Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PutAsync(url, content);
                    // A non-success status does not throw. Instead it is logged with the status
                    // line and headers that the response's ToString produces.
                    if (response.IsSuccessStatusCode)
                    {
                        AppendLog("Heartbeat Sent and Success Code Received");
                    }
                    else
                    {
                        AppendLog("Heartbeat Failed: " + response.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                AppendLog("Heartbeat Task Error: " + ex.ToString());
            }
        }

        /// <summary>
        /// Sends the same PUT as SendHeartbeat but with an anonymous object. Json.NET uses its
        /// property names as written, so the body holds alive false, internal_ip and version,
        /// without the computer name. It also skips the public-IP lookup.
        /// </summary>
        private async Task SendFinalHeartbeat()
        {
            string internalIp = _networkInfoService.GetInternalIpAddress();
            string version = _versionHelper.GetServiceVersion();
            string url = Properties.Settings.Default.cmd_base_url + "mcs-heartbeat/" + Properties.Settings.Default.stream_id + "/";

            var pl = new
            {
                alive = false,
                internal_ip = internalIp,
                version = version
            };

            try
            {
                string authInfo = Convert.ToBase64String(Encoding.ASCII.GetBytes(Properties.Settings.Default.pau_user_id + ":" + Properties.Settings.Default.pau_user_password));

                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authInfo);

                    var content = new StringContent(JsonConvert.SerializeObject(pl), Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PutAsync(url, content);
                    if (response.IsSuccessStatusCode)
                    {
                        AppendLog("Final Heartbeat Sent and Success Code Received");
                    }
                    else
                    {
                        AppendLog("Final Heartbeat Failed: " + response.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                AppendLog("Heartbeat Task Error: " + ex.ToString());
            }
        }

        /// <summary>
        /// Each pass of the outer loop binds a new UdpClient on the port for all local addresses
        /// and registers a token callback that closes it, which is how OnStop unblocks the blocking
        /// Receive. The inner loop leaves only through the catches. After cancellation a catch
        /// breaks out. Any other exception is logged, the thread sleeps a second, and continue
        /// restarts the outer loop, which disposes the socket and binds a fresh one. Datagrams sent
        /// during that gap are not received.
        /// </summary>
        private static async Task UdpListenerAsync(int port, string type, CancellationToken token)
        {
            // Passed by ref to Receive, which overwrites it with each sender's address and port.
            // The command check reads it right after the receive.
            IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Any, port);

            while (!token.IsCancellationRequested)
            {
                using (UdpClient udpClient = new UdpClient(port))
                using (token.Register(() => udpClient.Close()))
                {
                    try
                    {
                        AppendLog(string.Format("Opened UDP port for {0} on port: {1}", type.ToUpper(), port));

                        while (true)
                        {
                            byte[] bytes = udpClient.Receive(ref remoteEndPoint);
                            // ASCII decoding maps each byte above 127 to a question mark.
                            string receivedString = Encoding.ASCII.GetString(bytes);

                            // The type string from OnStart picks the branch. Because of Contains,
                            // any type text that holds metadata or command selects that branch.
                            if (type.Contains("metadata"))
                            {
                                AppendLog(string.Format("Received METADATA on port: {0}", port));
                                // Runs synchronously on this thread, so the next datagram is not
                                // read until parsing and the POST finish. A parse or HTTP error
                                // thrown here lands in the catches below and recycles the socket.
                                ProcessMetadata(receivedString);
                            }
                            else if (type.Contains("command"))
                            {
                                AppendLog(string.Format("Received COMMAND on port: {0}", port));
                                // Commands change the live stream, so only the host named by command_allowed_ip may send them.
                                if (remoteEndPoint.Address.ToString() == Properties.Settings.Default.command_allowed_ip)
                                {
                                    // Awaited, so commands are handled one at a time in arrival
                                    // order. After the first await that yields, the loop resumes
                                    // on a thread-pool thread.
                                    await ProcessCommandAsync(receivedString);
                                }
                                else
                                {
                                    AppendLog("COMMAND ignored from " + remoteEndPoint.Address + ": not command_allowed_ip.");
                                }
                            }
                        }
                    }
                    catch (SocketException ex)
                    {
                        // Closing the socket from the token callback makes Receive throw. The
                        // cancellation check tells that case apart from a real socket error.
                        if (token.IsCancellationRequested)
                        {
                            break;
                        }
                        else
                        {
                            AppendLog("SocketException: " + ex.Message);
                            Thread.Sleep(1000);
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Covers parsing and HTTP errors from the handlers. It also covers an
                        // ObjectDisposedException if Receive runs after the socket has been
                        // closed.
                        if (token.IsCancellationRequested)
                        {
                            break;
                        }
                        else
                        {
                            AppendLog("Exception: " + ex.Message);
                            Thread.Sleep(1000);
                            continue;
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Opens, appends to and closes the day's file for every message, so each line is on disk
        /// as soon as this returns. The folder is Logs under the service's base directory. The file
        /// is named from the local date as month, day and four-digit year with no separators.
        /// Failures go to Console only and never reach the caller.
        /// </summary>
        public static void AppendLog(string Log)
        {
            try
            {
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(@AppDomain.CurrentDomain.BaseDirectory + "\\" + "Logs" + "\\");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            try
            {
                // Both listener threads and the heartbeat timer log, and the file takes one writer at a time.
                lock (logLock)
                {
                    StreamWriter sw = File.AppendText(@AppDomain.CurrentDomain.BaseDirectory + "\\" + "Logs" + "\\" + DateTime.Now.ToString("MMddyyyy") + ".log");
                    // Each line starts with the local time as year-month-day
                    // hours:minutes:seconds, followed by " :: ".
                    sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " :: " + Log);
                    sw.Close();
                    sw.Dispose();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Matches the whole decoded datagram exactly and case-sensitively, with no trimming, so a
        /// trailing newline or space sends it to the default branch, where it is only logged. The
        /// stream-update cases build a payload object and PUT it synchronously, and the HLS cases
        /// POST with no body. Exceptions from the PUT and from KickListeners are not caught here
        /// and go back to the listener loop.
        /// </summary>
        private static async Task ProcessCommandAsync(string receiveString)
        {
            switch (receiveString)
            {
                case "GEOBLOCKING_ENABLE":
                    AppendLog("GEOBLOCKING_ENABLE command received.");
                    GeoblockingCommand payload_GEOBLOCKING_ENABLE = new GeoblockingCommand(true);
                    SendCommandPostRequestBody(Properties.Settings.Default.cmd_base_url + "streams/" + streamID + "/update/", payload_GEOBLOCKING_ENABLE, PAUid, PAUpass);
                    // The kick runs only after the update PUT has returned without throwing, and
                    // only when kick_listeners_on_enable is set. The disable cases never kick.
                    if (Properties.Settings.Default.kick_listeners_on_enable)
                    {
                        AppendLog("KICK LISTENERS INITIATED");
                        KickListeners();
                    }
                    break;
                case "GEOBLOCKING_DISABLE":
                    AppendLog("GEOBLOCKING_DISABLE command received.");
                    GeoblockingCommand payload_GEOBLOCKING_DISABLE = new GeoblockingCommand(false);
                    SendCommandPostRequestBody(Properties.Settings.Default.cmd_base_url + "streams/" + streamID + "/update/", payload_GEOBLOCKING_DISABLE, PAUid, PAUpass);
                    break;
                case "BLACKOUT_ENABLE":
                    AppendLog("BLACKOUT_ENABLE command received.");
                    BlackoutCommand payload_BLACKOUT_ENABLE = new BlackoutCommand(true);
                    SendCommandPostRequestBody(Properties.Settings.Default.cmd_base_url + "streams/" + streamID + "/update/", payload_BLACKOUT_ENABLE, PAUid, PAUpass);
                    if (Properties.Settings.Default.kick_listeners_on_enable)
                    {
                        AppendLog("KICK LISTENERS INITIATED");
                        KickListeners();
                    }
                    break;
                case "BLACKOUT_DISABLE":
                    AppendLog("BLACKOUT_DISABLE command received.");
                    BlackoutCommand payload_BLACKOUT_DISABLE = new BlackoutCommand(false);
                    SendCommandPostRequestBody(Properties.Settings.Default.cmd_base_url + "streams/" + streamID + "/update/", payload_BLACKOUT_DISABLE, PAUid, PAUpass);
                    break;
                case "METAMODE:MUSIC":
                    AppendLog("METAMODE:MUSIC command received.");
                    MetamodeCommand payload_MetaMode_music = new MetamodeCommand("music");
                    SendCommandPostRequestBody(Properties.Settings.Default.cmd_base_url + "streams/" + streamID + "/update/", payload_MetaMode_music, PAUid, PAUpass);
                    break;
                case "METAMODE:SHOW":
                    AppendLog("METAMODE:SHOW command received.");
                    MetamodeCommand payload_MetaMode_show = new MetamodeCommand("show");
                    SendCommandPostRequestBody(Properties.Settings.Default.cmd_base_url + "streams/" + streamID + "/update/", payload_MetaMode_show, PAUid, PAUpass);
                    break;
                case "METAMODE:AUTO":
                    AppendLog("METAMODE:AUTO command received.");
                    MetamodeCommand payload_MetaMode_auto = new MetamodeCommand("auto");
                    SendCommandPostRequestBody(Properties.Settings.Default.cmd_base_url + "streams/" + streamID + "/update/", payload_MetaMode_auto, PAUid, PAUpass);
                    break;
                case "HLS_ENABLE":
                    AppendLog("HLS_ENABLE command received.");
                    // The URL becomes cmd_base_url + start-stream/ + stream id + /, with the final
                    // slash added by SendCommandPostRequestNoBodyAsync.
                    await SendCommandPostRequestNoBodyAsync("start-stream/"+ streamID);
                    break;
                case "HLS_DISABLE":
                    AppendLog("HLS_DISABLE command received.");
                    await SendCommandPostRequestNoBodyAsync("stop-stream/" + streamID);
                    break;
                default:
                    // Both the notice and the raw text are logged, so an unexpected command can be
                    // read back from the log.
                    AppendLog("Unrecognized command received...");
                    AppendLog("COMMAND: " + receiveString);
                    break;
            }          
        }

        /// <summary>
        /// WebClient sends the body with PUT. The JSON is logged with the URL first and then
        /// serialized again for sending. UploadData throws WebException for a non-success status or
        /// a network failure, and the response body is discarded.
        /// </summary>
        private static void SendCommandPostRequestBody(string Url, object data, string username, string password)
        {
            AppendLog(Url + " : " + JsonConvert.SerializeObject(data));

            using (WebClient wb = new WebClient())
            {
                string jsonData = JsonConvert.SerializeObject(data);
                string authInfo = Convert.ToBase64String(Encoding.ASCII.GetBytes(username + ":" + password));
                wb.Headers[HttpRequestHeader.Authorization] = "Basic " + authInfo;
                wb.Headers[HttpRequestHeader.ContentType] = "application/json";
                wb.UploadData(Url, "PUT", Encoding.UTF8.GetBytes(jsonData));
            }
        }

        /// <summary>
        /// POSTs with no content to cmd_base_url + urlAppend + a slash. EnsureSuccessStatusCode
        /// turns a non-success status into HttpRequestException, which is caught and logged along
        /// with network failures. The body is read and logged only on success, and other exception
        /// types are not caught here.
        /// </summary>
        private static async Task SendCommandPostRequestNoBodyAsync(string urlAppend)
        {
            using (HttpClient client = new HttpClient())
            {
                string url = Properties.Settings.Default.cmd_base_url + urlAppend + "/";

                var byteArray = Encoding.ASCII.GetBytes(PAUid + ":" + PAUpass);
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));

                try
                {
                    HttpResponseMessage response = await client.PostAsync(url, null);
                    response.EnsureSuccessStatusCode();
                    string responseBody = await response.Content.ReadAsStringAsync();
                    AppendLog("Response: " + responseBody);
                }
                catch (HttpRequestException ex)
                {
                    AppendLog("Request error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// GETs the kick-current-listeners URL for the stream and logs the response body.
        /// GetResponse throws WebException on a non-success status, which propagates through
        /// ProcessCommandAsync to the listener loop.
        /// </summary>
        private static void KickListeners()
        {
            string url = Properties.Settings.Default.cmd_base_url + "streams/" + streamID + "/kick-current-listeners/";

            if (Properties.Settings.Default.debugging) { AppendLog(url); }

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

            request.Method = "GET";
            string authInfo = Convert.ToBase64String(Encoding.ASCII.GetBytes(PAUid + ":" + PAUpass));
            request.Headers[HttpRequestHeader.Authorization] = "Basic " + authInfo;

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (StreamReader reader = new StreamReader(stream))
            {
                AppendLog(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// Turns one datagram into MetadataRecord objects according to metadata_format, compared
        /// case-insensitively, and POSTs each record to meta_base_url. WebException from the POST
        /// is caught per record. Malformed XML or an unparsable duration throws before the try and
        /// propagates to the listener loop. Only three formats send anything; the other named
        /// formats and any unknown value just write to Console.
        /// </summary>
        private static void ProcessMetadata(string receivedPayload)
        {
            if (Properties.Settings.Default.debugging) { AppendLog(receivedPayload); }

            string formatType = Properties.Settings.Default.metadata_format.ToUpper();

            switch (formatType)
            {
                case "STRING":
                    // Fields are pipe-separated in the order tracktype, start, title, artist,
                    // duration, album, and a missing field becomes empty, or 0 for duration. For
                    // MUSIC|12:00|Song|Band|00:03:25.50|Disc with the default duration format,
                    // tracktype is MUSIC and duration is 205500. Split returns one element even
                    // for an empty datagram, giving an empty tracktype.
                    string[] payload = receivedPayload.Split('|');
                    if (Properties.Settings.Default.debugging)
                    {
                        foreach(string pl in payload)
                        {
                            AppendLog(pl);
                        }
                    }
                    
                    MetadataRecord stringRecord = new MetadataRecord(
                        Properties.Settings.Default.stream_id,// streamID
                        payload[0].ToUpper(), // tracktype
                        payload.Length > 1 ? payload[1] : string.Empty, // start
                        payload.Length > 2 ? payload[2] : string.Empty, // title
                        payload.Length > 3 ? payload[3] : string.Empty, // artist
                        payload.Length > 4 ? Convert.ToInt32(ReturnMilliseconds(payload[4])) : 0, // duration converted to milliseconds integer
                        payload.Length > 5 ? payload[5] : string.Empty // album
                    );

                    try
                    {
                        AppendLog("Submitting Unformatted Payload: " + stringRecord);

                        var responseContent = SendMetadata(Properties.Settings.Default.meta_base_url, stringRecord, PAUid, PAUpass);
                        AppendLog("GallaTia Server Response: " + responseContent);
                    }
                    catch (WebException ex)
                    {
                        AppendLog("WebException: " + ex.Message);
                    }
                    break;

                case "ENCO_XML":
                    // With XmlResolver set to null, LoadXml does not fetch any external DTD or
                    // entity the payload refers to.
                    XmlDocument encoXml = new XmlDocument();
                    encoXml.XmlResolver = null;
                    encoXml.LoadXml(receivedPayload);

                    // Expects PLAYBACKSTATE as the root element. Every PLAY child becomes its own
                    // record and its own POST, so one datagram can produce several requests.
                    var playbackState = encoXml.SelectSingleNode("/PLAYBACKSTATE");
                    if (playbackState != null)
                    {
                        // Loop through each PLAY element
                        foreach (XmlNode playNode in playbackState.SelectNodes("PLAY"))
                        {
                            string index = playNode.Attributes["INDEX"]?.Value;
                            string cutid = playNode.SelectSingleNode("CUTID")?.InnerText;
                            string title = playNode.SelectSingleNode("TITLE")?.InnerText;
                            string length = playNode.SelectSingleNode("LENGTH")?.InnerText;
                            string group = playNode.SelectSingleNode("GROUP")?.InnerText;
                            string artist = playNode.SelectSingleNode("ARTIST")?.InnerText;
                            string album = playNode.SelectSingleNode("ALBUM")?.InnerText;

                            // GROUP is uppercased into tracktype, CUTID fills the start slot, and
                            // LENGTH goes through ReturnMilliseconds into duration. An absent
                            // element becomes empty text, or a duration of 0.
                            MetadataRecord encoRecord = new MetadataRecord(
                                Properties.Settings.Default.stream_id, // streamID
                                group?.ToUpper() ?? string.Empty, // tracktype
                                cutid ?? string.Empty, // start
                                title ?? string.Empty, //title
                                artist ?? string.Empty, //artist
                                length != null ? Convert.ToInt32(ReturnMilliseconds(length)) : 0, // duration converted to milliseconds integer
                                album ?? string.Empty //album
                            );

                            try
                            {
                                AppendLog("Submitting Unformatted Payload: " + encoRecord);

                                var responseContent = SendMetadata(Properties.Settings.Default.meta_base_url, encoRecord, PAUid, PAUpass);
                                AppendLog("GallaTia Server Response: " + responseContent);
                            }
                            catch (WebException ex)
                            {
                                AppendLog("WebException: " + ex.Message);
                            }
                        }
                    }
                    else
                    {
                        // Nothing is sent when the root is missing, and this message goes to
                        // Console, not the log.
                        Console.WriteLine("No <PLAYBACKSTATE> element found in the received XML.");
                    }
                    break;
                case "OMT_XML":
                    XmlDocument omtXml = new XmlDocument();
                    omtXml.XmlResolver = null;
                    omtXml.LoadXml(receivedPayload);
                    // Only the first Entry under the PlayList root is read; later Entry elements
                    // in the same datagram are ignored.
                    var entryNode = omtXml.SelectSingleNode("/PlayList/Entry");

                    if (entryNode != null)
                    {
                        var eventAttribute = entryNode.Attributes["Event"];
                        if (eventAttribute != null)
                        {
                            string eventValue = eventAttribute.Value;
                        }

                        string type = entryNode.Attributes["Type"]?.Value;
                        string category = entryNode.Attributes["Category"]?.Value;
                        string id = entryNode.Attributes["Id"]?.Value;
                        string title = entryNode.Attributes["Title"]?.Value;
                        string artist = entryNode.Attributes["Artist"]?.Value;
                        string album = entryNode.Attributes["Album"]?.Value;
                        string composer = entryNode.Attributes["Composer"]?.Value;
                        string musicId = entryNode.Attributes["MusicId"]?.Value;
                        string outcue = entryNode.Attributes["Outcue"]?.Value;
                        string stationId = entryNode.Attributes["StationId"]?.Value;
                        string duration = entryNode.Attributes["Duration"]?.Value;
                        string startTime = entryNode.Attributes["StartTime"]?.Value;

                        // Category is uppercased into tracktype, Id fills the start slot, and
                        // Duration goes through ReturnMilliseconds. Attribute names are matched
                        // case-sensitively, and missing ones become empty or 0.
                        MetadataRecord omtRecord = new MetadataRecord(
                            Properties.Settings.Default.stream_id, // streamID
                            category?.ToUpper() ?? string.Empty, // tracktype
                            id ?? string.Empty, // start
                            title ?? string.Empty, //title
                            artist ?? string.Empty, //artist
                            duration != null ? Convert.ToInt32(ReturnMilliseconds(duration)) : 0, // duration converted to milliseconds integer
                            album ?? string.Empty //album
                        );

                        try
                        {
                            AppendLog("Submitting Unformatted Payload: " + omtRecord);

                            var responseContent = SendMetadata(Properties.Settings.Default.meta_base_url, omtRecord, PAUid, PAUpass);
                            AppendLog("GallaTia Server Response: " + responseContent);
                        }
                        catch (WebException ex)
                        {
                            AppendLog("WebException: " + ex.Message);
                        }
                    }
                    else
                    {
                        AppendLog("Entry Event = null, no data received.");
                        // Returning here ends the method the same way break would, since nothing
                        // follows the switch.
                        return;
                    }
                    
                                                           
                    break;
                // These three formats are accepted names but only print to Console; no record is
                // built or sent.
                case "AUDIOVAULT_XML":
                    Console.WriteLine("You entered AUDIOVAULT_XML.");
                    break;
                case "MYRIAD_XML":
                    Console.WriteLine("You entered MYRIAD_XML.");
                    break;
                case "GENERIC_XML":
                    Console.WriteLine("You entered GENERIC_XML.");
                    break;
                default:
                    Console.WriteLine("Method not supported.");
                    break;
            }
        }

        /// <summary>
        /// Returns the duration as a millisecond string for Convert.ToInt32. When duration_format
        /// is MS in any letter case, the text passes through unchanged and must already be a whole
        /// number. Otherwise it is parsed with TimeSpan.ParseExact, using duration_format as a
        /// custom pattern. With the default pattern the backslashes make the colon and dot literal,
        /// so 00:03:25.50 is 3 minutes 25.5 seconds and yields 205500. Input that does not match
        /// throws FormatException to the caller.
        /// </summary>
        private static string ReturnMilliseconds(string duration)
        {
            if(Properties.Settings.Default.duration_format.ToUpper() == "MS")
            {
                //NOT MODIFIED DURATION REPORTED (EXPECT MS)
                return duration;
            }
            else
            {
                //MODIFIED FORMAT REPORTED
                TimeSpan timeSpan = TimeSpan.ParseExact(duration, Properties.Settings.Default.duration_format, null);
                double totalMilliseconds = timeSpan.TotalMilliseconds;
                if (Properties.Settings.Default.debugging)
                {
                    AppendLog("Input: "+Properties.Settings.Default.duration_format);
                    AppendLog(totalMilliseconds.ToString());
                }
                // A whole number of milliseconds prints with no decimal point, which
                // Convert.ToInt32 needs. With the ff pattern the total is always whole, in steps
                // of 10.
                return totalMilliseconds.ToString();
            }
            
        }

        /// <summary>
        /// POSTs the record as JSON with Basic authentication and returns the response body decoded
        /// as UTF-8. The full JSON is logged before sending. WebClient throws WebException on a
        /// non-success status or a network failure, and each caller catches it.
        /// </summary>
        private static string SendMetadata(string url, object data, string username, string password)
        {
            using (WebClient wb = new WebClient())
            {
                string jsonData = JsonConvert.SerializeObject(data);
                AppendLog("Transmitted JSON: " + jsonData);
                string authInfo = Convert.ToBase64String(Encoding.ASCII.GetBytes(username + ":" + password));
                wb.Headers[HttpRequestHeader.Authorization] = "Basic " + authInfo;
                wb.Headers[HttpRequestHeader.ContentType] = "application/json";
                var response = wb.UploadData(url, "POST", Encoding.UTF8.GetBytes(jsonData));
                return Encoding.UTF8.GetString(response);
            }
        }

        /// <summary>
        /// Releases the component container created in InitializeComponent, then the base service.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ServiceName is the name the service control manager uses for this service, so it must
        /// match the name the service is installed under.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }
    }
}
