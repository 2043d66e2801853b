/*
 * Adds the given offset to the sorting order of every child SpriteRenderer and every
 * SkeletonAnimation's MeshRenderer, so repeated calls accumulate.
 */
using UnityEngine;
using Spine.Unity;

public class SortingOrderSetter : MonoBehaviour
{
	public void SetOrder(int order)
	{
		SpriteRenderer[] allRenderers = GetComponentsInChildren<SpriteRenderer>();
		foreach(var r in allRenderers)
		{
			r.sortingOrder += order;
		}

        var spines = GetComponentsInChildren<SkeletonAnimation>();
        foreach(var spine in spines)
        {
            var meshSkeletonRenderer = spine.gameObject.GetComponent<MeshRenderer>();
            meshSkeletonRenderer.sortingOrder += order;
        }
	}
}
