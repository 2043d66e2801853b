/*
 * Adds no behavior; creation runs the base window's open-or-hide setup unchanged.
 */
using UnityEngine;

public class UISimpleWindow : UIBaseWindow
{
	protected override void CreateWindow()
	{
		base.CreateWindow();
	}
}
