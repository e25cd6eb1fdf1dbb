// Stand-in for the GeoTiffElevationReader library for AGENGINE, reading through LibTiff.NET
// (BitMiracle.LibTiff.NET). It offers only what AGENGINE calls: the GeoTiff class, its metadata
// and GetElevationAtLatLon. Stripped, single-band (or first band of a contiguous image) rasters of
// 8/16/32-bit integers or 32/64-bit floats; tiled images are read for their metadata only.
using System;
using System.Globalization;
using BitMiracle.LibTiff.Classic;

namespace GeoTiffElevationReader
{
    /// <summary>GeoTIFF ModelTypeGeoKey (1024).</summary>
    public enum GeoTiffModelType { Unknown = 0, Projected = 1, Geographic = 2, Geocentric = 3, UserDefined = 32767 }

    /// <summary>ProjLinearUnitsGeoKey (3076) as its EPSG unit code; other codes print as the number.</summary>
    public enum GeoTiffLinearUnit { Unknown = 0, Meter = 9001, Foot = 9002, USSurveyFoot = 9003, UserDefined = 32767 }

    /// <summary>TIFF SampleFormat tag (339) values.</summary>
    public enum GeoTiffSampleFormat { Unknown = 0, UnsignedInteger = 1, SignedInteger = 2, IEEEFloatingPoint = 3, Undefined = 4 }

    /// <summary>Values read from the GeoKeyDirectory and GeoAsciiParams tags.</summary>
    public class GeoTiffProperties
    {
        /// <summary>EPSG code: ProjectedCSTypeGeoKey (3072), else GeographicTypeGeoKey (2048), else 0.</summary>
        public int CoordinateSystemId { get; internal set; }
        public string GeotiffAsciiParams { get; internal set; } = "";
        public GeoTiffLinearUnit LinearUnit { get; internal set; }
        public GeoTiffModelType ModelType { get; internal set; }
    }

    public class GeoTiffMetadata
    {
        public GeoTiffProperties Properties { get; } = new GeoTiffProperties();
        public GeoTiffSampleFormat SampleFormat { get; internal set; }
        public int BitsPerSample { get; internal set; }
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        /// <summary>Model units per column (ModelPixelScale X).</summary>
        public double pixelSizeX { get; internal set; }
        /// <summary>Model units per row, negative for a north-up image (minus ModelPixelScale Y).</summary>
        public double pixelSizeY { get; internal set; }
        /// <summary>Model X and Y of the top-left corner of the first pixel (from the tie point).</summary>
        public double OriginX { get; internal set; }
        public double OriginY { get; internal set; }
        public string Filename { get; internal set; }
        /// <summary>GDAL_NODATA (42113) as a float, or NaN when the file has none.</summary>
        public float NoDataValueFloat { get; internal set; } = float.NaN;
    }

    public class GeoTiff : IDisposable
    {
        public GeoTiffMetadata metadata { get; } = new GeoTiffMetadata();

        private float[] _raster; // read on first lookup, row by row
        private bool _disposed;

        /// <summary>Reads the metadata and closes the file again, so an undisposed instance holds no handle.</summary>
        public GeoTiff(string path)
        {
            metadata.Filename = path ?? throw new ArgumentNullException(nameof(path));
            using (Tiff tif = Open(path))
            {
                GeoTiffMetadata m = metadata;
                m.Width = tif.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
                m.Height = tif.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
                m.BitsPerSample = tif.GetFieldDefaulted(TiffTag.BITSPERSAMPLE)[0].ToInt();
                m.SampleFormat = (GeoTiffSampleFormat)tif.GetFieldDefaulted(TiffTag.SAMPLEFORMAT)[0].ToInt();

                double[] scale = Doubles(tif, TiffTag.GEOTIFF_MODELPIXELSCALETAG);
                if (scale != null && scale.Length >= 2) { m.pixelSizeX = scale[0]; m.pixelSizeY = -scale[1]; }

                // Tie point: raster I, J, K then model X, Y, Z. Moved to the corner of pixel (0, 0).
                double[] tie = Doubles(tif, TiffTag.GEOTIFF_MODELTIEPOINTTAG);
                if (tie != null && tie.Length >= 6)
                {
                    m.OriginX = tie[3] - tie[0] * m.pixelSizeX;
                    m.OriginY = tie[4] - tie[1] * m.pixelSizeY;
                }

                FieldValue[] keys = tif.GetField(TiffTag.GEOTIFF_GEOKEYDIRECTORYTAG);
                if (keys != null) ReadGeoKeys(keys[keys.Length - 1].ToUShortArray());

                string ascii = Ascii(tif, TiffTag.GEOTIFF_GEOASCIIPARAMSTAG);
                if (ascii != null) m.Properties.GeotiffAsciiParams = ascii;

                string nodata = Ascii(tif, TiffTag.GDAL_NODATA);
                if (!string.IsNullOrWhiteSpace(nodata))
                {
                    nodata = nodata.Trim();
                    if (nodata.Equals("nan", StringComparison.OrdinalIgnoreCase)) m.NoDataValueFloat = float.NaN;
                    else if (double.TryParse(nodata, NumberStyles.Float, CultureInfo.InvariantCulture, out double nd))
                        m.NoDataValueFloat = (float)nd;
                }
            }
        }

        /// <summary>
        /// Value of the pixel holding the model point (x, y); note the order: Y (northing or latitude)
        /// first, X (easting or longitude) second. A point outside the image gives the no-data value,
        /// or 0 when the file has none.
        /// </summary>
        public float GetElevationAtLatLon(double lat, double lon)
        {
            if (_disposed) throw new ObjectDisposedException(nameof(GeoTiff));
            GeoTiffMetadata m = metadata;
            float outside = float.IsNaN(m.NoDataValueFloat) ? 0f : m.NoDataValueFloat;
            if (m.pixelSizeX == 0 || m.pixelSizeY == 0) return outside;

            double col = Math.Floor((lon - m.OriginX) / m.pixelSizeX);
            double row = Math.Floor((lat - m.OriginY) / m.pixelSizeY);
            if (double.IsNaN(col) || double.IsNaN(row) || col < 0 || row < 0 || col >= m.Width || row >= m.Height)
                return outside;

            if (_raster == null) _raster = ReadRaster();
            return _raster[(long)row * m.Width + (long)col];
        }

        public void Dispose()
        {
            _raster = null;
            _disposed = true;
        }

        private static Tiff Open(string path)
        {
            Tiff tif = Tiff.Open(path, "r");
            if (tif == null) throw new System.IO.IOException("Cannot open TIFF file: " + path);
            return tif;
        }

        private void ReadGeoKeys(ushort[] k)
        {
            // Header: version, revision, minor revision, key count; then per key: id, location, count, value.
            // Only keys stored inline (location 0) are needed here.
            if (k == null || k.Length < 4) return;
            int projected = 0, geographic = 0;
            for (int i = 0; i < k[3] && 4 + i * 4 + 3 < k.Length; i++)
            {
                int id = k[4 + i * 4], location = k[5 + i * 4], value = k[7 + i * 4];
                if (location != 0) continue;
                switch (id)
                {
                    case 1024: metadata.Properties.ModelType = (GeoTiffModelType)value; break;
                    case 2048: geographic = value; break;
                    case 3072: projected = value; break;
                    case 3076: metadata.Properties.LinearUnit = (GeoTiffLinearUnit)value; break;
                }
            }
            metadata.Properties.CoordinateSystemId = projected != 0 ? projected : geographic;
        }

        private float[] ReadRaster()
        {
            GeoTiffMetadata m = metadata;
            using (Tiff tif = Open(m.Filename))
            {
                if (tif.IsTiled())
                    throw new NotSupportedException("Tiled GeoTIFF images are not supported: " + m.Filename);
                int spp = tif.GetFieldDefaulted(TiffTag.SAMPLESPERPIXEL)[0].ToInt();
                int planar = tif.GetFieldDefaulted(TiffTag.PLANARCONFIG)[0].ToInt();
                int step = planar == (int)PlanarConfig.CONTIG ? spp : 1; // first band only
                int bytes = m.BitsPerSample / 8;
                GeoTiffSampleFormat f = m.SampleFormat;
                if (!((f == GeoTiffSampleFormat.UnsignedInteger || f == GeoTiffSampleFormat.SignedInteger) && (bytes == 1 || bytes == 2 || bytes == 4))
                    && !(f == GeoTiffSampleFormat.IEEEFloatingPoint && (bytes == 4 || bytes == 8)))
                    throw new NotSupportedException($"Unsupported samples: {f}, {m.BitsPerSample} bits ({m.Filename})");

                float[] data = new float[(long)m.Width * m.Height];
                byte[] line = new byte[tif.ScanlineSize()];
                for (int row = 0; row < m.Height; row++)
                {
                    if (!tif.ReadScanline(line, row))
                        throw new System.IO.IOException($"Cannot read row {row} of {m.Filename}");
                    long o = (long)row * m.Width;
                    for (int col = 0; col < m.Width; col++)
                    {
                        int p = col * step * bytes;
                        float v;
                        switch (bytes)
                        {
                            case 1: v = f == GeoTiffSampleFormat.SignedInteger ? (sbyte)line[p] : line[p]; break;
                            case 2: v = f == GeoTiffSampleFormat.SignedInteger ? BitConverter.ToInt16(line, p) : BitConverter.ToUInt16(line, p); break;
                            case 4:
                                v = f == GeoTiffSampleFormat.IEEEFloatingPoint ? BitConverter.ToSingle(line, p)
                                  : f == GeoTiffSampleFormat.SignedInteger ? BitConverter.ToInt32(line, p) : (float)BitConverter.ToUInt32(line, p);
                                break;
                            default: v = (float)BitConverter.ToDouble(line, p); break;
                        }
                        data[o + col] = v;
                    }
                }
                return data;
            }
        }

        private static double[] Doubles(Tiff tif, TiffTag tag)
        {
            FieldValue[] v = tif.GetField(tag);
            return v == null ? null : v[v.Length - 1].ToDoubleArray();
        }

        private static string Ascii(Tiff tif, TiffTag tag)
        {
            FieldValue[] v = tif.GetField(tag);
            if (v == null) return null;
            object o = v[v.Length - 1].Value;
            string s = o is byte[] b ? System.Text.Encoding.ASCII.GetString(b) : Convert.ToString(o, CultureInfo.InvariantCulture);
            return s?.TrimEnd('\0');
        }
    }
}
