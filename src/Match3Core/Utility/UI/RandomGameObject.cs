using UnityEngine;

// Shows one of its child objects, picked at random.
public class RandomGameObject : MonoBehaviour
{
    public void SetRandom()
    {
        HideAll();
        if (transform.childCount > 0)
        {
            transform.GetChild(Random.Range(0, transform.childCount)).gameObject.SetActive(true);
        }
    }

    public void HideAll()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }
}
