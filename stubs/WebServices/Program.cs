// Local stand-in for the S3 and elevation web services, for AGENGINE's tests and tries. AGENGINE's
// UploadS3 (registry setting S3_URL) and AE_READ_MAPS (setting ELEVATION_URL) point here instead of
// AWS and Google, which can't be reached from the test machines.
//
//   mono WebServices.exe <port, or 0 for a free one> <storage folder> <DEM GeoTIFF path, EPSG 4326>
//
// It listens on 127.0.0.1 only, prints "listening http://127.0.0.1:<port>/" when ready, and runs until
// killed, or until its standard input closes when that is a pipe (start it with RedirectStandardInput
// and it also ends with its parent); a standard input of /dev/null or a file is not watched.
//
// S3, path style: PUT /bucket/key stores the body, decoded when the SDK sends it aws-chunked, as
// <storage>/bucket/key and answers an ETag (MD5 hex); GET and HEAD give it back (404 NoSuchKey when
// absent); DELETE removes it; PUT /bucket makes the bucket folder; HEAD /bucket tells whether it exists.
// PUT with ?acl or ?tagging is accepted and ignored. Errors come as S3's XML <Error> documents.
// Elevation: GET <any path>/elevation/xml?locations=lat,lng|lat,lng|...&key=... answers Google's
// <ElevationResponse>, one <result> per location in order, each read from the DEM with
// GeoTiff.GetElevationAtLatLon (a point outside the DEM gets its no-data value, or 0).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security;
using System.Text;
using System.Threading;
using BitMiracle.LibTiff.Classic;
using GeoTiffElevationReader;

static class Program
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static string _root;
    static GeoTiff _dem;
    static readonly object _demLock = new object(); // GeoTiff reads its raster lazily, not thread-safe

    static int Main(string[] args)
    {
        if (args.Length != 3 || !int.TryParse(args[0], NumberStyles.None, Inv, out int port) || port > 65535)
        {
            Console.Error.WriteLine("usage: mono WebServices.exe <port> <storage folder> <DEM GeoTIFF path>");
            return 2;
        }
        try
        {
            _root = Path.GetFullPath(args[1]);
            Directory.CreateDirectory(_root);
            Tiff.SetErrorHandler(new QuietTiffWarnings()); // LibTiff.NET warns on stderr about every GeoTIFF tag
            _dem = new GeoTiff(args[2]);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("WebServices: " + e.Message);
            return 1;
        }
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        var listener = new HttpListener();
        // Both names, so a client saying Host: localhost is served too; both resolve to 127.0.0.1.
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Prefixes.Add($"http://localhost:{port}/");
        try { listener.Start(); }
        catch (Exception e)
        {
            Console.Error.WriteLine($"WebServices: cannot listen on 127.0.0.1:{port}: {e.Message}");
            return 1;
        }
        WatchStdin();
        Console.WriteLine($"listening http://127.0.0.1:{port}/");
        Console.Out.Flush();
        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
        }
    }

    static void Handle(HttpListenerContext ctx)
    {
        HttpListenerRequest req = ctx.Request;
        HttpListenerResponse res = ctx.Response;
        string path = "";
        try
        {
            string raw = req.RawUrl;
            if (!raw.StartsWith("/", StringComparison.Ordinal)) raw = new Uri(raw).PathAndQuery; // absolute form
            int q = raw.IndexOf('?');
            path = q < 0 ? raw : raw.Substring(0, q);
            string query = q < 0 ? "" : raw.Substring(q + 1);
            if ((req.HttpMethod == "GET" || req.HttpMethod == "HEAD") && path.EndsWith("/elevation/xml", StringComparison.OrdinalIgnoreCase))
                Elevation(query, req, res);
            else
                S3(req, res, path, query);
        }
        catch (Exception e)
        {
            try { Error(req, res, 500, "InternalError", e.GetType().Name + ": " + e.Message, path); }
            catch { try { res.Abort(); } catch { } }
        }
    }

    // ---------------------------------------------------------------- elevation

    static void Elevation(string query, HttpListenerRequest req, HttpListenerResponse res)
    {
        string locations = null;
        foreach (string part in query.Split('&'))
        {
            int eq = part.IndexOf('=');
            if ((eq < 0 ? part : part.Substring(0, eq)) == "locations") locations = Uri.UnescapeDataString(part.Substring(eq + 1));
        }
        var points = new List<(double lat, double lng)>();
        string problem = string.IsNullOrEmpty(locations) ? "Missing the 'locations' parameter." : null;
        if (problem == null)
            foreach (string loc in locations.Split('|'))
            {
                string[] ll = loc.Split(',');
                if (ll.Length != 2 || !double.TryParse(ll[0].Trim(), NumberStyles.Float, Inv, out double lat)
                    || !double.TryParse(ll[1].Trim(), NumberStyles.Float, Inv, out double lng))
                {
                    problem = "Invalid location '" + loc + "': expected lat,lng.";
                    break;
                }
                points.Add((lat, lng));
            }

        var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<ElevationResponse>\n");
        if (problem != null)
            sb.Append(" <status>INVALID_REQUEST</status>\n <error_message>").Append(Esc(problem)).Append("</error_message>\n");
        else
        {
            sb.Append(" <status>OK</status>\n");
            foreach (var (lat, lng) in points)
            {
                float z;
                lock (_demLock) z = _dem.GetElevationAtLatLon(lat, lng);
                // "R" on the double keeps the float exactly, whether the reader parses it as float or double.
                sb.Append(" <result>\n  <location>\n   <lat>").Append(lat.ToString("R", Inv)).Append("</lat>\n   <lng>")
                  .Append(lng.ToString("R", Inv)).Append("</lng>\n  </location>\n  <elevation>")
                  .Append(((double)z).ToString("R", Inv)).Append("</elevation>\n </result>\n");
            }
        }
        sb.Append("</ElevationResponse>\n");
        Send(req, res, problem == null ? 200 : 400, "application/xml; charset=UTF-8", Encoding.UTF8.GetBytes(sb.ToString()));
    }

    // ---------------------------------------------------------------- S3

    static void S3(HttpListenerRequest req, HttpListenerResponse res, string path, string query)
    {
        res.AddHeader("x-amz-request-id", Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant());
        string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
        string bucket = Uri.UnescapeDataString(parts[0]);
        string key = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
        var queryNames = new HashSet<string>();
        foreach (string p in query.Split('&')) queryNames.Add(p.Split('=')[0]);

        if (bucket == "")
        {
            Error(req, res, 501, "NotImplemented", "Listing buckets is not implemented by this stand-in.", path);
            return;
        }
        if (!ValidName(bucket) || (key != "" && !Array.TrueForAll(key.Split('/'), ValidName)))
        {
            Error(req, res, 400, "InvalidArgument", "Bucket or key not storable here (empty, '.' or '..' segment).", path);
            return;
        }
        string bucketDir = Path.Combine(_root, bucket);
        string file = key == "" ? null : Path.Combine(bucketDir, key.Replace('/', Path.DirectorySeparatorChar));
        string method = req.HttpMethod;

        if (file == null)
        {
            if (method == "PUT") { Directory.CreateDirectory(bucketDir); Send(req, res, 200, null, null); }
            else if (method == "HEAD" && Directory.Exists(bucketDir)) Send(req, res, 200, null, null);
            else if (!Directory.Exists(bucketDir)) Error(req, res, 404, "NoSuchBucket", "The specified bucket does not exist.", path);
            else Error(req, res, 501, "NotImplemented", method + " on a bucket is not implemented by this stand-in.", path);
            return;
        }

        if (method == "PUT")
        {
            if (queryNames.Contains("acl") || queryNames.Contains("tagging"))
            {
                if (File.Exists(file)) Send(req, res, 200, null, null);
                else Error(req, res, 404, "NoSuchKey", "The specified key does not exist.", path);
            }
            else if (queryNames.Contains("uploadId") || queryNames.Contains("partNumber") || req.Headers["x-amz-copy-source"] != null)
                Error(req, res, 501, "NotImplemented", "Multipart uploads and copies are not implemented by this stand-in.", path);
            else
                PutObject(req, res, file, path);
        }
        else if (method == "GET" || method == "HEAD")
        {
            if (!File.Exists(file)) { Error(req, res, 404, "NoSuchKey", "The specified key does not exist.", path); return; }
            byte[] data = File.ReadAllBytes(file);
            res.AddHeader("ETag", ETag(data));
            res.AddHeader("Last-Modified", File.GetLastWriteTimeUtc(file).ToString("r", Inv));
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Send(req, res, 200, ext == ".htm" || ext == ".html" ? "text/html" : "application/octet-stream", data);
        }
        else if (method == "DELETE")
        {
            if (File.Exists(file)) File.Delete(file);
            Send(req, res, 204, null, null);
        }
        else
            Error(req, res, 405, "MethodNotAllowed", "The specified method is not allowed against this resource.", path);
    }

    static void PutObject(HttpListenerRequest req, HttpListenerResponse res, string file, string path)
    {
        // The AWS SDK signs the body as aws-chunked ("hexsize;chunk-signature=...\r\n<data>\r\n" ... "0;...\r\n",
        // then trailer lines such as "x-amz-checksum-crc32:...", then "\r\n"); anything else is stored as is.
        bool chunked = (req.Headers["Content-Encoding"] ?? "").IndexOf("aws-chunked", StringComparison.OrdinalIgnoreCase) >= 0
            || (req.Headers["x-amz-content-sha256"] ?? "").StartsWith("STREAMING-", StringComparison.Ordinal);
        string dir = Path.GetDirectoryName(file);
        Directory.CreateDirectory(dir);
        string temp = Path.Combine(dir, "." + Path.GetFileName(file) + "." + Guid.NewGuid().ToString("N") + ".part");
        try
        {
            long size;
            var trailers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (var input = new BufferedStream(req.InputStream, 65536))
            using (var output = File.Create(temp))
            {
                if (chunked) size = CopyAwsChunked(input, output, trailers);
                else { input.CopyTo(output); size = output.Length; }
            }
            string decoded = req.Headers["x-amz-decoded-content-length"];
            if (decoded != null && decoded.Trim() != size.ToString(Inv))
            {
                Error(req, res, 400, "IncompleteBody", $"Got {size} bytes, X-Amz-Decoded-Content-Length says {decoded}.", path);
                return;
            }
            // The SDK sends a CRC32 of the body by default, as a trailer or a header; S3 checks it and so does this.
            string crc = trailers.TryGetValue("x-amz-checksum-crc32", out string t) ? t : req.Headers["x-amz-checksum-crc32"];
            if (crc != null)
            {
                string actual = Crc32Base64(File.ReadAllBytes(temp));
                if (crc.Trim() != actual)
                {
                    Error(req, res, 400, "BadDigest", $"The CRC32 you specified ({crc}) did not match the body's ({actual}).", path);
                    return;
                }
                res.AddHeader("x-amz-checksum-crc32", actual);
            }
            if (File.Exists(file)) File.Delete(file);
            File.Move(temp, file);
        }
        catch (InvalidDataException e)
        {
            Error(req, res, 400, "IncompleteBody", e.Message, path);
            return;
        }
        finally
        {
            if (File.Exists(temp)) File.Delete(temp);
        }
        res.AddHeader("ETag", ETag(File.ReadAllBytes(file)));
        Send(req, res, 200, null, null);
    }

    static long CopyAwsChunked(Stream input, Stream output, Dictionary<string, string> trailers)
    {
        long total = 0;
        byte[] buf = new byte[65536];
        while (true)
        {
            string header = ReadLine(input) ?? throw new InvalidDataException("aws-chunked body ends before its last chunk.");
            int semi = header.IndexOf(';');
            if (!long.TryParse((semi < 0 ? header : header.Substring(0, semi)).Trim(), NumberStyles.AllowHexSpecifier, Inv, out long size) || size < 0)
                throw new InvalidDataException("Bad aws-chunked chunk header: " + header);
            if (size == 0) break;
            for (long left = size; left > 0;)
            {
                int n = input.Read(buf, 0, (int)Math.Min(buf.Length, left));
                if (n <= 0) throw new InvalidDataException("aws-chunked chunk cut short.");
                output.Write(buf, 0, n);
                left -= n;
            }
            total += size;
            if (ReadLine(input) != "") throw new InvalidDataException("aws-chunked chunk not followed by CRLF.");
        }
        for (string line; !string.IsNullOrEmpty(line = ReadLine(input));) // trailers, up to the empty line or the end
        {
            int colon = line.IndexOf(':');
            if (colon > 0) trailers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
        }
        return total;
    }

    static string ReadLine(Stream s)
    {
        var sb = new StringBuilder();
        int b;
        while ((b = s.ReadByte()) >= 0)
        {
            if (b == '\n') return sb.ToString().TrimEnd('\r');
            sb.Append((char)b);
        }
        return sb.Length > 0 ? sb.ToString() : null;
    }

    static string Crc32Base64(byte[] data)
    {
        uint crc = 0xFFFFFFFF;
        foreach (byte b in data)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
        }
        crc = ~crc;
        return Convert.ToBase64String(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
    }

    static bool ValidName(string segment) => segment != "" && segment != "." && segment != ".." && segment.IndexOf('\0') < 0;

    static string ETag(byte[] data)
    {
        using (var md5 = MD5.Create())
            return "\"" + BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant() + "\"";
    }

    // ---------------------------------------------------------------- HTTP helpers

    static void Error(HttpListenerRequest req, HttpListenerResponse res, int status, string code, string message, string resource)
    {
        string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<Error><Code>" + code + "</Code><Message>" + Esc(message)
            + "</Message><Resource>" + Esc(resource) + "</Resource><RequestId>local</RequestId></Error>\n";
        Send(req, res, status, "application/xml", Encoding.UTF8.GetBytes(xml));
    }

    static void Send(HttpListenerRequest req, HttpListenerResponse res, int status, string contentType, byte[] body)
    {
        res.StatusCode = status;
        if (contentType != null) res.ContentType = contentType;
        res.ContentLength64 = body?.Length ?? 0;
        if (body != null && body.Length > 0 && req.HttpMethod != "HEAD") res.OutputStream.Write(body, 0, body.Length);
        res.Close();
    }

    static string Esc(string s) => SecurityElement.Escape(s ?? "");

    sealed class QuietTiffWarnings : TiffErrorHandler
    {
        public override void WarningHandler(Tiff tif, string method, string format, params object[] args) { }
        public override void WarningHandlerExt(Tiff tif, object clientData, string method, string format, params object[] args) { }
    }

    // ---------------------------------------------------------------- standard input

    [DllImport("libc", SetLastError = true)]
    static extern int readlink(string path, byte[] buf, int size);

    /// <summary>Ends the program when standard input, a pipe, socket or terminal, reaches its end.</summary>
    static void WatchStdin()
    {
        string target;
        try
        {
            byte[] buf = new byte[256];
            int n = readlink("/proc/self/fd/0", buf, buf.Length);
            target = n > 0 ? Encoding.UTF8.GetString(buf, 0, n) : "";
        }
        catch { target = ""; }
        if (!(target.StartsWith("pipe:") || target.StartsWith("socket:") || target.StartsWith("/dev/pts/") || target.StartsWith("/dev/tty")))
            return;
        new Thread(() =>
        {
            try { while (Console.In.ReadLine() != null) { } } catch { }
            Environment.Exit(0);
        }) { IsBackground = true }.Start();
    }
}
