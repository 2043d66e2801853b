using UnityEngine;

namespace com.galdano
{
    /// <summary>
    /// Simple rotates a cloud around a given point by a speed picked at random within bounds,
    /// keeping the cloud itself unrotated.
    /// </summary>
    public class CloudController : MonoBehaviour
    {
        [SerializeField] private Transform _rotateAround;
        [SerializeField] private float _minSpeed;
        [SerializeField] private float _maxSpeed;
        private float _speed;

        private void Start()
        {
            _speed = Random.Range(_minSpeed, _maxSpeed);
        }

        private void Update()
        {
            // Orbits _speed degrees per frame around the pivot.
            transform.RotateAround(_rotateAround.position, transform.forward, _speed);
        }

        private void LateUpdate()
        {
            // Runs after Update, so the orbit changes the position while the cloud's own rotation
            // stays zero.
            transform.localEulerAngles = Vector3.zero;
        }
    }
}
