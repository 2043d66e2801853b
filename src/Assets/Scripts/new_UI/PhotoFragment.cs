/*
 * Holds a fragment's id, position and unlocked flag, and loads its sprite from an asset bundle on
 * first use.
 */
using UnityEngine;

// One fragment of a historical photo, placed at its point on the photo.
public class PhotoFragment
{
    private readonly string _photoId;
    private Sprite _sprite;

    public string Id { get; private set; }
    public float PointX { get; private set; }
    public float PointY { get; private set; }
    public bool Unlocked { get; set; }

    public PhotoFragment(string photoId, string id, float pointX, float pointY)
    {
        _photoId = photoId;
        Id = id;
        PointX = pointX;
        PointY = pointY;
    }

    public Sprite Sprite
    {
        get
        {
            if (_sprite == null)
            {
                // The asset path joins the photo and fragment ids, so photo p1 and fragment f2
                // give p1/f2; a null result is tried again on the next read.
                _sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "HistoricalPhotos", _photoId + "/" + Id, "png");
            }
            return _sprite;
        }
    }
}
