/*
 * Auto-created settings asset that serializes icon lookups for boosters, currencies and rewards,
 * plus an unlimited-lives sprite. The booster and currency lookups and the sprite are exposed
 * through read-only properties.
 */
using UnityEngine;

public  class GameIconsSettings : AutoCreatedScriptableObject<GameIconsSettings>
{
    [SerializeField] 
    private BoosterIconsDictionary _boosterIcons;
    [SerializeField] 
    private CurrencyIconsDictionary _currencyIcons;
    [SerializeField] 
    private RewardIconsDictionary _rewardIcons;
    [SerializeField] 
    private Sprite _unlimitedLifes;

    public Sprite UlimitedLifes
    {
        get { return _unlimitedLifes; }
    }
    
    public BoosterIconsDictionary BoosterIcons
    {
        get { return _boosterIcons; }
    }
    
    public CurrencyIconsDictionary CurrencyIcons
    {
        get { return _currencyIcons; }
    }
}
