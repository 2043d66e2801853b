/// <summary>
/// Контейнер для UIHistoricalPhoto
/// </summary>
public class UIHistoricalPhotosContainer : UIContainerWithPool<UIHistoricalPhoto, HistoricalPhoto>
{
    /// <summary>
    /// Photos are keyed by their Id, so each journal photo maps to at most one pooled element.
    /// </summary>
    protected override string GetKey(HistoricalPhoto origin)
    {
        return origin.Id;
    }

    /// <summary>
    /// Adds elements only for journal photos not yet shown, then refreshes the image of every photo
    /// the journal returns; elements whose photo is gone from the journal stay.
    /// </summary>
    public void UpdateContainer()
    {
        var photos = GameController.Instance.Journal.GetAllHistoricalPhotos();
        foreach (var photo in photos)
        {
            if (!Contains(photo))
                Add(photo);

            GetByOrigin(photo).UpdateImage();
        }
    }
}
