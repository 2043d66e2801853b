/*
 * Serializable record of a named action: a navigation point transform and an integer look
 * direction.
 */
using UnityEngine;
using System;

using System.Xml.Serialization;


[Serializable]
public class BuildingActionData
{
	public string Name;
	public Transform NavigationPoint;
	public int DirectionToLook;
}
