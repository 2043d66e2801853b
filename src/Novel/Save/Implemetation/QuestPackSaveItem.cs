/*
 * Save record of a quest pack: its name, whether it is the current pack, its current day and the
 * records of its quests.
 */
using System.Collections.Generic;
using GameDevWare.Serialization;

[TypeSerializer(typeof(QuestSavePackItemSerializer))]
public class QuestPackSaveItem
{
    [ExtendedDataMember("name")]
    public string Name { get; set; }

    [ExtendedDataMember("current")]
    public bool Current { get; set; }

    [ExtendedDataMember("currentday")]
    public int CurrentDay { get; set; }

    /// <summary>
    /// Unlike the other keys, this one is capitalised, and renaming it changes the key used in
    /// stored data.
    /// </summary>
    [ExtendedDataMember("Quests")]
    public List<QuestSaveItem> Quests { get; set; }
}
