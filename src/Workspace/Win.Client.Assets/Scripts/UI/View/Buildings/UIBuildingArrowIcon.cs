/*
 * Points a looping arrow animation at a building. Attaching sets the map target and restarts the
 * timer. Each UpdateState shows a growing run of arrow images that starts over once all of them
 * have been shown.
 */
using UnityEngine;

public class UIBuildingArrowIcon : UIMapAttachedElement 
{
	[SerializeField]
	private GameObject[] _images;
    [SerializeField]
	private float _stageDuaration;
	
	private float _startTime;
	private BuildingInteract _buidlingInteract;

	public void AttachToBuildingInteract(BuildingInteract buildingInteract)
    {
		// Re-attaching to the same building is ignored, so the animation timer is not restarted.
		if (_buidlingInteract == buildingInteract)
        {
			return;
        }

		gameObject.SetActive(true);

		_startTime = Time.time;
		_buidlingInteract = buildingInteract;

		if (_buidlingInteract.arrowIconAttachPoint != null)
        {
			SetTarget(_buidlingInteract.arrowIconAttachPoint);
        }
        else
        {
            // Without an attach point the icon follows the building's transform, offset by its
            // BoxCollider center.
            SetTarget(_buidlingInteract.transform, _buidlingInteract.GetComponent<BoxCollider>().center);
        }

        UpdateState();
    }

    public void DetachIcon()
    {
		gameObject.SetActive(false);
		_buidlingInteract = null;
    }

    protected override void UpdateState()
    {
        base.UpdateState();

        float currentTime = Time.time - _startTime;

        float fullTimeProgress = currentTime / _stageDuaration;
        // The cycle has one more step than there are images, and the extra step shows none. For
        // example, 3 images with 0.5 s stages at 1.2 s elapsed gives floor(2.4) = 2 and 2 % 4 = 2,
        // so images 0 and 1 are shown.
        int curIndex = Mathf.FloorToInt(fullTimeProgress) % (_images.Length + 1);
        
        for (int i = 0; i < _images.Length; i++)
        {
        	_images[i].gameObject.SetActive(i < curIndex);
        }
    }
}
