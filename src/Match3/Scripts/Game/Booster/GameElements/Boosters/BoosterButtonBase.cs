/*
 * Base MonoBehaviour whose only data is the BoosterType that a button is configured with.
 */
using UnityEngine;

public class BoosterButtonBase : MonoBehaviour
{
	public BoosterType boosterType;
}
