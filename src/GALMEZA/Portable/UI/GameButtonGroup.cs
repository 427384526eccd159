/*
 * Keeps a set of GameButtons of which at most one is on. Each button's OnClick is routed to
 * SetActiveToggle, which turns on the matching button and turns off the rest. Buttons come from
 * the inspector list at Awake, or later from Init and Add.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GALMEZA.Portable.UI
{
    /// <summary>
    /// Radio group: a clicked button, or the one passed to SetActiveToggle, is turned on and the others off.
    /// </summary>
    public class GameButtonGroup : MonoBehaviour
    {
        [SerializeField] private List<GameButton> _buttons = new List<GameButton>();

        private void Awake()
        {
            foreach (var button in _buttons.Where(x => x))
            {
                Listen(button);
            }
        }

        /// <summary>
        /// Replaces the group's buttons.
        /// </summary>
        public void Init(IEnumerable<GameButton> buttons)
        {
            // Unsubscribes the old buttons first, so a button dropped from the group no longer
            // switches it.
            foreach (var button in _buttons.Where(x => x))
            {
                button.OnClick -= SetActiveToggle;
            }
            // Null or destroyed buttons are skipped, and duplicates are kept once.
            _buttons = buttons.Where(x => x).Distinct().ToList();
            foreach (var button in _buttons)
            {
                Listen(button);
            }
        }

        public void Add(GameButton button)
        {
            if (!button || _buttons.Contains(button))
            {
                return;
            }
            _buttons.Add(button);
            Listen(button);
        }

        public void SetActiveToggle(GameButton active)
        {
            foreach (var button in _buttons.Where(x => x))
            {
                button.state = button == active;
            }
        }

        /// <summary>
        /// Turns every button off.
        /// </summary>
        public void Clear()
        {
            SetActiveToggle(null);
        }

        private void Listen(GameButton button)
        {
            // Removing before adding leaves one subscription, even for a button already listened
            // to in Awake.
            button.OnClick -= SetActiveToggle;
            button.OnClick += SetActiveToggle;
        }
    }
}
