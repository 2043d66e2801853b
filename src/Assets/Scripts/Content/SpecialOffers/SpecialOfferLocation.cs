[System.Flags]
public enum SpecialOfferLocation
{
    Garden = 2,
    Level = 4,
    MainMenu = 8,
    // Every offer is placed in the bank (SpecialOffer.InitByJSON), and a bank offer is also shown on the farm's screens.
    Bank = 1 | Garden | Level | MainMenu,
    NoLives = 16
}
