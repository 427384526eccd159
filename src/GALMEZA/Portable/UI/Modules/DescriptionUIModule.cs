using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Portable.UI.Modules
{
    /// <summary>
    /// Second text line of a slot.
    /// </summary>
    public class DescriptionUIModule : MonoBehaviour
    {
        [SerializeField] private Text _description;

        public void SetDescription(string text)
        {
            if (_description)
            {
                _description.text = text;
            }
        }
    }
}
