using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.Person.UI
{
    /// <summary>
    /// Flashes the graphic on this object: Call sets the tint colour and fades back to the
    /// graphic's own colour over the duration.
    /// </summary>
    [RequireComponent(typeof(Graphic))]
    public class GraphicTint : MonoBehaviour
    {
        [SerializeField] private Color _tintColor = Color.red;
        [SerializeField] private float _duration = 0.5f;

        private Graphic _graphic;
        private Color _defaultColor;
        private IEnumerator _tint;

        private void Awake()
        {
            _graphic = GetComponent<Graphic>();
            _defaultColor = _graphic.color;
        }

        /// <summary>
        /// A call during a running flash is ignored.
        /// </summary>
        public void Call()
        {
            if (_tint != null || !isActiveAndEnabled)
            {
                return;
            }

            _tint = Tint();
            StartCoroutine(_tint);
        }

        private IEnumerator Tint()
        {
            var time = 0f;
            while (time < _duration)
            {
                _graphic.color = Color.Lerp(_tintColor, _defaultColor, time / _duration);
                time += Time.deltaTime;
                yield return null;
            }

            _graphic.color = _defaultColor;
            _tint = null;
        }

        private void OnDisable()
        {
            if (_tint == null)
            {
                return;
            }

            StopCoroutine(_tint);
            _tint = null;
            _graphic.color = _defaultColor;
        }
    }
}
