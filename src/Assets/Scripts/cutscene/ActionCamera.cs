/*
 * Cutscene action that moves the shared camera, either following a named character or panning to a
 * fixed ground point, and finishes once the camera controller reports it is no longer moving to
 * its target. Start sets the controller's freeze flag and picks the mode. Finish clears that flag,
 * resets the speed and, when DetachCamera is set, drops the follow target. ReadXml fills the
 * fields from child elements before Start runs.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using CharacterSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionCamera : ActionBase
    {
        /// <summary>
        /// Ground point in map coordinates: x becomes world x and y becomes world z, with world y
        /// fixed at 0.
        /// </summary>
        public Vector2 Target;
        /// <summary>
        /// Multiplier on the controller's default lerp value, written by the XML "time" element.
        /// For example, 2 with a default lerp of 0.1 gives 0.2.
        /// </summary>
        public float Speed = 1;
        public string CharacterToFollow;
        public bool DetachCamera;

        private CameraController _cameraController;
        
        public override void Start()
        {
            base.Start();
            _cameraController = CameraController.Instance;

            if (_cameraController == null)
            {
                Debug.LogError("[ActionCamera.Start] CameraController.Instance is null!");
                Finish();
                return;
            }
            // The freeze flag stays set for the whole move until Finish clears it.
            _cameraController.IsFreezed = true;
            // A follow name takes priority over Target. If that name matches no character, nothing
            // is started and Update finishes the action once IsMovingToTarget reads false.
            if (!String.IsNullOrEmpty(CharacterToFollow))
            {
                var character = MonoSingleton<GameController>.Instance.GetCharacterByName(CharacterToFollow);
                if (character)
                {
                    _cameraController.SetTargetTransform(character.transform, _cameraController.defaultLerpValue * Speed);
                }
            }
            else
            {
                _cameraController.MoveCameraByTargetPosition(new Vector3(Target.x, 0, Target.y), _cameraController.defaultLerpValue * Speed);
            }
        }

        public override void Finish()
        {
            base.Finish();
            // DetachCamera decides whether a followed character is released when the action ends.
            // Without it, the camera keeps the target transform.
            if (DetachCamera)
            {
                _cameraController.ResetTargetTransform();
            }
            _cameraController.IsFreezed = false;
            _cameraController.ResetSpeed();
        }

        public override void Update()
        {
            // Polled every frame, so the action completes on the first frame the controller is no
            // longer heading to its target.
            if (!_cameraController.IsMovingToTarget)
            {
                Finish();
            }
        }

        #region Xml

        public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
        {
            base.ReadXml(subtree, parent, stage);
            var localName = string.Empty;
            var value = string.Empty;

            try
            {
                subtree.MoveToContent();
                // Target is reset so that a coordinate element left out of the XML reads as 0.
                Target = new Vector2();
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    localName = subtree.Name;
                    subtree.Read();
                    value = subtree.Value;
                    switch (localName)
                    {
                        case "targetx":
                            // Invariant culture makes a value such as "1.5" parse the same way
                            // whatever the device locale.
                            Target.x = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "targety":
                            Target.y = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "charactertofollow":
                            CharacterToFollow = value;
                            break;
                        case "detachcamera":
                            DetachCamera = Convert.ToBoolean(value);
                            break;
                        // The "time" element is stored as the speed multiplier, not as a duration.
                        case "time":
                            Speed = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "donotwaitforfinish":
                            DoNotWaitForFinish = Convert.ToBoolean(value);
                            break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                Debug.LogErrorFormat("{0} {1}", localName, value);
            }
            return false;
        }

        #endregion
    }
}
