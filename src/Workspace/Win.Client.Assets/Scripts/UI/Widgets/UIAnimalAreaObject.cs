/*
 * Shows one journal animal area in the area list: its name, level progress and lock state, with a
 * button that opens the area through parentContainer. When an origin is set, the controller's
 * stored data for that area is read into data. Levels are then synced between the two, and the
 * view is redrawn.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAnimalAreaObject : UIObject<JournalAnimalArea>
{
        public UIAnimalAreaContainer parentContainer;
        public Image photoImage;
        public Image lockedPhotoImage;
        public TMP_Text textElement;
        public TMP_Text progressElement;
        public Slider progressSlider;
        public Button button;

        public AnimalAreaData data;

        // Unity Methods

        private void Start()
        {

        }


        protected override void OnOriginSet()
        {
                if (GameController.Instance.AnimalAreaController.TryGetData(Origin.Id, out data))
                {
                        // The current level comes from the controller data, and the max level
                        // comes from the journal area.
                        Origin.CurrentLevel = data.currentLevel;
                        data.maxLevel = Origin.MaxLevels;
                }

                UpdateImage();
        }

        public void UpdateImage()
        {
                // A locked area shows its unavailable name, hides the progress bar, shows the
                // locked photo if one is assigned, and cannot be clicked.
                this.textElement.text = !Origin.Unlocked ? Origin.UnavailableName : Origin.LocalizedName;
                // Progress is a percentage on a 0 to 100 scale, so level 3 of 4 gives 75.
                this.progressSlider.value = (float)Origin.CurrentLevel / (float)Origin.MaxLevels * 100;
                this.progressElement.text = $"{Origin.CurrentLevel} / {Origin.MaxLevels}";
                this.progressSlider.gameObject.SetActive(Origin.Unlocked);

                if (lockedPhotoImage)
                {
                        lockedPhotoImage.gameObject.SetActive(!Origin.Unlocked);
                }

                button.interactable = Origin.Unlocked;
        }

        public void OnChoise()
        {
                parentContainer.OnChoiseArea(Origin.Id);
        }
}
