/*
 * Save record of a location skin, with LocationSkinSaveItemSerializer as its type serializer.
 */
using GameDevWare.Serialization;

[TypeSerializer(typeof(LocationSkinSaveItemSerializer))]
public class LocationSkinSaveItem
{
}
