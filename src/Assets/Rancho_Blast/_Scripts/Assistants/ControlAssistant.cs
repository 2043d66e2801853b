/*
 * A static input gate shared by every instance, made of a nesting lock count, the external
 * InputTempLock and the swap flag that TapSlot reads.
 */
using UnityEngine;

namespace Match3Engine
{
    public partial class ControlAssistant : MonoBehaviour
    {
        public static ControlAssistant main;

        /// <summary>
        /// Any positive value locks input, whatever the count.
        /// </summary>
        public static int InputTempLock;

        private static int _lockCount;
        private static bool _swapLocked;

        private void Awake()
        {
            main = this;
        }

        private void OnDestroy()
        {
            if (main == this)
            {
                main = null;
            }
        }

        public static void LockInput()
        {
            _lockCount++;
        }

        public static void UnlockInput(bool force = false)
        {
            // Locks nest: two LockInput calls need two unlocks. The count never drops below 0, and
            // force clears it at once.
            _lockCount = force ? 0 : Mathf.Max(0, _lockCount - 1);
        }

        public static bool IsInputLocked()
        {
            return _lockCount > 0 || InputTempLock > 0;
        }

        public static void LockSwap()
        {
            _swapLocked = true;
        }

        public static void UnlockSwap()
        {
            _swapLocked = false;
        }
    }
}
