/*
 * Serializable record of one extra match-3 level: its type, lookup key and level number.
 */
using System;

[Serializable]
public class AdditionalMatch3Data
{
    public Match3Engine.Match3Type type;

    public string key;

    public int level;
}
