/*
 * Cutscene action that sets the camera's visible rectangle to width by height, saves all game
 * state, and finishes on the first Update where the rectangle equals those values.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class ActionExpandCamera : ActionBase{

        public float width;
        public float height;
        private CameraController cameraController;


        public override void Start()
        {
            base.Start();
            cameraController = CameraController.FindInstance();
            cameraController.cameraVisibleRect.width = width;
            cameraController.cameraVisibleRect.height = height;
            // The save runs at once in Start, before the action completes, with both flags false.
            MonoSingleton<StorageController>.Instance.SaveAll(false, false);
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            base.Update();
            // Exact float comparison; Start assigns these same values, so this holds unless
            // something else changes the rectangle in between.
            if (cameraController.cameraVisibleRect.width == width && cameraController.cameraVisibleRect.height == height)
            {
                Finish();
            }
        }
    }
}
