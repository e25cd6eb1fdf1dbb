/*
 * Tests the classification store in the static AGENGINE._CLA_DATA: adding, updating by code,
 * writing to AGE_CLA_FILENAME, reading back and removing. The constructor deletes the file and
 * adds an OLD entry before reading, so each test begins from the state a read of a missing file
 * leaves.
 */
using System.IO;
using AGE;
using Xunit;

public class J03_ClassificationTests
{
    public J03_ClassificationTests()
    {
        // A missing file starts an empty store.
        File.Delete(AGENGINE.AGE_CLA_FILENAME);
        // The empty list asserted later shows that reading a missing file discards this entry.
        AGENGINE._CLA_DATA.APObjects.Add(new AGENGINE.APObject { Code = "OLD" });
        AGENGINE.AGE_READ_CLASSIFICATION();
    }

    static AGENGINE.APObject Obj(string code) =>
        new AGENGINE.APObject { Code = code, Client = "C", Farm = "F", Field = "P", Type = "T", Group = "G" };

    [Fact]
    public void AddUpdateWriteReadAndRemove()
    {
        Assert.Empty(AGENGINE._CLA_DATA.APObjects);
        AGENGINE.AGE_ADD_CLASSIFICATION(Obj("A1"), true, true, true, "");
        // The lowercase code a1 updates the A1 entry, so codes match without regard to case, and
        // the stored code stays A1.
        var update = Obj("a1");
        update.Client = "C2";
        // With only the first flag set, Client becomes C2 and Type stays T. The group read back is
        // @BOUNDARIES rather than G, as the assert expects.
        AGENGINE.AGE_ADD_CLASSIFICATION(update, true, false, false, "BEX");
        AGENGINE.AGE_WRITE_CLASSIFICATION();
        // A fresh object ensures the values asserted next come from the file, not from memory.
        AGENGINE._CLA_DATA = new AGENGINE.CLASSIFICATION_DATA();
        AGENGINE.AGE_READ_CLASSIFICATION();
        var o = Assert.Single(AGENGINE._CLA_DATA.APObjects);
        Assert.Equal(("A1", "C2", "T", "@BOUNDARIES"), (o.Code, o.Client, o.Type, o.Group));
        AGENGINE.AGE_REMOVE_CLASSIFICATION("a1");
        Assert.Empty(AGENGINE._CLA_DATA.APObjects);
    }

    [Fact]
    public void NewEntryTakesAutoTypeAndUpdateKeepsExplicitGroup()
    {
        AGENGINE.AGE_ADD_CLASSIFICATION(Obj("B1"), false, false, false, "BIN");
        var o = AGENGINE._CLA_DATA.APObjects[0];
        // A new entry added with all flags off keeps none of the object's client, farm, field or
        // group, and takes BIN as its type.
        Assert.Equal(("", "", "", "BIN", ""), (o.Client, o.Farm, o.Field, o.Type, o.Group));
        // updGroup runs after updCFT, so the explicit group wins over the AUTOTIPO one.
        AGENGINE.AGE_ADD_CLASSIFICATION(Obj("B1"), true, true, true, "BIN");
        // The same instance o is checked, so the update changes the stored entry in place.
        Assert.Equal(("C", "T", "G"), (o.Client, o.Type, o.Group));
    }
}
