/*
 * Serializable pair of an id and the string value stored for it.
 */
using System;

[Serializable]
public class InputSaveItem
{
    public string id;
    public string value;
}
