// Stand-in for spine-unity (Spine.Unity): skeleton components that keep their animation state and advance it each frame.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    /// <summary>
    /// SkeletonRenderer.Initialize has an empty body here, so no skeleton or mesh is built from
    /// skeletonDataAsset as spine-unity does. SkeletonAnimation creates its AnimationState even
    /// when no data asset is set.
    /// </summary>
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        public virtual void Initialize(bool overwrite)
        {
        }

        private void Awake()
        {
            Initialize(false);
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [SerializeField]
        private string _animationName = "";

        public bool loop;

        public float timeScale = 1f;

        public AnimationState state;

        public AnimationState AnimationState
        {
            get { return state; }
        }

        public string AnimationName
        {
            get
            {
                var entry = state == null ? null : state.GetCurrent(0);
                return entry == null ? _animationName : entry.Animation.Name;
            }
            set
            {
                if (_animationName == value)
                {
                    return;
                }
                _animationName = value;
                if (state == null)
                {
                    return;
                }
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTrack(0);
                }
                else
                {
                    state.SetAnimation(0, value, loop);
                }
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (state != null && !overwrite)
            {
                return;
            }
            state = new AnimationState();
            if (!string.IsNullOrEmpty(_animationName))
            {
                state.SetAnimation(0, _animationName, loop);
            }
        }

        private void Update()
        {
            Update(Time.deltaTime);
        }

        public void Update(float deltaTime)
        {
            if (state != null)
            {
                state.Update(deltaTime * timeScale);
            }
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public AnimationState AnimationState { get; private set; }

        private void Awake()
        {
            AnimationState = new AnimationState();
        }

        private void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }
}
