// Stands in for Unity Ads 1.x: a supported ad service, ready once initialised, whose shown ads finish.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static bool initialized;

		/// <summary>
		/// Always true here; Unity Ads gives false on unsupported platforms.
		/// </summary>
		public static bool isSupported { get { return true; } }

		public static void Initialize(string appId, bool testMode = false) {
			initialized = true;
		}

		public static bool IsReady(string zoneId = null) {
			return initialized;
		}

		public static void Show(string zoneId = null, ShowOptions options = null) {
			if (initialized)
				Debug.Log("Unity Ads shows an ad" + (zoneId == null ? "" : " of zone " + zoneId));
			if (options != null && options.resultCallback != null)
				options.resultCallback(initialized ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
