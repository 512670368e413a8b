/*
 * Reads party edit rule records into master_party_edit_ruleRow objects keyed by rule id. Each row
 * pairs a quest id with a type, unit or tag ids, a rule name, and unit level, grade and powerup
 * values.
 */
using System;
using System.Collections.Generic;

public class master_party_edit_ruleRow : BaseTableRow
{
	public int id;
	public int quest_id;
	public string type;
	public int unit_id;
	public int tag_id;
	public string rule_name;
	public int unit_level;
	public int unit_grade;
	public int unit_powerup;
}

public class master_party_edit_ruleList : BaseTableList
{
    public Dictionary<int, master_party_edit_ruleRow> Data = new Dictionary<int, master_party_edit_ruleRow>();

    public master_party_edit_ruleList(){
        
    }

    public override void SetRow(string source)
    {
        var lines = CSVParser.Parse(source);
        foreach(var data in lines)
        {
            // Nine columns are read in order. type and rule_name stay as text, and any other blank
            // cell becomes 0. For example, 12,5 then a type, an empty cell, 3, a name, 40 and two
            // empty cells give unit_id 0, tag_id 3, unit_level 40, and 0 for unit_grade and
            // unit_powerup.
            var row = new master_party_edit_ruleRow
            {
                id = data[0].Length > 0 ? Convert.ToInt32(data[0]) : 0,
                quest_id = data[1].Length > 0 ? Convert.ToInt32(data[1]) : 0,
                type = data[2],
                unit_id = data[3].Length > 0 ? Convert.ToInt32(data[3]) : 0,
                tag_id = data[4].Length > 0 ? Convert.ToInt32(data[4]) : 0,
                rule_name = data[5],
                unit_level = data[6].Length > 0 ? Convert.ToInt32(data[6]) : 0,
                unit_grade = data[7].Length > 0 ? Convert.ToInt32(data[7]) : 0,
                unit_powerup = data[8].Length > 0 ? Convert.ToInt32(data[8]) : 0
            };
            // Rules are not grouped by quest_id here, so the rules of one quest sit under separate
            // ids.
            Data[row.id] = row;
        }
    }

    public master_party_edit_ruleRow GetRow(int index)
    {
        master_party_edit_ruleRow row;
        return Data.TryGetValue(index, out row) ? row : null;
    }
}
