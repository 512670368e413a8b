/*
 * Maps each value of the enum TEnum to its integer by pairing two Enum.GetValues arrays index by
 * index; the indexer reads or overwrites an entry.
 */
using System.Collections.Generic;
using System;
public class EnumToInt<TEnum>
{
    private Dictionary<TEnum, int> _enumKey = new Dictionary<TEnum, int>();
    public EnumToInt()
    {
        int[] intKeys = Enum.GetValues(typeof(TEnum)) as int[];
        TEnum[] enumKeys = Enum.GetValues(typeof(TEnum)) as TEnum[];
        for (int i = 0; i < intKeys.Length; i++)
        {
            _enumKey.Add(enumKeys[i], intKeys[i]);
        }
    }
    public int this[TEnum key]
    {
        get { return _enumKey[key]; }
        set { _enumKey[key] = value; }
    }
}
