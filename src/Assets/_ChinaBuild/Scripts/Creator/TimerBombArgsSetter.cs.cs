/*
 * Declares a MonoBehaviour whose Start and Update callbacks have empty bodies.
 */
using Match3Engine.Creator;
using TMPro;
using UnityEngine;

public class ChipAddingArgsSetter : MonoBehaviour {

	public void Start ()
	{
	}
	
	void Update ()
	{
	    
	}
}
