/*
 * Save record of a location, holding the list of its skins under the key skins.
 */
using System.Collections.Generic;
using GameDevWare.Serialization;

[TypeSerializer(typeof(LocationSaveItemSerializer))]
public class LocationSaveItem
{
    [ExtendedDataMember("skins")]
    public List<LocationSkinSaveItem> Skins { get; set; }
}
