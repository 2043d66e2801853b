/*
 * Save record of a pet animal, with PetAnimalSaveItemSerializer as its type serializer.
 */
using GameDevWare.Serialization;

[TypeSerializer(typeof(PetAnimalSaveItemSerializer))]
public class PetAnimalSaveItem
{
}
