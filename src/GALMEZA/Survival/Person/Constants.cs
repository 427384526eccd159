/*
 * Holds animator layer indices and animator parameter names as constants shared by code that
 * drives the animator.
 */
using UnityEngine;

namespace GALMEZA.Survival.Person
{
    public static class Constants
    {
        public static class AnimatorLayers
        {
            /// <summary>
            /// Index 0 is the animator's base layer.
            /// </summary>
            public const int MOVE_LAYER = 0;
            public const int FIST_LAYER = 1;
            public const int ATTACK_LAYER = 2;
        }
        public static class AnimatorParameters
        {
            /// <summary>
            /// These strings must match the controller's parameter names exactly.
            /// </summary>
            public const string IsAttack = "IsAttack";
            public const string IsAttackPaused = "IsAttackPaused";
            public const string IsAttackBreak = "IsAttackBreak";
        }
    }
}
