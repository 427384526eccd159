using System;
using UnityEngine;

namespace GALMEZA.Survival.Person.AnimatorEvents
{
    /// <summary>
    /// Watches the player's attack layer and reports each return to its default (empty) state, so
    /// an attack that was not followed by another can be reverted.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class AttackAnimatorEvents : MonoBehaviour
    {
        public static event Action OnDefaultStateEnter;

        [SerializeField] private int _layer = 2;
        [SerializeField] private string _defaultState = "Default";

        private Animator _animator;
        private bool _isInDefault;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        private void Update()
        {
            var isInDefault = _animator.GetCurrentAnimatorStateInfo(_layer).IsName(_defaultState);
            if (isInDefault && !_isInDefault)
            {
                OnDefaultStateEnter?.Invoke();
            }

            _isInDefault = isInDefault;
        }
    }
}
