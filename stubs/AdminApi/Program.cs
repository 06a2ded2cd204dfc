// Stand-in for the platform's admin HTTP API (and the what-is-my-address service), which
// cannot be had here. It answers the calls that GarvoRo and BelreBex make, keeps what it is
// sent in memory per stream, and prints each request to stdout.
// Usage: mono AdminApi.exe PORT USER PASSWORD LISTENER_COUNT
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace AdminApi
{
    static class Program
    {
        class Stream
        {
            public string Status = "disconnected";
            public int Listeners;
            public JObject Metadata = new JObject();
            public JObject Settings = new JObject();
            public JObject Heartbeat;
        }

        static readonly Dictionary<string, Stream> streams = new Dictionary<string, Stream>();
        static int startListeners;

        static void Main(string[] args)
        {
            string auth = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(args[1] + ":" + args[2]));
            startListeners = int.Parse(args[3]);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("Admin API stand-in listening on http://127.0.0.1:" + args[0] + "/api/");

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context, auth);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error: " + ex.Message);
                    context.Response.Abort();
                }
            }
        }

        static void Handle(HttpListenerContext context, string auth)
        {
            HttpListenerRequest request = context.Request;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            string path = request.Url.AbsolutePath;
            Console.WriteLine(request.HttpMethod + " " + path + " " + body);

            int code = 200;
            string answer;
            if (path == "/ip/")
            {
                answer = request.RemoteEndPoint.Address.ToString();
            }
            else if (request.Headers["Authorization"] != auth)
            {
                code = 401;
                answer = "{\"detail\": \"Invalid username/password.\"}";
            }
            else
            {
                answer = Answer(request.HttpMethod, path, body, ref code);
            }

            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = code;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static Stream Get(string id)
        {
            if (!streams.ContainsKey(id))
            {
                // Any stream id is accepted and created on first use with the listener count from
                // the command line; that count changes only when a kick sets it to 0, with no real
                // listeners behind it.
                streams[id] = new Stream { Listeners = startListeners };
            }
            return streams[id];
        }

        static string Answer(string method, string path, string body, ref int code)
        {
            Match m = Regex.Match(path, "^/api/(mcs-heartbeat|streams|start-stream|stop-stream|current-status)/([^/]+)/(update/|kick-current-listeners/)?$");
            string route = method + " " + m.Groups[1].Value + "/" + m.Groups[3].Value;
            Stream stream = m.Success ? Get(m.Groups[2].Value) : null;

            switch (m.Success ? route : method + " " + path)
            {
                case "PUT mcs-heartbeat/":
                    stream.Heartbeat = JObject.Parse(body);
                    return "{\"detail\": \"Heartbeat received.\"}";
                case "PUT streams/update/":
                    stream.Settings.Merge(JObject.Parse(body));
                    return stream.Settings.ToString();
                case "GET streams/kick-current-listeners/":
                    stream.Listeners = 0;
                    return "{\"detail\": \"Listeners kicked.\"}";
                case "POST start-stream/":
                    // Start and stop only flip the stored status string and answer at once; no
                    // audio stream is started or stopped.
                    stream.Status = "connected";
                    return "{\"status\": \"connected\"}";
                case "POST stop-stream/":
                    stream.Status = "disconnected";
                    return "{\"status\": \"disconnected\"}";
                case "GET current-status/":
                    return new JObject
                    {
                        ["status"] = stream.Status,
                        ["current_listener_count"] = stream.Listeners,
                        ["metadata"] = stream.Metadata
                    }.ToString();
                case "POST /api/v2/metadata/":
                    JObject record = JObject.Parse(body);
                    Get((string)record["stream_id"]).Metadata = record;
                    return "{\"detail\": \"Metadata received.\"}";
                default:
                    code = 404;
                    return "{\"detail\": \"Not found.\"}";
            }
        }
    }
}
