using System;
using System.Collections.Generic;
using UnityEngine;

// The player's own view of the farm: where the camera stood, the texts the player typed (names), and (not written to the
// save) when the save was last synced.
[Serializable]
public class UserData : BaseData
{
    public Vector3 cameraPosition;
    public float cameraWidth;
    public float cameraHeight;
    public List<UserInput> userInput = new List<UserInput>();

    [NonSerialized]
    public long lastSaveTime;

    // A text the player typed (a name), by key.
    [Serializable]
    public struct UserInput
    {
        public string key;
        public string name;
    }

    public override void Update()
    {
        userInput = GameController.Instance.GetUserInputDict();
        var camera = CameraController.Instance;
        if (camera == null)
            return;

        cameraPosition = camera.transform.position;
        cameraWidth = camera.cameraVisibleRect.width;
        cameraHeight = camera.cameraVisibleRect.height;
    }

    public override void Apply()
    {
        GameController.Instance.SetUserInputDict(userInput);
    }
}
