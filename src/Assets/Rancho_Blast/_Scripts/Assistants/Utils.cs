/*
 * Grid and helper functions for the match-3 code: side and direction offsets, chip id range tests
 * that depend on the order of Constants.ChipType, 2D rotation, a coroutine wait, and small sprite
 * and animation helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public static class Utils
    {
        public static readonly Side[] straightSides = { Side.Top, Side.Right, Side.Bottom, Side.Left };

        /// <summary>
        /// Maps a direction index to {dx, dy}: 0 is up, then the index turns clockwise in 45°
        /// steps, with even indices straight and odd ones diagonal, so 3 is down-right.
        /// </summary>
        public static readonly Dictionary<int, int[]> DirMap = new Dictionary<int, int[]>
        {
            { 0, new[] { 0, 1 } },
            { 1, new[] { 1, 1 } },
            { 2, new[] { 1, 0 } },
            { 3, new[] { 1, -1 } },
            { 4, new[] { 0, -1 } },
            { 5, new[] { -1, -1 } },
            { 6, new[] { -1, 0 } },
            { 7, new[] { -1, 1 } }
        };

        public static bool IsStandardTile(int id)
        {
            // Standard tiles are the ids from 0 up to, but not including, Acorn's value in the
            // enum.
            return id >= 0 && id < (int)Constants.ChipType.Acorn;
        }

        public static bool IsTimerTile(int id)
        {
            return id >= (int)Constants.ChipType.Timer_Bomb_2 && id <= (int)Constants.ChipType.Timer_Bomb_7;
        }

        public static bool IsToy(int id)
        {
            return id >= (int)Constants.ChipType.Toy_Red && id <= (int)Constants.ChipType.Toy_Green;
        }

        public static bool IsSimpleChip(string chipType)
        {
            return chipType == "Berry";
        }

        public static int SideOffsetX(Side side)
        {
            return side == Side.Right ? 1 : side == Side.Left ? -1 : 0;
        }

        public static int SideOffsetY(Side side)
        {
            return side == Side.Top ? 1 : side == Side.Bottom ? -1 : 0;
        }

        public static Vector3 Rotate2DVec(Vector3 v, float degrees)
        {
            var rad = degrees * Mathf.Deg2Rad;
            var cos = Mathf.Cos(rad);
            var sin = Mathf.Sin(rad);
            // Positive degrees rotate counter-clockwise about z: (1, 0) turned by 90 gives about
            // (0, 1), and z is kept.
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }

        /// <summary>
        /// Ends once the condition has held for delay seconds without a break; any false frame
        /// restarts the clock.
        /// </summary>
        public static IEnumerator WaitFor(Func<bool> condition, float delay = 0f)
        {
            var since = -1f;
            while (true)
            {
                if (!condition())
                {
                    since = -1f;
                }
                else if (since < 0f)
                {
                    since = Time.time;
                }
                // With delay 0.5, a condition true at 2.0, false at 2.3 and true again at 2.4 ends
                // the wait at about 2.9; with delay 0 it ends on the first true frame.
                if (since >= 0f && Time.time - since >= delay)
                {
                    yield break;
                }
                yield return null;
            }
        }

        public static SpriteRenderer CreateChildSprite(Transform parent, string name, int sortingOrder)
        {
            var go = new GameObject(name);
            // Passing false for worldPositionStays keeps the default local transform, so the
            // sprite sits at the parent's origin.
            go.transform.SetParent(parent, false);
            var sr = go.AddComponent<SpriteRenderer>();
            sr.sortingOrder = sortingOrder;
            return sr;
        }

        public static string GetCurrAnimationName(Animation anim)
        {
            foreach (AnimationState state in anim)
            {
                if (anim.IsPlaying(state.name))
                {
                    return state.name;
                }
            }
            return null;
        }
    }
}
