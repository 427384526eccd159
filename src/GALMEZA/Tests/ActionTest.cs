/*
 * Logs which static handlers run after one event field is reassigned to another and a third is
 * added to the second.
 */
using UnityEngine;

namespace GALMEZA.Tests
{
    public class ActionTest : MonoBehaviour
    {
        public static event System.Action _act1 = ()=> { Debug.Log("act1"); };
        public static event System.Action _act2 = ()=> { Debug.Log("act2"); };
        public static event System.Action _act3 = ()=> { Debug.Log("act3"); };

        public void OnEnable()
        {
            _act1 = _act2;
        }

        [ContextMenu("Call")]
        public void Call()
        {
            // Assignment copies the current delegate, so the later += on _act2 does not reach
            // _act1. Call therefore logs act2, then act2 and act3.
            _act1 = _act2;
            _act2 += _act3;

            Debug.Log("|ACT 1|");
            _act1?.Invoke();

            Debug.Log("|ACT 2|");
            _act2?.Invoke();
        }
    }
}
