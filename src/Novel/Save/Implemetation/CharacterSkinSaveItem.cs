/*
 * Save record of a character skin, with CharacterSkinSaveItemSerialzer as its type serializer.
 */
using GameDevWare.Serialization;

[TypeSerializer(typeof(CharacterSkinSaveItemSerialzer))]
public class CharacterSkinSaveItem
{
}
