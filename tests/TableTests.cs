/*
 * Checks the master tables in two ways: CSV text fed to a table's SetRow, and
 * TableManager.Initialize loading the shipped tables. Initialize is an IEnumerator that is drained
 * with MoveNext, with no frame loop. The SetRow tests fix the parsing rules: quoting, doubled
 * quotes, embedded newlines, empty numbers, repeated ids and a bad number. The last test scans the
 * source tree for SystemString keys and checks each against the loaded table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The master tables: CSV text through the tables' own SetRow, and TableManager loading the shipped
/// Resources/ tables.
/// </summary>
public class TableTests
{
    [Fact]
    public void SetRowReadsQuotedCellsEmptyNumbersAndRepeatedIds()
    {
        var items = new master_itemList();
        // Row 7 comes twice, so Data holds 2 rows and the later "Gem, red" wins. Its empty sixth
        // cell reads as 0, and the quoted newline stays inside the description.
        items.SetRow("7,\"Gem, blue\",token,game_coin,\"say \"\"hi\"\"\",,0,0,2\n"
            + "8,Other,token,game_coin,x,5,0,0,1\n"
            + "7,\"Gem, red\",token,game_coin,\"two\nlines\",3,0,0,4\n");

        Assert.Equal(2, items.Data.Count);
        master_itemRow gem = items.GetRow(7);
        Assert.Equal("Gem, red", gem.name);
        Assert.Equal("two\nlines", gem.description);
        Assert.Equal(3, gem.effect_value);
        Assert.Equal(0, items.GetRow(8).expiration_minutes);

        // The text has no trailing newline, so the last line must still be read as a row.
        items.SetRow("9,\"Plain\",token,game_coin,\"say \"\"hi\"\"\",,0,0,2");
        Assert.Equal("say \"hi\"", items.GetRow(9).description);
        Assert.Equal(0, items.GetRow(9).effect_value);
    }

    [Fact]
    public void NonNumericCellStopsThatTablesLoad()
    {
        var exp = new master_player_expList();
        // The row with "abc" throws. Row 1, read before it, stays in the table, and row 3 after it
        // is never added.
        Assert.Throws<FormatException>(() => exp.SetRow("1,0,50,10,0\n2,abc,55,11,0\n3,150,60,12,0\n"));
        Assert.NotNull(exp.GetRow(1));
        Assert.Null(exp.GetRow(2));
        Assert.Null(exp.GetRow(3));
    }

    [Fact]
    public void InitializeLoadsTheShippedTables()
    {
        TableManager tables = Singleton<TableManager>.Instance;
        IEnumerator init = tables.Initialize();
        // On a device whose locale writes decimals with a comma, the dotted cells still read as written.
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // Decimal cells such as 0.7 would read differently under a comma-decimal culture. The
            // finally block restores the culture so later tests don't run under de-DE.
            while (init.MoveNext()) { }
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        Assert.Equal("Dark Matter", tables.itemList.GetRow(1).name);
        Assert.Equal("Aria", tables.unitList.GetRow(1001).name_ja);
        // The ids listed for wave key 103 are checked in order.
        Assert.Equal(new[] { 5, 6 }, tables.waveDictionary[103].ConvertAll(w => w.id).ToArray());
        Assert.Equal(10, tables.MaxPlayerLevel);
        UnitGradeGrowthData growth = tables.GetUnitGradeGrowthRateData(1002, 3);
        Assert.Equal(0.7f, growth.strengthGrowthRate);
        Assert.Equal(0.02f, growth.strengthMinimumGrowthRate);
        Assert.Equal(0.05f, tables.powerDictionary[1].Find(row => row.id == 12).status_up_factor);
    }

    [Fact]
    public void EveryLiteralSystemStringKeyInSrcHasARow()
    {
        TableManager tables = Singleton<TableManager>.Instance;
        IEnumerator init = tables.Initialize();
        while (init.MoveNext()) { }

        // src/ beside Game.csproj, found the way the Resources stand-in finds Resources/.
        DirectoryInfo root = new DirectoryInfo(Directory.GetCurrentDirectory());
        // Walks up from the working directory to the folder holding Game.csproj, or to null if
        // none has it.
        while (root != null && !File.Exists(Path.Combine(root.FullName, "Game.csproj")))
            root = root.Parent;
        Assert.NotNull(root);
        var missing = new SortedSet<string>();
        foreach (string file in Directory.GetFiles(Path.Combine(root.FullName, "src"), "*.cs", SearchOption.AllDirectories))
            // A key built at runtime ("label_contact_type_" + i) needs rows under its prefix.
            foreach (Match m in Regex.Matches(File.ReadAllText(file), @"SystemString\.Get\s*\(\s*""([^""]+)""(\s*\+)?"))
                if (m.Groups[2].Success ? !tables.systemstringList.Data.Keys.Any(k => k.StartsWith(m.Groups[1].Value))
                    : tables.systemstringList.GetRow(m.Groups[1].Value) == null)
                    missing.Add(m.Groups[1].Value);
        // A SortedSet lists any missing keys once each, in order, in the failure message.
        Assert.Empty(missing);

        // As PlayerProfileScreen shows the Colosseo rank.
        Assert.Equal("Rank 12", SB.FormatStr(SystemString.Get("text_rank"), 12));
    }
}
