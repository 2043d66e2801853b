/*
 * Holds serializable building data: each building has a name and an ordered list of steps, and
 * each step carries a back-office id, a step type, a shop status and a price and sprite.
 * BuildingsSettings stores the list as an asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BuildingSettingsSpace
{
    [Serializable]
    public class BuildingData
    {
        public string name;
        public List<StepData> steps = new List<StepData>();

        [Serializable]
        public class StepData
        {
            public string name;
            public int backofficeId;
            public StepType stepType;
            public Shop.Status status;
            public CustomizationData customizationData = new CustomizationData();

            [Serializable]
            public class CustomizationData
            {
                public int price;
                public String sprite;
            }

            [Serializable]
            public enum StepType
            {
                // ReSharper disable once InconsistentNaming
                @default = 0,
                progress,
                final,
            }
        }
    }

    [CreateAssetMenu(fileName = "BuildingsSettings", menuName = "Settings/Buildings Settings")]
    public class BuildingsSettings : ScriptableObject
    {
        public List<BuildingData> building = new List<BuildingData>();
    }
}
