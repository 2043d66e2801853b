/*
 * Task panel that lists a level's tasks and plays a character emotion. SetData first plays a
 * random default emotion and rebuilds one item per dictionary entry. For each entry it passes the
 * chip ID to the emotion controller. The controller walks its special emotions in order. The first
 * one whose ID list holds the chip hides the default emotion and plays, and the ones checked
 * before it are hidden. Tapping the panel hides it through the HUD.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITaskPanelWindow : UIBaseWindow
{
    [Serializable]
    public class SpecialEmotionController
    {
        [Serializable]
        public class SpecialEmotion
        {
            [SerializeField] protected RandomGameObject emotionController;
            [SerializeField] protected List<int> conditionChipIDs = new List<int>();
            
            public bool CanDoEmotion(int id)
            {
                return conditionChipIDs.Contains(id);
            }

            /// <summary>
            /// The id is not used here; a random object of the controller is shown.
            /// </summary>
            public void DoEmotion(int id)
            {
                emotionController.SetRandom();
            }
            
            public void Hide()
            {
                emotionController.HideAll();
            }
        }
        
        [SerializeField] protected RandomGameObject defaultEmotion;
        
        [SerializeField]protected List<SpecialEmotion> specialEmotions = new List<SpecialEmotion>();
        public void DoEmotion(int id, bool setDefault = false)
        {            
            // Without a match and without setDefault nothing changes. For example, lists {3} and
            // {5} with id 7 leave the current emotion as it was.
            if (!setDefault && !specialEmotions.Exists(e => e.CanDoEmotion(id))) return;
            for (int i = 0; i < specialEmotions.Count; i++)
            {
                var emotion = specialEmotions[i];
                // Emotions after the first match are not visited, so they are not hidden.
                if (emotion.CanDoEmotion(id))
                {
                    defaultEmotion.HideAll();
                    emotion.DoEmotion(id);
                    return;
                }
                else
                {
                    emotion.Hide();
                }
            }

            // Reached only when no special emotion matched.
            if (setDefault)
            {
                DoDefaultEmotion();
            }
        }

        public void DoDefaultEmotion()
        {
            defaultEmotion.SetRandom();
        }
    }
    
    public Transform LevelTasks;
    public GameObject TaskInfoTemplate;
    public SpecialEmotionController emotionController;

    public void SetData(Dictionary<string, KeyValuePair<int, int>> desc)
    {
        // A null dictionary leaves the panel as it was, including the old items and emotion.
        if (desc == null)
        {
            return;
        }
        
        emotionController.DoDefaultEmotion();
            
        foreach (Transform t in LevelTasks)
            Destroy(t.gameObject);

        foreach (var task in desc)
        {
            var item = Instantiate(TaskInfoTemplate, LevelTasks, false);
            var t = item.GetComponent<UICollectTaskInfo>();
            t.SetIcon(task.Value.Key);
            // Key is the icon id and Value the count. An entry of (12, 4) shows icon 12 with the
            // text " x 4 ".
            t.SetData(" x " + task.Value.Value + " ", task.Value.Value);
            // Runs once per task, so the last task with a matching special emotion decides what
            // stays shown.
            emotionController.DoEmotion(task.Value.Key);
        }
    }

    public void OnTapAction()
    {
        HUDController.HideTaskPanel();
    }
}
