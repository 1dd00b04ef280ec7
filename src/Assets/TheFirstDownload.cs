/*
 * Waits until the save data no longer needs a version-up, then loads the Splash scene. Start polls
 * DataManager once per frame and then sets the scene flag to 1. Update sees the flag, loads Splash
 * once, and sets the flag to 2.
 */
using UnityEngine;
using Obnedor;
using System.Collections;

public class TheFirstDownload : MonoBehaviour {
	[SerializeField]
	Camera	maincam;
	int	iChangeScene;
	
	IEnumerator Start(){
		DataManager dataManager = DataManager.GetDataManager();
		while( dataManager.isNeedSavedataVersionup() ){
			yield return null;
		}
		iChangeScene	=	1;
		if (iChangeScene == 0) {
			int	iW00	=	isExistsEXpack();
			switch (iW00) {
			case 0:
				// バージョンアップ不要
				iChangeScene	=	1;
				yield break;
			case 1:
				// ストレージエラー
				GUI.Label(new Rect(10, 10, Screen.width - 10, 20), "External storage is not available!");
				maincam.backgroundColor = new Color(0.5f, 0.5f, 0.5f);
				yield break;
			case 2:
				// バージョンアップあり
				break;
			default:
				yield break;
			}

			GooglePlayDownloader.FetchOBB();
		}
	}

	void Update(){
		if (iChangeScene == 0) {
			if (isExistsEXpack() == 0) {
				iChangeScene = 1;
			}
		}
		if (iChangeScene == 1) {
			DeviceConsole.Log("scene change to splash");
			Application.LoadLevel("Splash");
			// Moving the flag past 1 stops Update from loading Splash again on every later frame.
			iChangeScene = 2;
		}
	}

	/// <summary>
	/// Returns 1 when there is no expansion file path, 2 when the path exists but no main OBB path
	/// is found under it, and 0 when both are present.
	/// </summary>
	int isExistsEXpack() {
		string	expPath	=	GooglePlayDownloader.GetExpansionFilePath();
		if (expPath == null) {
			DeviceConsole.Log("no strage");
			return 1;
		}
		string	mainPath	=	GooglePlayDownloader.GetMainOBBPath( expPath );
		if (mainPath == null) {
			DeviceConsole.Log("no package");
			return 2;
		}
		DeviceConsole.Log("go splash");
		return 0;
	}
}
