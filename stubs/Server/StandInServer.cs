// Stands for the servers the game's code calls: the publisher's login (BELNERENSdkHelper.CheckLogin,
// GET https://gameapi.example/login) and the cheat panel's save upload (Cheat.OnClickButton_UploadSave,
// POST http://203.0.113.10:5566/data/). One plain HTTP server on 127.0.0.1 answers both:
// - GET .../login: {"status":"ok","id":<number>,"token":"<hex>"}, both made from the request's "device"
//   (and "scene") headers; without a device header {"status":"fail"}.
// - POST .../data/...: the posted file (multipart file part, else the "content" field under "name") is
//   stored in the upload folder.
// Usage: StandInServer [port] [uploadFolder] (or STANDIN_SERVER_PORT / STANDIN_SERVER_DIR).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class StandInServer
{
    static void Main(string[] args)
    {
        string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("STANDIN_SERVER_PORT") ?? "8080";
        string dir = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("STANDIN_SERVER_DIR") ?? "uploads";
        Start(int.Parse(port), dir);
        Console.WriteLine("Stand-in server on http://127.0.0.1:" + port + "/ (login, upload to " + Path.GetFullPath(dir) + ")");
        Thread.Sleep(Timeout.Infinite);
    }

    // Starts serving in the background; Stop() or Close() the listener to end it.
    public static HttpListener Start(int port, string uploadFolder)
    {
        Directory.CreateDirectory(uploadFolder);
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { break; }
                try { Handle(ctx, uploadFolder); }
                catch (Exception e) { Console.Error.WriteLine(e); ctx.Response.StatusCode = 500; }
                finally { ctx.Response.Close(); }
            }
        });
        return listener;
    }

    static void Handle(HttpListenerContext ctx, string folder)
    {
        HttpListenerRequest req = ctx.Request;
        string path = req.Url.AbsolutePath.TrimEnd('/');
        string answer;
        if (path.EndsWith("/login"))
        {
            answer = Login(req.Headers["device"], req.Headers["scene"]);
        }
        else if (req.HttpMethod == "POST" && path.StartsWith("/data"))
        {
            answer = Upload(req, folder);
        }
        else
        {
            ctx.Response.StatusCode = 404;
            answer = "{\"status\":\"not found\"}";
        }
        Console.WriteLine(req.HttpMethod + " " + req.Url.AbsolutePath + " -> " + ctx.Response.StatusCode);
        byte[] body = Encoding.UTF8.GetBytes(answer);
        ctx.Response.ContentType = "application/json";
        ctx.Response.OutputStream.Write(body, 0, body.Length);
    }

    static string Login(string device, string scene)
    {
        if (string.IsNullOrEmpty(device)) return "{\"status\":\"fail\"}";
        byte[] idHash = SHA256.HashData(Encoding.UTF8.GetBytes("id/" + device));
        long id = 100000 + (long)(BitConverter.ToUInt64(idHash, 0) % 900000000UL);
        string token = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(device + "/" + scene))).ToLowerInvariant();
        return "{\"status\":\"ok\",\"id\":" + id + ",\"token\":\"" + token + "\"}";
    }

    static string Upload(HttpListenerRequest req, string folder)
    {
        var mem = new MemoryStream();
        req.InputStream.CopyTo(mem);
        byte[] data = mem.ToArray();
        var fields = new Dictionary<string, string>();
        string fileName = null;
        byte[] file = null;
        string type = req.ContentType ?? "";
        int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
        if (b >= 0)
        {
            byte[] boundary = Encoding.ASCII.GetBytes("--" + type.Substring(b + 9).Trim('"'));
            int pos = IndexOf(data, boundary, 0);
            while (pos >= 0)
            {
                int start = pos + boundary.Length + 2;
                int next = IndexOf(data, boundary, start);
                if (next < 0) break;
                int headEnd = IndexOf(data, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headEnd < 0 || headEnd > next) break;
                string head = Encoding.UTF8.GetString(data, start, headEnd - start);
                byte[] body = data.AsSpan(headEnd + 4, Math.Max(0, next - 2 - headEnd - 4)).ToArray();
                string name = HeadValue(head, "name"), fn = HeadValue(head, "filename");
                if (fn != null) { fileName = fn; file = body; }
                else if (name != null) fields[name] = Encoding.UTF8.GetString(body);
                pos = next;
            }
        }
        else
        {
            foreach (string pair in Encoding.UTF8.GetString(data).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) fields[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
        }
        if (file == null && fields.TryGetValue("content", out string content))
        {
            fields.TryGetValue("name", out fileName);
            file = Encoding.UTF8.GetBytes(content);
        }
        if (file == null) return "{\"status\":\"fail\"}";
        fileName = Path.GetFileName(string.IsNullOrEmpty(fileName) ? "upload.json" : fileName);
        File.WriteAllBytes(Path.Combine(folder, fileName), file);
        return "{\"status\":\"ok\",\"file\":\"" + fileName + "\"}";
    }

    // a Content-Disposition parameter, quoted or not
    static string HeadValue(string head, string key)
    {
        int i = head.IndexOf(" " + key + "=", StringComparison.OrdinalIgnoreCase);
        if (i < 0) i = head.IndexOf(";" + key + "=", StringComparison.OrdinalIgnoreCase);
        if (i < 0) return null;
        i += key.Length + 2;
        if (i < head.Length && head[i] == '"')
        {
            int q = head.IndexOf('"', i + 1);
            return q < 0 ? null : head.Substring(i + 1, q - i - 1);
        }
        int end = head.IndexOfAny(new[] { ';', '\r', '\n' }, i);
        return (end < 0 ? head.Substring(i) : head.Substring(i, end - i)).Trim();
    }

    static int IndexOf(byte[] data, byte[] find, int from)
    {
        int i = data.AsSpan(Math.Min(from, data.Length)).IndexOf(find);
        return i < 0 ? -1 : i + from;
    }
}
