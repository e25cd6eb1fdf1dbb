using System.Drawing;
using AGE;
using Xunit;

public class J01_OptionsTests
{
    [Fact]
    public void Str2ColorReadsRgb()
    {
        Assert.Equal(Color.ForestGreen.ToArgb(), AGENGINE.AGE_STR2COLOR("34,139,34").ToArgb());
    }
}
