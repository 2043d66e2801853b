/*
 * Adds photo fragments not yet present, keyed by Id, without removing absent ones, then
 * repositions and re-skins every fragment in the container.
 */
using System.Collections.Generic;

public class UIPhotoFragmentsContainer : UIContainer<UIPhotoFragment, PhotoFragment>
{
    protected override string GetKey(PhotoFragment origin)
    {
        return origin.Id;
    }



    public void UpdateContainer(IEnumerable<PhotoFragment> fragments)
    {
        foreach (var fragment in fragments)
        {
            if (!Contains(fragment))
                Add(fragment);
        }

        Foreach(x => x.UpdateFragment());
    }
}
