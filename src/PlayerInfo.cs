/*
 * Keeps the high score and the ads flag. Awake loads them from a JSON file under
 * persistentDataPath, and Save writes them back.
 */
using System.IO;
using UnityEngine;

public class PlayerInfo : MonoBehaviour {
	public static PlayerInfo info;
	public int highScore;
	public bool ads;

	void Awake() {
		info = this;
		Load();
	}
	
	public void Save() {
		string path = Application.persistentDataPath + "/playerInfo.dat";

		PlayerData data = new PlayerData();

		data.highScore = highScore;
		data.ads = ads;

		File.WriteAllText(path, JsonUtility.ToJson(data));

	}

	public void Load() {
		string path = Application.persistentDataPath + "/playerInfo.dat";

		if(File.Exists(path)) {
			PlayerData data = null;
			try {
				data = JsonUtility.FromJson<PlayerData>(File.ReadAllText(path));
			} catch(System.ArgumentException) {
			}

			// A missing or unparsable file leaves the serialized Inspector values unchanged.
			if(data != null) {
				highScore = data.highScore;
				ads = data.ads;
			}
		}
	}
}

/// <summary>
/// Plain copy of the saved fields that JsonUtility writes and reads.
/// </summary>
[System.Serializable]
class PlayerData {
	public int highScore;
	public bool ads;
}
