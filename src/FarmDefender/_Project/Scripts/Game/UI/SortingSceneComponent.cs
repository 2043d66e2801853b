/*
 * Editor context-menu tool that gathers every child transform under this object, including
 * inactive ones, by whether it has a SpriteRenderer, MeshRenderer or ParticleSystem. It records a
 * world-space ChildInfo snapshot for each group. It then pulls large local z values of sprite and
 * mesh objects into a narrow band near 40. Particle objects and the remaining transforms are
 * collected but keep their positions.
 */
using UnityEngine;

public class SortingSceneComponent : MonoBehaviour
{
    /// <summary>
    /// Snapshot of a transform's world rotation as Euler angles, world position and lossy scale. It
    /// is taken before any z change.
    /// </summary>
    [System.Serializable]
    public struct ChildInfo
    {
        public Vector3 rotation;
        public Vector3 position;
        public Vector3 scale;
        public ChildInfo(Transform from)
        {
            rotation = from.rotation.eulerAngles;
            position = from.position;
            scale = from.lossyScale;
        }
    }

    /// <summary>
    /// These lists are refilled from scratch on each ResetLayer call, so repeated runs do not
    /// accumulate entries.
    /// </summary>
    System.Collections.Generic.List<Transform> objectsWithSprite;
    System.Collections.Generic.List<Transform> objectsWithMesh;
    System.Collections.Generic.List<Transform> objectsWithParticles;
    System.Collections.Generic.List<Transform> parents;

    /// <summary>
    /// Running this again re-applies the rule to already moved objects. A z of 41.2 is not above
    /// 80, so it stays put.
    /// </summary>
    [ContextMenu("ResetLayer")]
    public void ResetLayer()
    {
        objectsWithSprite = new System.Collections.Generic.List<Transform>();
        objectsWithMesh = new System.Collections.Generic.List<Transform>();
        objectsWithParticles = new System.Collections.Generic.List<Transform>();
        parents = new System.Collections.Generic.List<Transform>();

        // The true argument includes inactive children. The root object itself is also returned if
        // it has the component.
        SpriteRenderer[] spritesComponents = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        foreach(SpriteRenderer sp in spritesComponents)
            objectsWithSprite.Add(sp.transform);

        MeshRenderer[] meshComponents = gameObject.GetComponentsInChildren<MeshRenderer>(true);
        foreach (MeshRenderer mesh in meshComponents)
            objectsWithMesh.Add(mesh.transform);

        ParticleSystem[] particlesComponents = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem par in particlesComponents)
            objectsWithParticles.Add(par.transform);

        Transform[] allTransformComponents = gameObject.GetComponentsInChildren<Transform>(true);
        foreach (Transform transformSingle in allTransformComponents)
        {
            // Only transforms with none of the three components go into parents.
            if (transformSingle.GetComponent<SpriteRenderer>() == null && transformSingle.GetComponent<MeshRenderer>() == null && transformSingle.GetComponent<ParticleSystem>() == null)
            {
                parents.Add(transformSingle);
            }
        }

        System.Collections.Generic.List<ChildInfo> allSprites = new System.Collections.Generic.List<ChildInfo>();
        System.Collections.Generic.List<ChildInfo> allMeshes = new System.Collections.Generic.List<ChildInfo>();
        System.Collections.Generic.List<ChildInfo> allParticles = new System.Collections.Generic.List<ChildInfo>();

        foreach (Transform sprite in objectsWithSprite)
            allSprites.Add(new ChildInfo(sprite));

        foreach (Transform mesh in objectsWithMesh)
            allMeshes.Add(new ChildInfo(mesh));

        foreach (Transform particle in objectsWithParticles)
            allParticles.Add(new ChildInfo(particle));

        // The local rotation is stored, cleared and restored around the position change, so each
        // object ends with its original rotation.
        foreach (Transform sprite in objectsWithSprite)
        {
            Vector3 rotationTemp = sprite.localEulerAngles;
            sprite.localEulerAngles = new Vector3(0f, 0f, 0f);
            float newZ = sprite.transform.localPosition.z;
            // Values above 80 map to 40 + z/100. For example, 120 becomes 41.2 and 500 becomes 45.
            // The order among remapped objects is kept, but they now sit nearer than any object
            // with z between about 41 and 80.
            if (newZ > 80)
            {
                newZ = 40 + newZ / 100;
            }
            sprite.localPosition = new Vector3(sprite.transform.localPosition.x, sprite.transform.localPosition.y, newZ);
            sprite.localEulerAngles = rotationTemp;
        }
        // Mesh objects get the same z remap as sprites.
        foreach (Transform mesh in objectsWithMesh)
        {
            Vector3 rotationTemp = mesh.localEulerAngles;
            mesh.localEulerAngles = new Vector3(0f, 0f, 0f);
            float newZ = mesh.transform.localPosition.z;
            if (newZ > 80)
            {
                newZ = 40 + newZ / 100;
            }
            mesh.localPosition = new Vector3(mesh.transform.localPosition.x, mesh.transform.localPosition.y, newZ);
            mesh.localEulerAngles = rotationTemp;
        }
    }
}
