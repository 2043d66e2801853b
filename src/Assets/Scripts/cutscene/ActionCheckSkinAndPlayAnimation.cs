/*
 * Cutscene action that plays an animation on a character, with the target object chosen by a
 * building's current skin. CheckCurrentSkin maps the skin to the Objects entry at the same
 * position. PlayAnimation turns the character toward DirectionToLookAfter, sets the audio flag and
 * starts the animation with Time and that object. Update finishes when the character's animation
 * controller reports the set animation has ended.
 */
using System.Collections.Generic;
using Assets.Scripts.Quests;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class ActionCheckSkinAndPlayAnimation : ActionBase
    {
        public string CharacterName;
        public string BuildingName;
        public string Animation;
        public int DirectionToLookAfter;
        public List<string> Skins = new List<string>();
        /// <summary>
        /// Parallel to Skins: Objects[i] becomes the target when the building's skin equals
        /// Skins[i].
        /// </summary>
        public List<string> Objects = new List<string>();
        public float Time;
        public bool PlayWithoutAudio;

        private CharacterSystem.BaseCharacter character;
        private List<AnimationObject> animationObjects;
        /// <summary>
        /// With no matching skin, this keeps its earlier value, null on the first run, and is
        /// passed to the animation call as it is.
        /// </summary>
        private string TargetObject;

        public override void Start()
        {
            base.Start();
            CheckCurrentSkin();
            PlayAnimation();
        }

        void CheckCurrentSkin()
        {
            Building building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(BuildingName);

            for (int i = 0; i < Skins.Count; i++)
            {
                string skin = Skins[i];
                // The last matching skin wins, because the loop does not stop at the first match.
                if (building.CurrentSkin == skin)
                {
                    TargetObject = Objects[i];
                }
            }
        }

        void PlayAnimation()
        {
            // An empty CharacterName is filled in from the stage's action owner before the lookup.
            if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
            {
                ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
            }

            character = MonoSingleton<GameController>.Instance.GetCharacterByName(CharacterName);
            if (character != null )
            {
                character.MovementController.SetDirection(DirectionToLookAfter);
                // The audio flag is written to the character's animation controller before
                // PlayAnimation is called.
                character.AnimController.PlayWithoutAudio = PlayWithoutAudio;
                character.AnimController.PlayAnimation(Animation, Time, 1, false, TargetObject);
            }
            else
            {
                // Without a character there is nothing to play, so the action ends at once.
                Finish();
            }
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            if (character != null)
            {
                // The end flag is polled every frame while a character was found.
                if (character.AnimController.isSetAnimationEnd)
                {
                    Finish();
                }
            }
            else
            {
                // Without a character, the action waits until every animation object that has a
                // controller reports its animation ended; objects without a controller are
                // ignored.
                if (animationObjects.Count > 0)
                {
                    foreach (var animationObject in animationObjects)
                    {
                        if (animationObject.AnimController != null)
                        {
                            if (! animationObject.AnimController.isSetAnimationEnd)
                            {
                                return;
                            }
                        }
                    }

                    Finish();
                }
            }
        }
    }
}
