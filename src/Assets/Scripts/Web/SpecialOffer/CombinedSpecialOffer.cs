/*
 * Is an offer that groups mini packs built from its "group" JSON array. It is available only when
 * the base checks pass, IAP is initialized, every mini pack is initialized and at least one is not
 * sold out. Use does nothing on its own.
 */
using SimpleJSON;
using System.Linq;

public class CombinedSpecialOffer : SpecialOffer
{
    public SpecialOfferMiniPack[] miniPacks;

    protected override void InitByJSON(JSONNode json)
    {
        base.InitByJSON(json);

        JSONArray group = json["group"].AsArray;
        miniPacks = new SpecialOfferMiniPack[group.Count];
        for (int i = 0; i < group.Count; i++)
        {
            JSONNode item = group[i];
            SpecialOfferMiniPack so = SpecialOfferMiniPack.CreateSpecialOfferByJSON(item, this.OfferVersion);
            this.miniPacks[i] = so;
        }
    }

    public override string GetPercentText()
    {
        // Shows a fixed marker in place of a percentage.
        return "!!!";
    }

    public override void Use()
    {
        return;
    }

    public override bool IsAvailableOnLocation(SpecialOfferLocation location)
    {
        if (!base.IsAvailableOnLocation(location))
            return false;

        if (!MonoSingleton<IapController>.Instance.IsInitialized())
            return false;

        if (miniPacks.Any(x => !x.IsInitialized()))
            return false;
        
        if (miniPacks.All(x => x.IsSoldOut()))
            return false;
        
        return true;
    }
}
