// Stand-in for Unity's ad service (UnityEngine.Advertisements): an ad is shown at once, printed, and watched to the end.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static void Show(string placementId, ShowOptions options) {
			Console.WriteLine("Ad shown for placement " + (placementId ?? "default"));
			options.resultCallback(ShowResult.Finished);
		}
	}
}
