// Stand-in for the online JSON database (Firebase-Realtime-Database-style REST: GET and PATCH on /path.json).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class Program
{
    private static JsonObject tree;
    private static string file;

    public static int Main(string[] args)
    {
        if (args.Length != 2 || !int.TryParse(args[0], out int port))
        {
            Console.Error.WriteLine("usage: DatabaseServer PORT FILE");
            return 2;
        }
        file = args[1];
        tree = Load(file);

        string prefix = $"http://127.0.0.1:{port}/";
        using var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine($"Database stand-in listening on {prefix} with {file}");

        // One request at a time, so the tree and the file need no lock.
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                Handle(context);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Database stand-in: " + e.Message);
                try { context.Response.Abort(); } catch { }
            }
        }
    }

    private static JsonObject Load(string path)
    {
        if (!File.Exists(path))
            return new JsonObject();
        string text = File.ReadAllText(path);
        if (string.IsNullOrWhiteSpace(text))
            return new JsonObject();
        return JsonNode.Parse(text) as JsonObject ?? new JsonObject();
    }

    private static void Save()
    {
        string temp = file + ".tmp";
        File.WriteAllText(temp, tree.ToJsonString(new JsonSerializerOptions { WriteIndented = true }) + "\n");
        File.Move(temp, file, true);
    }

    private static void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string path = request.Url.AbsolutePath;
        if (!path.EndsWith(".json", StringComparison.Ordinal))
        {
            Reply(context, 400, Error("path must end with .json"));
            return;
        }
        string[] keys = path.Substring(0, path.Length - ".json".Length)
            .Split('/', StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < keys.Length; i++)
            keys[i] = Uri.UnescapeDataString(keys[i]);

        if (request.HttpMethod == "GET")
        {
            JsonNode node = tree;
            foreach (string key in keys)
                node = (node as JsonObject)?[key];
            Reply(context, 200, node?.ToJsonString() ?? "null");
        }
        else if (request.HttpMethod == "PATCH")
        {
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            JsonObject changes;
            try
            {
                changes = JsonNode.Parse(body) as JsonObject;
            }
            catch (JsonException)
            {
                changes = null;
            }
            if (changes == null)
            {
                Reply(context, 400, Error("PATCH body must be a JSON object"));
                return;
            }

            JsonObject target = tree;
            foreach (string key in keys)
            {
                if (target[key] is not JsonObject child)
                {
                    child = new JsonObject();
                    target[key] = child;
                }
                target = child;
            }
            // A body key that holds a slash is stored as one literal key, unlike a Firebase
            // multi-path update. A node emptied here stays as {}, where Firebase answers null.
            foreach (var (key, value) in changes)
            {
                if (value == null)
                    target.Remove(key); // null means "no value here", as a GET of it answers
                else
                    target[key] = value.DeepClone();
            }
            Save();
            Reply(context, 200, changes.ToJsonString());
        }
        else
        {
            Reply(context, 400, Error($"method {request.HttpMethod} is not supported"));
        }
    }

    private static string Error(string message) => new JsonObject { ["error"] = message }.ToJsonString();

    private static void Reply(HttpListenerContext context, int status, string json)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(json);
        HttpListenerResponse response = context.Response;
        response.StatusCode = status;
        response.ContentType = "application/json; charset=utf-8";
        response.ContentLength64 = bytes.Length;
        response.OutputStream.Write(bytes, 0, bytes.Length);
        response.Close();
    }
}
