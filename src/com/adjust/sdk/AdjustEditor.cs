/*
 * Implements IAdjust with methods that do nothing, except isEnabled, which always returns false,
 * so calls through the interface have no effect.
 */
using UnityEngine;

namespace com.adjust.sdk {
	public class AdjustEditor : IAdjust {
		public void start(AdjustConfig adjustConfig) {}

		public void trackEvent(AdjustEvent adjustEvent) {}

		public void setEnabled(bool enabled) {}

		public bool isEnabled() {
			return false;
		}

		public void onPause() {}

		public void onResume() {}

		public void setOfflineMode(bool enabled) {}
	}
}
