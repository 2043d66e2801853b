[System.Flags]
public enum SpecialOfferLocation
{
    Bank = 1,
    Garden = 2,
    Level = 4,
    MainMenu = 8,
    NoLives = 16
}
