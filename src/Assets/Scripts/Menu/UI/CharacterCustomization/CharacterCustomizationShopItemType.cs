/// <summary>
/// Customizable item kinds; only the horse body skin is declared.
/// </summary>
public enum CharacterCustomizationShopItemType
{
    HorseBodySkin
}
