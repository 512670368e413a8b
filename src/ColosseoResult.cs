/*
 * Serializable pair of before and after record values, with a flag for a new best.
 */
using System;

[Serializable]
public class ColosseoResult
{
    public int before_record;
    public int after_record;
    public bool update_best_record;
}
