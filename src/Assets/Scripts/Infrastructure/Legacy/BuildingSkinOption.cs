/*
 * Plain data for one building skin choice: ids, price, purchase flag, sprites and shop status.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

public class BuildingSkinOption
{
    public string BuildingId;
    public string Name;
    public int Price;
    public bool Purchased;
    public string UISprite;
    public string GameworldSprite;
    public Shop.Status status;
}
