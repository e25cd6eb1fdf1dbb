// Local stand-in for the S3 and elevation web services, for AGENGINE's tests and tries: UploadS3
// (registry setting S3_URL) and AE_READ_MAPS (setting ELEVATION_URL) point here instead of AWS and Google.
//   mono WebServices.exe <port> <storage folder> <DEM GeoTIFF in EPSG 4326>
// It listens on 127.0.0.1, prints "listening" when ready and runs until killed.
// S3, path style: PUT /bucket/key stores the body (decoded when the SDK sends it aws-chunked) as
// <storage>/bucket/key and answers an ETag; GET gives it back, 404 when absent.
// Elevation: GET <path>/elevation/xml?locations=lat,lng|... answers one <result> per location, in
// order, its elevation read from the DEM.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using GeoTiffElevationReader;

static class Program
{
    static readonly CultureInfo INV = CultureInfo.InvariantCulture;

    static void Main(string[] args)
    {
        string root = args[1];
        var dem = new GeoTiff(args[2]);
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        listener.Start();
        Console.WriteLine("listening");
        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            HttpListenerResponse res = ctx.Response;
            string path = ctx.Request.Url.AbsolutePath;
            string file = Path.Combine(root, Uri.UnescapeDataString(path.TrimStart('/')));
            byte[] body = new byte[0];
            if (path.EndsWith("/elevation/xml"))
                body = Encoding.UTF8.GetBytes(Elevation(ctx.Request.QueryString["locations"], dem));
            else if (ctx.Request.HttpMethod == "PUT")
            {
                byte[] data = ReadAll(ctx.Request.InputStream);
                if ((ctx.Request.Headers["Content-Encoding"] ?? "").Contains("aws-chunked"))
                    data = DecodeAwsChunked(data);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, data);
                using (var md5 = MD5.Create())
                    res.AddHeader("ETag", "\"" + BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant() + "\"");
            }
            else if (File.Exists(file))
                body = File.ReadAllBytes(file);
            else
                res.StatusCode = 404;
            res.ContentLength64 = body.Length;
            res.OutputStream.Write(body, 0, body.Length);
            res.Close();
        }
    }

    static string Elevation(string locations, GeoTiff dem)
    {
        var xml = new StringBuilder("<ElevationResponse><status>OK</status>");
        foreach (string[] ll in locations.Split('|').Select(l => l.Split(',')))
        {
            double lat = double.Parse(ll[0], INV), lng = double.Parse(ll[1], INV);
            xml.Append("<result><location><lat>" + ll[0] + "</lat><lng>" + ll[1] + "</lng></location><elevation>"
                + dem.GetElevationAtLatLon(lat, lng).ToString("R", INV) + "</elevation></result>");
        }
        return xml.Append("</ElevationResponse>").ToString();
    }

    static byte[] ReadAll(Stream s)
    {
        using (var m = new MemoryStream()) { s.CopyTo(m); return m.ToArray(); }
    }

    /// <summary>aws-chunked: "hexsize;chunk-signature=...\r\n" data "\r\n" ..., a 0-size chunk, then trailer lines.</summary>
    static byte[] DecodeAwsChunked(byte[] data)
    {
        var output = new MemoryStream();
        int pos = 0;
        while (true)
        {
            int eol = Array.IndexOf(data, (byte)'\n', pos);
            string header = Encoding.ASCII.GetString(data, pos, eol - pos).Split(';')[0].Trim();
            int size = int.Parse(header, NumberStyles.HexNumber, INV);
            if (size == 0)
                return output.ToArray();
            output.Write(data, eol + 1, size);
            pos = eol + 1 + size + 2;
        }
    }
}
