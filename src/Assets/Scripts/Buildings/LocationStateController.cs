/*
 * Holds a flag, true by default, that tells whether an object is in its default state.
 */
using UnityEngine;

public class LocationStateController : MonoBehaviour {
  private bool objectStateIsDefault = true;

	public bool ObjectStateIsDefault {
		get {
			return objectStateIsDefault;
		}

		set {
			objectStateIsDefault = value;
		}
	}
}
