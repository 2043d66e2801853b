/*
 * Adds audience segments to a store offer. InitByJSON resolves each id in the "segments" list
 * through the special offers registry. IsAvailableOnLocation also needs an active segment and
 * stores the first active one's id in currentSegmentOfferID.
 */
using SimpleJSON;
using System.Collections.Generic;

public class AdvancedStoreSpecialOffer : StoreSpecialOffer
{
    List<OfferSegment> _segments = new List<OfferSegment>();
    public string currentSegmentOfferID;

    protected override void InitByJSON(JSONNode json)
    {
        base.InitByJSON(json);

        LinkSegments(json["segments"]);
    }

    public override bool IsAvailableOnLocation(SpecialOfferLocation location)
    {
        if (!base.IsAvailableOnLocation(location))
            return false;

        var currentFitlerSegment = _segments.Find(x => x.IsActive());
        if (currentFitlerSegment != null)
        {
            currentSegmentOfferID = currentFitlerSegment.Id;
            return true;
        }

        return false;
    }


    void LinkSegments(JSONNode json)
    {
        int segmentsCount = json.Count;

        if (segmentsCount > 0)
        {
            for(int i = 0; i < json.Count; i++)
            {
                string segmentID = json[i];
                var segment = MonoSingleton<GameController>.Instance.SpecialOffers.GetSegmentById(segmentID);
                // Ids the registry does not know are dropped; if none resolve, the offer never
                // becomes available.
                if (segment != null)
                    _segments.Add(segment);
            }
        }
    }
}
