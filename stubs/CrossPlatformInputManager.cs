// Stand-in for the Standard Assets' CrossPlatformInputManager: virtual axes that on-screen controls set
// and the scripts read.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput {
	public static class CrossPlatformInputManager {
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static void SetAxis(string name, float value) { axes[name] = value; }

		public static float GetAxis(string name) {
			float value;
			return axes.TryGetValue(name, out value) ? value : 0;
		}
	}
}
