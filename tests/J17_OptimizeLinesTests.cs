using System.Linq;
using AGE;
using Xunit;
using static Support;

public class J17_OptimizeLinesTests
{
    static void Row(System.Collections.Generic.List<double> got, params double[] want)
    {
        Assert.Equal(want.Length, got.Count);
        for (int i = 0; i < want.Length; i++) Assert.Equal(want[i], got[i], 6);
    }

    [Fact]
    public void LongSideOfARectangleGivesTheLongestGuidelines()
    {
        var field = Pts(0, 0, 100, 0, 100, 20, 0, 20);
        var (lengths, polygons) = AGENGINE.AGE_OPTIMIZE_LINES(field, 5);
        Assert.Equal(5, field.Count); // the caller's outline is closed in place
        Assert.Equal(180, lengths.Count);
        Row(lengths[0], 0, 500, 100, 5);
        Assert.Equal(5, polygons[0].Count);
        Assert.All(polygons[0], l => Assert.Equal(100, l[0].Distance(l.Last()), 6));
        Assert.Equal(90, lengths[90][0]);
        Assert.Equal(0, lengths.OrderByDescending(r => r[2]).First()[0]);
    }

    [Fact]
    public void EachPieceOfAGuidelineCutByTheFieldCountsAsAPart()
    {
        // A U open at the top: across it (angle 0) the upper guidelines fall in two pieces,
        // along it (angle 90) the middle ones stop at the bottom of the notch.
        var (lengths, _) = AGENGINE.AGE_OPTIMIZE_LINES(Pts(0, 0, 32, 0, 32, 32, 22, 32, 22, 12, 10, 12, 10, 32, 0, 32), 5);
        Row(lengths[0], 0, 176, 16, 11);
        Row(lengths[90], 90, 164, 164 / 7.0, 7);
    }
}
