/*
 * The scene object of one business. It shows the one skin GameObject chosen by the item's level,
 * colored by state, and binds itself to a BuildZone. BuildManager and UIBuildPanel switch it
 * between hidden, transparent preview and visible while placing it.
 */
using UnityEngine;

namespace Business
{
    public class BusinessBuilding : MonoBehaviour
    {
        public enum State
        {
            Disable = 0,
            Transperent = 1,
            Visible = 2
        }

        public BuildZone buildZone;
        public BusinessItem item;

        public State state = State.Disable;

        public GameObject[] buildingSkins;

        public Transform buildingObject;

        public Vector3 incomeBtnOffset;

        private void Start()
        {
           
            buildingObject = transform;
            
        }

        public void Disable()
        {
            // Hides every skin without calling ChangeState, so the skin colors keep their last
            // values.
            state = State.Disable;
            foreach (var s in buildingSkins)
            {
                s.SetActive(false);
            }
        }

        public void SetTransperent()
        {
            state = State.Transperent;
            UpdateSkin();
        }

        public void SetVisible()
        {
            state = State.Visible;
            UpdateSkin();
        }

        public void UpdateSkin()
        {
            foreach (var s in buildingSkins)
            {
                s.SetActive(false);
            }

            // Levels past the last skin reuse it: with 3 skins and level 5, skin index 2 is shown.
            if (item.level >= buildingSkins.Length)
            {
                buildingSkins[buildingSkins.Length - 1].SetActive(true);
                buildingSkins[buildingSkins.Length - 1].GetComponent<BusinessBuildingSkin>().ChangeState(state);
            }
            else
            {
                buildingSkins[item.level].SetActive(true);
                buildingSkins[item.level].GetComponent<BusinessBuildingSkin>().ChangeState(state);
            }
        }

        public void SetBuildZone(BuildZone bz)
        {
            // The zone left behind is freed first, so clicking from zone to zone during placement
            // releases each one.
            if (buildZone != null)
            {
                buildZone.empty = true;
                buildZone = null;
            }

            buildZone = bz;
            buildZone.SetDefault();
            buildZone.empty = false;
            buildingObject.position = bz.transform.position;
            // The stored id lets BuildManager.loadBuildings restore the building onto this zone.
            item.buildZoneID = bz.id;
        }
    }
}
