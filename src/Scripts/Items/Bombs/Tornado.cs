/*
 * Bomb type that adds only a tunable fraction, 0 to 1 in the inspector, default 0.2.
 */
using System;
using DG.Tweening;
using Match3Engine;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace Match3Engine
{
    public class Tornado : BombBase
    {
        [Range(0f, 1f)]
        public float percent = 0.2f;
    }
}
