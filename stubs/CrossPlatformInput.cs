// Stand-in for the engine's cross-platform input helpers (UnityStandardAssets.CrossPlatformInput):
// no device is read; the host sets each axis in place of a mouse or touch.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;

        public static void SetAxis(string name, float value) => axes[name] = value;
    }
}
