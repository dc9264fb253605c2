/*
 * Checks that boot fills each data manager from the shipped tables, that a map level cell parses
 * into an ID and a position, that a missing key shows a notice, and that CSVParser maps
 * tab-separated text to fields by header name. Boot waits for the Login scene, when the tables are
 * loaded, and hands back the Session for a using block.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The tables that Global.InitTable loads at boot, read from the shipped files in src/Resources.
/// </summary>
public class TablesTests
{
    static Session Boot()
    {
        Session s = new Session();
        Assert.True(s.WaitFor(() => Application.loadedLevelName == "Login"));
        return s;
    }

    [Fact]
    public void BootLoadsEveryTableTheGameLooksUp()
    {
        using (Session s = Boot())
        {
            // Each line checks one known row or count, so a table that fails to load or parse
            // fails here by name.
            Assert.Equal(21, (int)CardDataManager.Instance.GetNewItem(8007).Type);
            Assert.Equal(5, MapDataManager.Instance.GetNewItem(1).levels.Count);
            Assert.Equal("Lake Shore", LevelDataManager.Instance.GetNewItem(101).Name);
            Assert.NotNull(LevelSayDataManager.Instance.GetNewItem(101));
            Assert.NotNull(SayDataManager.Instance.GetNewItem(1));
            Assert.Equal(20, QianDaoDataManager.Instance.getMonthItem().Count);
            Assert.Equal(2, CTDataManager.Instance.GetAllNewItem().Count);
            // The particle table is looked up by its own first ID, so the check is the lookup and
            // not a fixed key.
            Assert.NotNull(ParticleDataManager.Instance.GetNewItem(ParticleDataManager.Instance.GetAllNewItem()[0].ID));
            Assert.Equal(5, GameOptionDataManager.Instance.GetNewItem(1).Level);
            Assert.Equal(4, RechargeDataManager.Instance.GetAllNewItem().Count);
            Assert.False(string.IsNullOrEmpty(RandomNameManager.Instance.GetRandomName()));
            // The forbidden-word check refuses a phrase holding a listed word and passes a plain
            // two-word name.
            Assert.False(ForbiddenWordManager.Instance.IsValid("you fuck"));
            Assert.True(ForbiddenWordManager.Instance.IsValid("Brave Wolf"));
        }
    }

    [Fact]
    public void MapLevelsComeFromTheirIdAndPositionCells()
    {
        using (Session s = Boot())
        {
            // MapData.txt row 1, Level3 "103|10*-137"; blank columns are skipped.
            MapLevel level = MapDataManager.Instance.GetNewItem(1).levels[2];
            // The cell splits at '|' into ID 103 and a position, which splits at '*' into x 10 and
            // y -137; Num is the column's number, 3.
            Assert.Equal(103, (int)level.ID);
            Assert.Equal(3, (int)level.Num);
            Assert.Equal(10, (int)level.pos.x);
            Assert.Equal(-137, (int)level.pos.y);
            // Map 2 has three filled level columns, so blank columns do not become levels.
            Assert.Equal(3, MapDataManager.Instance.GetNewItem(2).levels.Count);
        }
    }

    [Fact]
    public void AMissingKeyShowsItsNotice()
    {
        using (Session s = Boot())
        {
            // A missing map ID returns an item with null levels, a missing card ID returns null,
            // and each writes "<Table> id : N is none" to the notice.
            Assert.Null(MapDataManager.Instance.GetNewItem(99).levels);
            Assert.Equal("MapData id : 99 is none", Window<SystemInfoWnd>.instance.label_info.text);
            Assert.Null(CardDataManager.Instance.GetNewItem(4242));
            Assert.Equal("CardData id : 4242 is none", Window<SystemInfoWnd>.instance.label_info.text);
        }
    }

    [Fact]
    public void UploadedTextMapsColumnsByNameAndABlankNumberIsZero()
    {
        // The header comes first and the blank line is skipped, so one row results; the empty ID
        // cell parses as 0, and Level1 stays as raw text.
        MapDataTable[] rows = CSVParser.Parse<MapDataTable>("Name\tID\tLevel1\r\n\r\nValley\t\t7|1*2\r\n", typeof(MapDataTable));
        Assert.Single(rows);
        Assert.Equal("Valley", rows[0].Name);
        Assert.Equal(0, (int)rows[0].ID);
        Assert.Equal("7|1*2", rows[0].Level1);
    }
}
