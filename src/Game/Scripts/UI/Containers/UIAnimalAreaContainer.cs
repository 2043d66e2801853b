/*
 * Lists the journal's animal areas as pooled UI objects and switches between that list and the
 * quest journal of one chosen area. UpdateContainer creates a UI object for each area not yet
 * shown, refreshes every one and points it back at this container. A click on an area object calls
 * OnChoiseArea, which looks the area up in AnimalAreaController, makes it the active data and
 * swaps the list for the journal. currentKey remembers the open area so a later UpdateContainer
 * reopens it, and the exit methods clear it.
 */
using System.Collections.Generic;

public class UIAnimalAreaContainer : UIContainerWithPool<UIAnimalAreaObject, JournalAnimalArea>
{
        public UIQuestAnimalJournal animalJournal;
        public string currentKey;
        
        // Unity Methods

        private void Start()
        {

        }

        // Our Methods

        protected override string GetKey(JournalAnimalArea origin) 
        {
                return origin.Id;
        }

        public void UpdateContainer()
        {
                IEnumerable<JournalAnimalArea> animalAreas = GameController.Instance.Journal.GetAllJournalAnimalAreas();

                foreach (JournalAnimalArea animalArea in animalAreas)
                {
                        // Contains is checked first because the base Add throws on a key that is
                        // already registered, so areas already shown are only refreshed.
                        if (!Contains(animalArea))
                        {
                                Add(animalArea);
                        }

                        GetByOrigin(animalArea).UpdateImage();
                        // This is set on every pass, so objects created by earlier passes also
                        // point at this container.
                        GetByOrigin(animalArea).parentContainer = this;
                }

                // This reopens the area that was open before the refresh; with an empty key the
                // list stays shown.
                if (!string.IsNullOrEmpty(currentKey))
                {
                        OnChoiseArea(currentKey);
                }
        }

        public void OnExitFromAnimalQuestJournal()
        {
                GameController.Instance.AnimalAreaController.activeData = null;
                this.currentKey = string.Empty;
                this.animalJournal.SetActive(false);
                this.gameObject.SetActive(false);
        }

        public void OnReturnFromQuestJournal()
        {
                // The full exit runs first and hides this list too, so the list is switched back
                // on afterwards and the player lands on the area list.
                OnExitFromAnimalQuestJournal();

                this.animalJournal.gameObject.SetActive(false);
                this.gameObject.SetActive(true);
        }

        public void OnChoiseArea(string key)
        {
                // An unknown key leaves everything unchanged, including currentKey and the active
                // data.
                if (!GameController.Instance.AnimalAreaController.TryGetData(key, out AnimalAreaData data))
                {
                        return;
                }

                GameController.Instance.AnimalAreaController.activeData = data;
                this.animalJournal.gameObject.SetActive(true);
                this.gameObject.SetActive(false);
                this.animalJournal.AnimalArea = data;
                this.animalJournal.SetActive(true);
                this.animalJournal.UpdateQuests();
                this.currentKey = key;
        }
}
