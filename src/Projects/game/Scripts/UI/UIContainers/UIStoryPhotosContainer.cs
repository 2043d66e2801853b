/*
 * Keeps the pooled photo list in step with the journal. Photos not yet held are added, and every
 * photo's image is refreshed so unlocks made since the last update appear.
 */
using System.Collections.Generic;

public class UIStoryPhotosContainer : UIContainerWithPool<UIStoryPhoto, StoryPhoto>
{
	protected override string GetKey(StoryPhoto origin)
	{
		return origin.Id;
	}

	public void UpdateContainer()
	{
		IEnumerable<StoryPhoto> allStoryPhotos = MonoSingleton<GameController>.Instance.Journal.GetAllStoryPhotos();
		foreach (StoryPhoto item in allStoryPhotos)
		{
			if (!Contains(item))
			{
				Add(item);
			}
			GetByOrigin(item).UpdateImage();
		}
	}
}
