using CharacterSystem;
using UnityEngine;

/// <summary>
/// Объект с анимацией, от которого наследуются все классы, который совершают функциональную работу и имеют анимации
/// </summary>
[RequireComponent(typeof(CharacterAnimatorController))]
public class AnimationObject : MonoBehaviour
{
    public string ObjectName;
    public CharacterAnimatorController AnimController;
    public MovementController MovementController;

    /// <summary>
    /// Subclasses that override Awake must call base, or the component references stay unset.
    /// </summary>
    protected virtual void Awake()
    {
        AnimController = this.GetComponent<CharacterAnimatorController>();
        // MovementController is not required, so this field can be null.
        MovementController = this.GetComponent<MovementController>();
    }

    private void Start()
    {
        // Registration runs in Start, after every Awake, and is skipped when no GameController
        // instance exists.
        if (MonoSingleton<GameController>.Instance != null)
        {
            MonoSingleton<GameController>.Instance.AddAnimationObject(this);
        }
    }
}
