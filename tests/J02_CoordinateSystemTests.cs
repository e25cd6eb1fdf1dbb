using System.IO;
using AGE;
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
        Assert.Equal((true, 1), AGENGINE.AGE_CSYS_AUTO(-20, -45));
        Assert.False(AGENGINE.CSSYS_UPDATE);
    }

    [Fact]
    public void AcceptedChangeSetsTheZoneAndStoresIt()
    {
        Support.Press("Yes");
        Assert.Equal((true, 1), AGENGINE.AGE_CSYS_AUTO(-20, -39));
        Assert.Equal("32724", COORDINATES.AE_EPSG_CODE);
        Assert.Equal("WGS 84 / UTM zone 24S", COORDINATES.AE_EPSG_DESCRIPTION);
        Assert.True(AGENGINE.CSSYS_UPDATE);
        Assert.Equal("32724", AGENGINE.AGE_GETKEY("COO_01", ""));
    }
}
