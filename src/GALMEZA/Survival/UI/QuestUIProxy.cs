/*
 * Lets UI events show or hide the quest window's root object with a single bool call.
 */
using UnityEngine;

namespace GALMEZA.Survival.UI
{
    public class QuestUIProxy : MonoBehaviour {
        [SerializeField]private GameObject _questRoot;
        public void SetWindowState(bool isActive) => _questRoot.SetActive(isActive);
        
    }
}
