/*
 * Save record of one quest: its id, its Quest.State status, the building it is timed to, and its
 * end time and total duration as ints.
 */
using Assets.Scripts.Quests;
using GameDevWare.Serialization;

[TypeSerializer(typeof(QuestSaveItemSerializer))]
public class QuestSaveItem
{
    [ExtendedDataMember("id")]
    public string Id { get; set; }

    [ExtendedDataMember("status")]
    public Quest.State Status { get; set; }

    [ExtendedDataMember("timedbuilding")]
    public string TimedBuilding { get; set; }

    [ExtendedDataMember("endtime")]
    public int EndTime { get; set; }

    [ExtendedDataMember("durationtotal")]
    public int DurationTotal { get; set; }
}
