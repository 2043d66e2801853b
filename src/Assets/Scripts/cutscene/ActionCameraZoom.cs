/*
 * Cutscene action that zooms the shared camera to zoomValue. With immediately set, it zooms and
 * finishes inside Start. Otherwise it starts a gradual zoom and finishes on the first Update where
 * the controller reports it is no longer zooming. ReadXml sets the zoom value, the immediately
 * flag and the wait flag from child elements.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionCameraZoom : ActionBase
    {
        /// <summary>
        /// Target zoom passed unchanged to the camera controller; ReadXml parses it with invariant
        /// culture.
        /// </summary>
        public float zoomValue = 0;
        public bool immediately = false;

        private CameraController _cameraController;

        public override void Start()
        {
            base.Start();
            _cameraController = CameraController.Instance;

            if (_cameraController == null)
            {
                Debug.LogError("[ActionCameraZoom.Start] CameraController.Instance is null!");
                Finish();
                return;
            }

            // The immediate path completes in the same frame, so Update has no work in that case.
            if (immediately)
            {
                _cameraController.ZoomCameraImmediately(zoomValue);
                Finish();
            }
            else
            {
                _cameraController.ZoomCamera(zoomValue);
            }
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            // Completion is detected by polling the controller's IsZooming flag each frame.
            if (!_cameraController.IsZooming)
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
                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    localName = subtree.Name;
                    // After each element, one more Read reaches its text node; element names not
                    // listed in the switch are skipped.
                    subtree.Read();
                    value = subtree.Value;
                    switch (localName)
                    {
                        case "zoomvalue":
                            zoomValue = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        case "immediately":
                            immediately = Convert.ToBoolean(value);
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
                // The exception message, element name and value are written as one log line, and
                // the method then returns false.
                Debug.LogErrorFormat("Error {0}: {1} {2}", ex.Message, localName, value);
            }
            return false;
        }

        #endregion
    }
}
