/*
 * Tests how AGE_CSYS_AUTO chooses a UTM zone against a starting zone of 32723, plus lon/lat
 * conversion and degree-minute-second text. The constructor runs before each test, so each one
 * starts from zone 23S with the coordinate systems file shipped. Dialog answers are set through
 * Support before the call that raises them. As the asserts show, the tuple's second value is 1
 * when the zone matches or a change is accepted, 0 when declined or the file is missing, and -1 on
 * cancel.
 */
using System.IO;
using AGE;
using NetTopologySuite.Geometries;
using Xunit;

public class J02_CoordinateSystemTests
{
    public J02_CoordinateSystemTests()
    {
        Support.ShipCoordinateSystems();
        COORDINATES.AE_EPSG_CODE = "32723";
        COORDINATES.AE_EPSG_DESCRIPTION = "WGS 84 / UTM zone 23S";
    }

    [Fact]
    public void MatchingZoneNeedsNoQuestion()
    {
        // Longitude -45 gives floor((-45+180)/6)+1 = 23, south, matching 32723. No question is
        // asked and CSSYS_UPDATE stays false.
        Assert.Equal((true, 1), AGENGINE.AGE_CSYS_AUTO(-20, -45));
        Assert.False(AGENGINE.CSSYS_UPDATE);
    }

    [Fact]
    public void AcceptedChangeSetsTheZoneAndStoresIt()
    {
        Support.Press("Yes");
        // Longitude -39 gives floor(141/6)+1 = 24, so zone 24S (EPSG 32724) is offered and
        // accepted.
        Assert.Equal((true, 1), AGENGINE.AGE_CSYS_AUTO(-20, -39));
        Assert.Equal("32724", COORDINATES.AE_EPSG_CODE);
        Assert.Equal("WGS 84 / UTM zone 24S", COORDINATES.AE_EPSG_DESCRIPTION);
        Assert.True(AGENGINE.CSSYS_UPDATE);
        Assert.Equal("32724", AGENGINE.AGE_GETKEY("COO_01", ""));
    }

    [Fact]
    public void DeclinedOrCancelledChangeKeepsTheZone()
    {
        Support.Press("No");
        Assert.Equal((true, 0), AGENGINE.AGE_CSYS_AUTO(-20, -39));
        // Cancel is followed by a warning with OK.
        bool cancelled = false;
        // The lambda clicks Cancel on the first form and returns false for it. Every later form is
        // answered with OK and the result of that click is returned.
        Support.Answer(f => cancelled ? Support.Click(f, "OK") : (cancelled = Support.Click(f, "Cancel")) && false);
        Assert.Equal((false, -1), AGENGINE.AGE_CSYS_AUTO(-20, -39));
        Assert.Equal("32723", COORDINATES.AE_EPSG_CODE);
        Assert.False(AGENGINE.CSSYS_UPDATE);
    }

    [Fact]
    public void MissingFileWarnsAndKeepsTheZone()
    {
        File.Delete("c:\\tecgraf\\agengine\\config\\coordinate_systems.txt");
        Support.Press("OK");
        // The pair (false, 0) with the code unchanged sets a missing file apart from a declined
        // change, which gives (true, 0).
        Assert.Equal((false, 0), AGENGINE.AGE_CSYS_AUTO(-20, -39));
        Assert.Equal("32723", COORDINATES.AE_EPSG_CODE);
    }

    [Fact]
    public void GetLLGivesLongitudeAndLatitude()
    {
        // Easting 500000 is zone 23's central meridian, -45, and northing 10000000 is a southern
        // zone's false northing, so the point lies on the equator.
        Coordinate ll = AGENGINE.AGE_GET_LL(Support.Pts(500000, 10000000), 32723)[0];
        Assert.Equal(-45, ll.X, 6);
        Assert.Equal(0, ll.Y, 6);
    }

    [Fact]
    public void DecimalDmsRoundsToWholeSecondsWithCarry()
    {
        // 0.5125 degrees is 30.75 minutes, that is 30 minutes 45 seconds.
        Assert.Equal("12d 30' 45\"", AGENGINE.AGE_DECIMAL_DMS(12.5125));
        Assert.Equal("-12d 30' 45\"", AGENGINE.AGE_DECIMAL_DMS(-12.5125));
        // 0.99999 degrees is 59.9994 minutes, or 59 minutes 59.964 seconds. That rounds to 60
        // seconds and carries up to a whole degree.
        Assert.Equal("1d 0' 0\"", AGENGINE.AGE_DECIMAL_DMS(0.99999));
        // The minus sign is kept even when the degree part is zero.
        Assert.Equal("-0d 30' 0\"", AGENGINE.AGE_DECIMAL_DMS(-0.5));
    }
}
