/*
 * An effect stretched between two transforms: it sits at the start, turns toward the end and
 * scales its x by their distance, refreshed every LateUpdate while both ends exist. Its Spawn
 * cancels the base auto-despawn, so it stays until Fade drops the ends, freezing it where it is,
 * and despawns it after fadeDuration.
 */
using UnityEngine;

namespace Match3Engine
{
    public class SmoothLightning : EffectBase
    {
        public float fadeDuration = 0.3f;

        private Transform _from;
        private Transform _to;

        public SmoothLightning Spawn(Transform parent, Transform from, Transform to)
        {
            _from = from;
            _to = to;
            Spawn(parent, from != null ? from.position : Vector3.zero);
            CancelInvoke("Despawn");
            Follow();
            return this;
        }

        private void LateUpdate()
        {
            Follow();
        }

        private void Follow()
        {
            if (_from == null || _to == null)
            {
                return;
            }
            var start = _from.position;
            var end = _to.position;
            transform.position = start;
            var dir = end - start;
            transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
            // For example, start (0,0) and end (3,4) give an angle of about 53.13 degrees and an x
            // scale of 5.
            transform.localScale = new Vector3(dir.magnitude, 1f, 1f);
        }

        public void Fade()
        {
            _from = null;
            _to = null;
            Invoke("Despawn", fadeDuration);
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            _from = null;
            _to = null;
            transform.localScale = Vector3.one;
        }
    }
}
