// Stand-in for a local OpenAI-like completions server (the kind the OpenAI-like AI handler talks to): no language model, the answer is built from the request's schema and prompt text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityStub
{
    /// <summary>
    /// Plain HTTP server on 127.0.0.1 with a port picked at start. It answers POST .../v1/completions
    /// with {"choices":[{"index":0,"text":INNER,"finish_reason":"stop"}]} where INNER is a JSON
    /// object that fits response_format.json_schema.schema, its strings taken from the prompt's
    /// sentences. Without a schema INNER carries the fields every game caller reads. Any other
    /// path or a body that is not JSON gets an error status with {"error":{"message":...}}.
    /// </summary>
    public sealed class LocalAIServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;
        private readonly object sync = new object();
        private readonly List<JObject> requests = new List<JObject>();

        public int Port { get; }
        public string BaseUrl => "http://127.0.0.1:" + Port;

        /// <summary>Bodies of the completion requests answered so far, oldest first.</summary>
        public IReadOnlyList<JObject> Requests { get { lock (sync) return requests.ToArray(); } }

        private LocalAIServer(int port)
        {
            Port = port;
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true, Name = "LocalAIServer" };
            thread.Start();
        }

        public static LocalAIServer Start()
        {
            // Port 0 lets the system pick a free port; it is released again for HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return new LocalAIServer(port);
        }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                catch (InvalidOperationException) { return; }
                try { Handle(context); }
                catch (Exception e) { Write(context.Response, 500, Error(e.Message)); }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            // Only POST to /v1/completions, with or without a trailing slash, is answered. The
            // OpenAI API's other endpoints, such as /v1/chat/completions and /v1/models, get a 404
            // here.
            if (request.HttpMethod != "POST" || request.Url.AbsolutePath.TrimEnd('/') != "/v1/completions")
            {
                Write(context.Response, 404, Error("Unexpected endpoint. Only POST /v1/completions is served."));
                return;
            }

            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            JObject requestJson;
            try { requestJson = JObject.Parse(body); }
            catch (JsonException e)
            {
                Write(context.Response, 400, Error("Request body is not a JSON object: " + e.Message));
                return;
            }
            lock (sync) requests.Add(requestJson);

            // No model runs on the prompt. The answer comes from the prompt's own sentences and
            // the schema, and request fields such as max_tokens, temperature or stop are ignored,
            // unlike on an OpenAI server.
            string prompt = (string)requestJson["prompt"] ?? "";
            JToken schema = requestJson.SelectToken("response_format.json_schema.schema");
            JToken inner = schema != null ? new Filler(prompt).Fill(schema, schema, "") : Union(new Filler(prompt));

            // Unlike OpenAI's completion object, this reply has no "created" or "usage" field.
            var reply = new JObject
            {
                ["id"] = "cmpl-local-" + requests.Count,
                ["object"] = "text_completion",
                ["model"] = (string)requestJson["model"] ?? "local",
                ["choices"] = new JArray(new JObject
                {
                    ["index"] = 0,
                    ["text"] = inner.ToString(Formatting.None),
                    ["finish_reason"] = "stop"
                })
            };
            Write(context.Response, 200, reply);
        }

        /// <summary>
        /// The fields of every answer shape the game parses: a random event, a player option, a
        /// character message and a custom leader.
        /// </summary>
        private static JObject Union(Filler f)
        {
            JObject Option() => new JObject
            {
                ["optionName"] = f.Text(40),
                ["ResourceConsequences"] = new JArray(new JObject { ["resourceToChange"] = "Gold", ["changesQuantity"] = f.Number("gold", -5, 5) }),
                ["optionConsequenceDescription"] = f.Text(200),
                ["optionConsequenceShortDescription"] = f.Text(60)
            };
            JObject union = Option();
            union["eventDescription"] = f.Text(300);
            union["eventShortDescription"] = f.Text(60);
            union["option1"] = Option();
            union["option2"] = Option();
            union["characterMessage"] = f.Text(300);
            union["characterEmotion"] = 0;
            union["characterConsequences"] = new JObject
            {
                ["satisfactionLevelChange"] = f.Number("satisfaction", -5, 5),
                ["restoreHealthPoint"] = false,
                ["restoreDefencePoints"] = 0
            };
            union["name"] = f.Text(30);
            union["lore"] = f.Text(300);
            return union;
        }

        private static JObject Error(string message)
        {
            return new JObject { ["error"] = new JObject { ["message"] = message, ["type"] = "invalid_request_error" } };
        }

        private static void Write(HttpListenerResponse response, int status, JObject json)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(json.ToString(Formatting.None));
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Close();
        }

        /// <summary>
        /// Builds values from a JSON schema: strings are the prompt's sentences in turn, numbers
        /// a stable pick inside the schema's bounds, enums their value at that pick.
        /// </summary>
        private sealed class Filler
        {
            private readonly string prompt;
            private readonly List<string> sentences = new List<string>();
            private int next;

            public Filler(string prompt)
            {
                this.prompt = prompt ?? "";
                foreach (string part in this.prompt.Split(new[] { '.', '!', '?', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string sentence = part.Trim();
                    if (sentence.Length > 0) sentences.Add(sentence);
                }
                if (sentences.Count == 0) sentences.Add("...");
            }

            public string Text(int maxLength)
            {
                string text = sentences[next++ % sentences.Count];
                return maxLength > 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text;
            }

            public int Number(string path, int min, int max)
            {
                if (max < min) max = min;
                int hash = 17;
                // Values are not sampled. The same path and prompt always give the same number:
                // the hash is taken modulo the range size. For example, Number("gold", -5, 5)
                // takes it modulo 11 and adds -5.
                foreach (char c in path + prompt) hash = unchecked(hash * 31 + c);
                return min + (int)((uint)hash % (uint)(max - min + 1));
            }

            public JToken Fill(JToken schema, JToken root, string path)
            {
                if (!(schema is JObject s)) return new JObject();

                string reference = (string)s["$ref"];
                if (reference != null && reference.StartsWith("#/"))
                {
                    JToken target = root.SelectToken(reference.Substring(2).Replace('/', '.'));
                    return Fill(target, root, path);
                }
                if (s["const"] != null) return s["const"].DeepClone();
                // An enum value is chosen by the same hash, so a given path and prompt always give
                // the same value.
                if (s["enum"] is JArray values && values.Count > 0) return values[Number(path, 0, values.Count - 1)].DeepClone();
                foreach (string key in new[] { "anyOf", "oneOf", "allOf" })
                {
                    // Only the first alternative is filled. For allOf, the other parts are not
                    // merged in.
                    if (s[key] is JArray options && options.Count > 0) return Fill(options[0], root, path);
                }

                string type = TypeOf(s);
                switch (type)
                {
                    case "object":
                        var result = new JObject();
                        if (s["properties"] is JObject properties)
                        {
                            foreach (JProperty property in properties.Properties())
                                result[property.Name] = Fill(property.Value, root, path + "/" + property.Name);
                        }
                        return result;
                    case "array":
                        int count = Math.Max(1, (int?)s["minItems"] ?? 1);
                        if (s["maxItems"] != null) count = Math.Min(count, (int)s["maxItems"]);
                        var array = new JArray();
                        for (int i = 0; i < count; i++) array.Add(Fill(s["items"], root, path + "/" + i));
                        return array;
                    case "string":
                        return Text((int?)s["maxLength"] ?? 0);
                    case "integer":
                    case "number":
                        int min = (int)Math.Ceiling((double?)s["minimum"] ?? -5);
                        int max = (int)Math.Floor((double?)s["maximum"] ?? Math.Max(min, 5));
                        return Number(path, min, max);
                    case "boolean":
                        return Number(path, 0, 1) == 1;
                    case "null":
                        return JValue.CreateNull();
                    default:
                        return s["properties"] != null ? Fill(new JObject(s.Properties()) { ["type"] = "object" }, root, path) : Text(0);
                }
            }

            private static string TypeOf(JObject s)
            {
                JToken type = s["type"];
                if (type is JArray types)
                {
                    foreach (JToken t in types)
                        if ((string)t != "null") return (string)t;
                    return "null";
                }
                return (string)type;
            }
        }
    }
}
