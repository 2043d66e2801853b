using System.Collections.Generic;
using System.Linq;
using GameDevWare.Serialization;

[TypeSerializer(typeof(HistoricalPhotoSaveItemSerializer))]
public class HistoricalPhotoSaveItem
{
    // Keys of the photo's fragments the player has found.
    [ExtendedDataMember("frags")]
    public List<string> Frags { get; set; }

    // After reading: every found fragment once, none empty.
    public void RecalculateFrags()
    {
        Frags = Frags == null ? new List<string>() : Frags.Where(x => !string.IsNullOrEmpty(x)).Distinct().ToList();
    }
}
