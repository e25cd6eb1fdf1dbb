/*
 * Tests AGENGINE's options file, colour parsing and registry settings, all through static members:
 * the fixed DEFAULT.CFG path, the RGB_ colour fields and a value under the current user's AgEngine
 * key. The round-trip test saves nine colour strings and reads them back. The missing-file test
 * deletes that same file, and the registry test clears its value before using it, so neither
 * depends on earlier runs.
 */
using System;
using System.Drawing;
using System.IO;
using AGE;
using Microsoft.Win32;
using Xunit;

public class J01_OptionsTests
{
    /// <summary>
    /// The tests assume AGE_SAVE_OPTIONS writes this path and AGE_READ_OPTIONS reads it; both the
    /// round-trip and the missing-file test use this one file.
    /// </summary>
    const string Cfg = "c:\\tecgraf\\agengine\\config\\CFG\\DEFAULT.CFG";

    // On Windows the CFG folder must exist; under Mono the whole path is one file name here.
    static void MakeFolder(string path)
    {
        string dir = Path.GetDirectoryName(path);
        // GetDirectoryName gives an empty string when the path has no separator the platform
        // knows, and CreateDirectory rejects an empty path, so that case is skipped.
        if (dir != "") Directory.CreateDirectory(dir);
    }

    [Fact]
    public void SavedOptionsAreReadBackIntoTheTenColours()
    {
        MakeFolder(Cfg);
        AGENGINE.AGE_SAVE_OPTIONS(new AGENGINE.AGE_OPTIONSCFG
        {
            COLOR_FIELDS = "1,2,3", COLOR_GUIDELINES = "4,5,6", COLOR_CROPLINES = "7,8,9",
            COLOR_OPTIMIZED_GUIDELINES = "10,11,12", COLOR_TERRACES = "13,14,15", COLOR_COVERED = "16,17,18",
            COLOR_CONTOURS = "19,20,21", COLOR_FIELD_POINTS = "22,23,24", COLOR_FIELD_LINES = "25,26,27",
        });
        // Set to white first, so the black read afterwards shows that AGE_READ_OPTIONS overwrote
        // the field rather than leaving it as it was.
        AGENGINE.RGB_FIELD_POLYGONS = Color.White;
        AGENGINE.AGE_READ_OPTIONS();
        Color[] read = { AGENGINE.RGB_FIELDS, AGENGINE.RGB_GUIDELINES, AGENGINE.RGB_CROPLINES, AGENGINE.RGB_OPTIMIZED_GUIDELINES,
            AGENGINE.RGB_TERRACES, AGENGINE.RGB_COVERED, AGENGINE.RGB_CONTOURS, AGENGINE.RGB_FIELD_POINTS, AGENGINE.RGB_FIELD_LINES };
        // Entry i was saved as the triple 3i+1, 3i+2, 3i+3; for example i = 2 (COLOR_CROPLINES)
        // holds 7,8,9. ToArgb is compared because Color equality also compares the colour's name.
        for (int i = 0; i < read.Length; i++)
            Assert.Equal(Color.FromArgb(3 * i + 1, 3 * i + 2, 3 * i + 3).ToArgb(), read[i].ToArgb());
        // A colour left out of the file reads as black.
        Assert.Equal(Color.Black.ToArgb(), AGENGINE.RGB_FIELD_POLYGONS.ToArgb());
    }

    [Fact]
    public void MissingOptionsFileThrows()
    {
        // File.Delete does nothing when the file is absent, so this works whether or not the save
        // test ran first.
        File.Delete(Cfg);
        Assert.ThrowsAny<Exception>(() => AGENGINE.AGE_READ_OPTIONS());
    }

    [Fact]
    public void Str2ColorReadsRgbAndRejectsBadText()
    {
        Assert.Equal(Color.ForestGreen.ToArgb(), AGENGINE.AGE_STR2COLOR("34,139,34").ToArgb());
        // Two parts give IndexOutOfRangeException and 256 gives OverflowException, which pins the
        // exception types callers get for bad text.
        Assert.Throws<IndexOutOfRangeException>(() => AGENGINE.AGE_STR2COLOR("1,2"));
        Assert.Throws<OverflowException>(() => AGENGINE.AGE_STR2COLOR("256,0,0"));
    }

    [Fact]
    public void SetKeyIsReadByGetKeyAndAbsentValueGivesTheDefault()
    {
        const string name = "J01_TEST";
        // The value is cleared first, and DeleteValue with false does not throw when it is absent.
        // This way the default is seen even if an earlier run left 42 behind.
        Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Teltano\AgEngine").DeleteValue(name, false);
        Assert.Equal("none", AGENGINE.AGE_GETKEY(name, "none"));
        AGENGINE.AGE_SETKEY(name, "42");
        Assert.Equal("42", AGENGINE.AGE_GETKEY(name, "none"));
    }
}
