/*
 * Save record of one character: its name, prefab and idle flag, plus its position and rotation.
 * The position and rotation are kept as six private floats under short keys, and
 * CharacterSaveItemSerializer handles them as its type serializer.
 */
using GameDevWare.Serialization;
using UnityEngine;

[TypeSerializer(typeof(CharacterSaveItemSerializer))]
public class CharacterSaveItem
{
    [ExtendedDataMember("name")]
    public string Name { get; set; }

    [ExtendedDataMember("prefab")]
    public string PrefabName { get; set; }

    [ExtendedDataMember("idle")]
    public bool IdleEnabled { get; set; }

    [ExtendedDataMember("px")]
    private float PositionX { get; set; }

    [ExtendedDataMember("py")]
    private float PositionY { get; set; }

    [ExtendedDataMember("pz")]
    private float PositionZ { get; set; }

    [ExtendedDataMember("rx")]
    private float RotationX { get; set; }

    [ExtendedDataMember("ry")]
    private float RotationY { get; set; }

    [ExtendedDataMember("rz")]
    private float RotationZ { get; set; }

    /// <summary>
    /// Splits the vector into the three private floats, since the record stores plain numbers
    /// rather than a Vector3.
    /// </summary>
    public void SetPosition(Vector3 position)
    {
        PositionX = position.x;
        PositionY = position.y;
        PositionZ = position.z;
    }

    /// <summary>
    /// A vector (0, 90, 0) is stored as rx 0, ry 90, rz 0.
    /// </summary>
    public void SetRotation(Vector3 rotation)
    {
        RotationX = rotation.x;
        RotationY = rotation.y;
        RotationZ = rotation.z;
    }
}
