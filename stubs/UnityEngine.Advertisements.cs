// Stand-in for Unity's ad service (namespace UnityEngine.Advertisements): there is no ad to show
// here, so the service is ready once initialised and every Show finishes at once.
using System;

namespace UnityEngine.Advertisements {

	public enum ShowResult { Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static bool initialized;

		public static void Initialize(string gameId, bool testMode) {
			initialized = true;
		}

		public static bool isReady() {
			return initialized;
		}

		public static void Show(string placementId, ShowOptions options) {
			options.resultCallback(ShowResult.Finished);
		}
	}
}
