/*
 * Saves project records with AGE_WRITE_PROJECT, which packs the .agd into an .AGX archive.
 * AE_EXTRACT_AGX reads them back, leaving the unpacked text at a fixed temp path.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using AGE;
using Xunit;

public class J29_ProjectFileTests
{
    /// <summary>
    /// The fixed path where extraction leaves the unpacked project text.
    /// </summary>
    const string Temp = "c:\\teltano\\agengine\\data\\temp.agd";

    static List<AGENGINE.DAP_INFO> Records(int n)
    {
        var l = new List<AGENGINE.DAP_INFO>();
        for (int i = 0; i < n; i++) l.Add(new AGENGINE.DAP_INFO());
        return l;
    }

    public J29_ProjectFileTests()
    {
        // Each test starts with no project, no archive and no temp file.
        foreach (var f in new[] { "j29.agd", "j29.AGX", Temp }) File.Delete(f);
    }

    [Fact]
    public void WrittenRecordsReadBackFromTheAgx()
    {
        AGENGINE.AGE_WRITE_PROJECT("j29.agd", Records(2));
        // After packing, only the archive remains.
        Assert.False(File.Exists("j29.agd"));
        using (var zip = ZipFile.OpenRead("j29.AGX"))
            Assert.Equal("j29.agd", Assert.Single(zip.Entries).Name);

        Assert.Equal(2, AGENGINE.AE_EXTRACT_AGX("j29.AGX").Count);
        // Two default records are written as two empty objects.
        Assert.Equal("[{},{}]", File.ReadAllText(Temp));
    }

    [Fact]
    public void SavingAgainReplacesTheArchiveAndMissingArchiveThrows()
    {
        AGENGINE.AGE_WRITE_PROJECT("j29.agd", Records(1));
        // The second save replaces the archive, so three records come back, not four.
        AGENGINE.AGE_WRITE_PROJECT("j29.agd", Records(3));
        Assert.False(File.Exists("j29.agd"));
        Assert.Equal(3, AGENGINE.AE_EXTRACT_AGX("j29.AGX").Count);
        // A missing archive throws some kind of IOException.
        Assert.ThrowsAny<IOException>(() => AGENGINE.AE_EXTRACT_AGX("none29.AGX"));
    }
}
