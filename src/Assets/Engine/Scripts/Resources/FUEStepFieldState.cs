/*
 * Per-step tutorial asset loaded from Resources: grid positions for the unlocked, center and near
 * slots, plus the mask, popup and image prefabs and popup positions.
 */
using System;
using UnityEngine;

public class FUEStepFieldState : ScriptableObject
{
    [Serializable]
    public struct Pos
    {
        public int x;
        public int y;
    }

    public Pos[] availSlotsPos;
    public Pos centerSlotPos;
    public Pos nearSlotPos;
    
    public GameObject maskPrefab;
    public GameObject popupPrefab;
    public GameObject[] prefabs;

    public Vector2 popupShownPos;
    public Vector2 popupHidePos;
    public Vector2 popupShownPos2;
    public Vector2 popupHidePos2;

    public GameObject[] popupItems;
}
