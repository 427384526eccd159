// Stand-in for CnControls' CnInputManager: virtual axes and buttons, set by the host instead of touch controls.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, int> _pressFrames = new Dictionary<string, int>();
        private static readonly Dictionary<string, Vector3> _pressPositions = new Dictionary<string, Vector3>();

        public static float GetAxis(string axisName)
        {
            return _axes.TryGetValue(axisName, out var value) ? value : 0f;
        }

        public static bool GetButton(string buttonName)
        {
            return PressedOn(buttonName, Time.frameCount);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return PressedOn(buttonName, Time.frameCount);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return PressedOn(buttonName, Time.frameCount - 1);
        }

        public static Vector3 GetButtonPossition(string buttonName)
        {
            return _pressPositions.TryGetValue(buttonName, out var position) ? position : Vector3.zero;
        }

        /// <summary>Host side: the axis keeps this value until it is set again (a held joystick).</summary>
        public static void SetAxis(string axisName, float value)
        {
            _axes[axisName] = value;
        }

        /// <summary>Host side: a tap. Down and held during the next frame, Up the frame after.</summary>
        public static void PressButton(string buttonName, Vector3 position = default(Vector3))
        {
            _pressFrames[buttonName] = Time.frameCount + 1;
            _pressPositions[buttonName] = position;
        }

        /// <summary>Lets go of every axis and button, as a new process starts with none (Engine.Reset).</summary>
        internal static void Reset()
        {
            _axes.Clear();
            _pressFrames.Clear();
            _pressPositions.Clear();
        }

        private static bool PressedOn(string buttonName, int frame)
        {
            return _pressFrames.TryGetValue(buttonName, out var pressed) && pressed == frame;
        }
    }
}
