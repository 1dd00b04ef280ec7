/*
 * Shows the splash screen after checking that a persistent data path exists; if there is none, it
 * shows an error popup whose OK button quits the app. Menu music is stopped on wake and resumed on
 * destroy. The tap area and button appear one second after start.
 */
using System.Collections;
using UnityEngine;

namespace Obnedor {
	public class SplashManager : SceneBase {
		enum SplashStatus {
			Wait,
			SceneChange,
			SceneChangeEnd,
			CheckSDcardExists,
			SDcardNotExist,
			Downloading,
			Error,
		}
		enum FatalErrorStatus {
			Success,
			ApplicationPathNotSet,
			Othres,
		}

		[SerializeField]
		GameObject	hit;
		[SerializeField]
		GameObject	button;

		MenuMusicplayer		MMP;
		SplashStatus	status;
		float			t;

		#region alive
		protected override void OnAwake() {
			MMP = commonManager.GetOptionManager<MenuMusicplayer>();
			MMP.Stop();
			hit.SetActive(false);
			button.SetActive(false);
		}

		IEnumerator Start() {
			FatalErrorStatus	result	=	checkFatalError();
			if (result != FatalErrorStatus.Success) {
				string	message;
				switch (result) {
				case FatalErrorStatus.ApplicationPathNotSet:
					DeviceConsole.Log("persistentDataPath not found");
					message = "保存文件失敗。請切斷電源，再啓動一次。";
					status = SplashStatus.SDcardNotExist;
					break;
				case FatalErrorStatus.Othres:
				default:
					DeviceConsole.Log("fatal error " + result);
					message = "發生嚴重錯誤。";
					status = SplashStatus.Error;
					break;
				}
				var	TW	=	TwoButtonPopup.Create ();
				TW.SetTexts ("錯誤", message);
				TW.SetButtonRight ("OK", () => {
					Application.Quit ();
				});
				yield break;
			}

			StartCoroutine(FadeIn());
		}

		/// <summary>
		/// t starts at zero. After more than one second the tap area and button are shown, and
		/// setting t to -1 stops further counting.
		/// </summary>
		void Update() {
			if (t >= 0.0f) {
				t += Time.deltaTime;
				if (t > 1.0f) {
					hit.SetActive(true);
					button.SetActive(true);
					t = -1.0f;
				}
			}
		}

		void OnDestroy() {
			if (MMP != null) MMP.Play();
		}
		#endregion

		#region check
		
		/// <summary>
		/// Only an empty or null persistentDataPath is treated as fatal; nothing here returns
		/// Othres.
		/// </summary>
		FatalErrorStatus checkFatalError() {
			string	applicationDataPath	=	Application.persistentDataPath;
			if (string.IsNullOrEmpty(applicationDataPath)) {
				return FatalErrorStatus.ApplicationPathNotSet;
			}
			return FatalErrorStatus.Success;
		}
		#endregion

		#region button
		public void ToTitle() {
			DeviceConsole.Log("goto Title");
			// Loads the Title scene through SceneLoader in change mode.
			var	obj	=	SceneLoader.Create("Title",SceneLoader.LoadType.Change);
		}

		#endregion
	}
}
