using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using GarvoRo;
using Newtonsoft.Json.Linq;
using Xunit;
using ServiceSettings = GarvoRo.Properties.Settings;
using WindowSettings = BelreBex.Properties.Settings;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The admin API stand-in from stubs/, run as its own process.</summary>
    public sealed class StandIn : IDisposable
    {
        public const int Port = 5181;
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();

        public StandIn(int port, string password)
        {
            process = Process.Start(new ProcessStartInfo("mono", $"AdminApi.exe {port} mcs {password} 42")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            });
            // Output lines arrive on a thread-pool thread, so every read and write of the buffer
            // goes through the same lock.
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            // Waits for the startup banner so that no request is sent before HttpListener has
            // started; Until gives up after 8 s without throwing.
            H.Until(() => Since(0).Contains("listening"));
        }

        /// <summary>
        /// A test saves this length first and later calls Since(mark) to see only the requests that
        /// came after it.
        /// </summary>
        public int Mark
        {
            get { lock (output) return output.Length; }
        }

        public string Since(int mark)
        {
            lock (output) return output.ToString(mark, output.Length - mark);
        }

        public void Dispose() => process.Kill();
    }

    public class Api : IDisposable
    {
        /// <summary>
        /// This is initialized before the constructor body runs, so the process is already
        /// listening when PointAt aims the settings at it.
        /// </summary>
        public readonly StandIn StandIn = new StandIn(StandIn.Port, "secret");

        public Api()
        {
            H.PointAt(StandIn.Port);
            var s = ServiceSettings.Default;
            s.stream_id = "1001";
            s.pau_user_id = "mcs";
            s.pau_user_password = "secret";
            s.metadata_listen_port = H.MetadataPort;
            s.command_listen_port = H.CommandPort;
            var w = WindowSettings.Default;
            w.PAU_Username = "mcs";
        }

        public void Dispose() => StandIn.Dispose();
    }

    [CollectionDefinition("api")]
    public class ApiCollection : ICollectionFixture<Api> { }

    [Collection("api")]
    public abstract class H
    {
        public const int MetadataPort = 52082, CommandPort = 52083;
        protected readonly StandIn api;
        protected int apiMark;
        protected long logMark;

        /// <summary>
        /// xUnit makes a new test-class instance for each test, so this runs before every test and
        /// undoes the setting changes an earlier test may have made.
        /// </summary>
        protected H(Api fixture)
        {
            api = fixture.StandIn;
            var s = ServiceSettings.Default;
            s.metadata_format = "STRING";
            // With this format the tests expect 00:03:25.50 to be posted as 205500 ms.
            s.duration_format = @"hh\:mm\:ss\.ff";
            s.debugging = false;
            s.kick_listeners_on_enable = true;
            s.command_allowed_ip = "127.0.0.1";
            WindowSettings.Default.SnapToLowerRight = true;
            WindowSettings.Default.PAU_Password = "secret";
            WindowSettings.Default.StreamID = "2002";
        }

        /// <summary>Points every URL setting of both programs at the stand-in on that port.</summary>
        public static void PointAt(int port)
        {
            string url = $"http://127.0.0.1:{port}/";
            ServiceSettings.Default.cmd_base_url = url + "api/";
            ServiceSettings.Default.meta_base_url = url + "api/v2/metadata/";
            ServiceSettings.Default.public_ip_url = url + "ip/";
            WindowSettings.Default.app_base_url = url + "api/";
        }

        /// <summary>
        /// Polls done every 20 ms for up to ms milliseconds, pumping the WinForms message queue
        /// between polls so that forms and timers created on the test thread keep running. It then
        /// returns one final check; a false result is left for the caller to assert.
        /// </summary>
        public static bool Until(Func<bool> done, int ms = 8000)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return done();
        }

        /// <summary>
        /// Asserts on a fresh read after waiting, so a timeout fails with xUnit's Contains message
        /// showing the actual text.
        /// </summary>
        protected static void Expect(Func<string> text, string expected)
        {
            Until(() => text().Contains(expected));
            Assert.Contains(expected, text());
        }

        protected string Api() => api.Since(apiMark);

        protected static string LogFile =>
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", DateTime.Now.ToString("MMddyyyy") + ".log");

        /// <summary>Reads the service's log with FileShare.ReadWrite, so that AppendLog is never locked out.</summary>
        protected string Log()
        {
            if (!File.Exists(LogFile)) return "";
            using (var reader = new StreamReader(new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                // Skips everything before logMark, the file length taken at Run or Reopened, so
                // only the current test's log lines are returned.
                return reader.ReadToEnd().Substring((int)logMark);
            }
        }

        /// <summary>Starts Service1 as its host does, runs the test, and stops it.</summary>
        protected void Run(Action<Service1> test)
        {
            // Both marks are taken before the service starts, so its start-up heartbeat and log
            // lines count as this test's.
            apiMark = api.Mark;
            logMark = File.Exists(LogFile) ? new FileInfo(LogFile).Length : 0;
            var service = new Service1();
            // OnStart and OnStop are reached by reflection through Call; an empty argument array
            // stands for no start parameters.
            Call(service, "OnStart", new object[] { new string[0] });
            try
            {
                // Datagrams must not be sent before the command port is open, so this waits for
                // that log line first.
                Expect(Log, "Opened UDP port for COMMAND");
                test(service);
            }
            finally
            {
                // OnStop runs in finally so the ports are closed even when the test fails, which
                // leaves them free for the next test.
                Call(service, "OnStop");
            }
        }

        /// <summary>After an error a listener closes, waits 1 s and opens its port again.</summary>
        protected void Reopened(string type)
        {
            // Moves the mark forward first so that the earlier Opened line from start-up cannot
            // satisfy the wait.
            logMark = new FileInfo(LogFile).Length;
            Expect(Log, "Opened UDP port for " + type);
        }

        /// <summary>
        /// Finds the method by name among public and non-public instance methods; if two overloads
        /// share that name, GetMethod throws AmbiguousMatchException.
        /// </summary>
        protected static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);

        protected static void Send(int port, string text)
        {
            using (var udp = new UdpClient())
            {
                byte[] bytes = Encoding.ASCII.GetBytes(text);
                udp.Send(bytes, bytes.Length, "127.0.0.1", port);
            }
        }

        /// <summary>Calls the stand-in directly, as the platform's own tools would.</summary>
        protected static void Post(string path, JObject body = null)
        {
            var content = new StringContent(body?.ToString() ?? "", Encoding.UTF8, "application/json");
            // Uses BelreBex's ApiClient for the Basic header and throws on any non-success answer,
            // for example 404 for an unknown path; .Result blocks until the reply arrives.
            new BelreBex.ApiClient("mcs", "secret").Client.PostAsync($"http://127.0.0.1:{StandIn.Port}/api/{path}", content).Result.EnsureSuccessStatusCode();
        }
    }
}
