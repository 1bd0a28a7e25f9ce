/*
 * Shows a Unity Ads placement, but only while the saved player flag allows ads. GameManager
 * reaches it through the static instance set in Start.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour {
	public string zoneId;
	public static AdManager ads;

	private void Start () {
		ads = this;
	}

	public void ShowAdPlacement() {
		// Skipped once the ads flag is false, which the remove-ads purchase sets.
		if(PlayerInfo.info.ads) {
			// An empty zone id is passed as null instead.
			if(string.IsNullOrEmpty(zoneId))
				zoneId = null;
			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResult;
			Advertisement.Show(zoneId, options);
		}
	}

	void HandleShowResult(ShowResult result) {
		switch(result) {
		case ShowResult.Finished:
			break;
		case ShowResult.Skipped:
			break;
		case ShowResult.Failed:
			break;
		}
	}
}
