/*
 * Eases the camera each frame toward a goal point, taken from the target transform (optionally
 * clamped, plus Offset) or from SetFocus, then pulled back along its forward axis by the height
 * value.
 */
using GALMEZA.Reusable;
using UnityEngine;
using GALMEZA.Patterns;

namespace Controllers.Other_Controllers
{
    public class CameraTarget : MonoBehaviour
    {
        private Transform _transform = default;

        [SerializeField]
        private Transform _target = default;

        public Vector3 Offset = Vector3.zero;

        public RangedFloatValue Hieght = new RangedFloatValue(0, 1, 100);

        public float LerpSpeed = 10;

        [Header("Clamp")]
        public bool Clamp = false;

        public Vector3 ClampRoot = new Vector3(100, 0, 100);

        public Vector3 ClampSize = new Vector3(2800, 10000, 1800);

        private Vector3 NeedPosition = new Vector3(1150, 1400, 700);

        void Awake()
            => this._transform = this.transform;

        /// <summary>
        /// Keeps the goal's current height; when _target is set, the next Update overwrites this.
        /// </summary>
        public void SetFocus(Vector3 target) {
            this.NeedPosition.x = target.x;
            this.NeedPosition.z = target.z;
        }

        public void Update() {
            if (this._target) {
                this.NeedPosition = this.Clamp == true ? this._target.position.Clamp(this.ClampRoot, this.ClampSize) : this._target.position;
                this.NeedPosition += this.Offset;
            }

            // Scaling by Vector3.one leaves the point unchanged; e.g. a height of 10 puts the
            // camera 10 units behind it along forward.
            Vector3 newpos = Vector3.Scale(this.NeedPosition, Vector3.one) - this._transform.forward * this.Hieght.CurrentValue;

            this._transform.position = Vector3.Lerp(transform.position, newpos, Time.deltaTime * this.LerpSpeed);
        }
    }
}
