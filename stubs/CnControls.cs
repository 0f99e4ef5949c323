// Stand-in for CN Controls' input manager: the host's on-screen sticks hold the axes.
using System.Collections.Generic;

namespace CnControls
{
    public static class CnInputManager
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Where the host's stick holds an axis (HorizontalLeft, VerticalLeft, HorizontalRight, VerticalRight).</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
    }
}
