/*
 * Asset created from the editor menu that holds the business nodes; SetBusinessItems turns each
 * node into an item.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Business
{
    [CreateAssetMenu(menuName = "BusinessPackSettings")]
    public class BusinessPackSettings : ScriptableObject
    {
        public int weight;
        public List<BusinessNode> businessList = new List<BusinessNode>();

        public string businessName = "Business";

        public void SetBusinessItems(List<BusinessItem> list)
        {
            // Appends without clearing, one item per node in list order; LoadItemsList passes an
            // empty list.
            foreach (var node in businessList)
                list.Add(node.GetBuilding());
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log(list);
        }
    }
}
