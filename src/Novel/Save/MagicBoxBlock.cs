/*
 * Save block made of lists of character skins, pet skins, pet animals, shop records and garden
 * records, each stored under a two-letter key.
 */
using System.Collections.Generic;
using GameDevWare.Serialization;

[TypeSerializer(typeof(MagicBoxBlockSerializer))]
public class MagicBoxBlock
{
    [ExtendedDataMember("cs")]
    public List<CharacterSkinSaveItem> CharacterSkins { get; set; }

    /// <summary>
    /// Pet skins reuse the character skin record type.
    /// </summary>
    [ExtendedDataMember("ps")]
    public List<CharacterSkinSaveItem> PetSkins { get; set; }

    [ExtendedDataMember("pa")]
    public List<PetAnimalSaveItem> PetAnimals { get; set; }

    [ExtendedDataMember("ms")]
    public List<MyShopSaveItem> MyShop { get; set; }

    [ExtendedDataMember("mg")]
    public List<MyGardenSaveItem> MyGarden { get; set; }
}
