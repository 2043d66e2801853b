/*
 * Save record of the shop, with MyShopSaveItemSerializer as its type serializer.
 */
using GameDevWare.Serialization;

[TypeSerializer(typeof(MyShopSaveItemSerializer))]
public class MyShopSaveItem
{
}
