// Stand-in for the Control Freak 2 touch-input plug-in: an axis reads what the touch-control rig
// last set for it, 0 if unset.
using System.Collections.Generic;

namespace ControlFreak2
{
    public static class CF2Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string name) => axes.TryGetValue(name, out var value) ? value : 0f;

        // The rig's part.
        public static void SetAxis(string name, float value) => axes[name] = value;
    }
}
