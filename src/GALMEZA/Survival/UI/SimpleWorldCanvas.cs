using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.UI
{
    /// <summary>
    /// A small canvas in the world, above a plant or tree, with a text and a fill bar; it keeps
    /// facing the camera it was given.
    /// </summary>
    public class SimpleWorldCanvas : MonoBehaviour
    {
        [SerializeField] private Canvas _canvas;
        [SerializeField] private Text _text;
        [SerializeField] private Image _fillImage;

        private Camera _camera;

        public void Init(Camera camera)
        {
            _camera = camera;
            _canvas.worldCamera = camera;
        }

        public void SetText(string text)
        {
            _text.text = text;
        }

        public void SetFill(float value)
        {
            _fillImage.fillAmount = value;
        }

        private void LateUpdate()
        {
            if (_camera)
            {
                transform.rotation = _camera.transform.rotation;
            }
        }
    }
}
