/*
 * Is the base for audience segments. CreateSegmentByJSON builds a DepositorSegment when
 * "isDepositor" is true and a NonDepositorSegment otherwise, then calls InitByJSON, which reads
 * "id" before subclasses read their own fields. IAPHistory is fetched from the storage controller
 * on each access.
 */
using SimpleJSON;

public abstract class OfferSegment
{
    public string Id { get; private set; }
    public abstract bool IsDepositor { get; }

    protected IAPHistory IAPHistory
    {
        get
        {
            return MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.IAPHistory;
        }
    }

    public static OfferSegment CreateSegmentByJSON(JSONNode json)
    {
        bool isDepositor = json["isDepositor"].AsBool;

        OfferSegment offerSegment;
        if (isDepositor)
            offerSegment = new DepositorSegment();
        else
            offerSegment = new NonDepositorSegment();
        offerSegment.InitByJSON(json);
        return offerSegment;
    }

    public abstract bool IsActive();

    public virtual void InitByJSON(JSONNode json)
    {
        Id = json["id"];
    }
}
