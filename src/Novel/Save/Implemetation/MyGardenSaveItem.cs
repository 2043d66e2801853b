/*
 * Save record of the garden, with MyGardenSaveItemSerializer as its type serializer.
 */
using GameDevWare.Serialization;

[TypeSerializer(typeof(MyGardenSaveItemSerializer))]
public class MyGardenSaveItem
{
}
