/*
 * Owns a menu music AudioSource created from a prefab under this object. Every frame it sets the
 * global AudioListener volume to 1 or 0 from the saved Sound setting, which mutes all audio, not
 * only this source. Stop and Play record in bStoppedByGameMain whether the music was stopped
 * through Stop.
 */
using UnityEngine;
namespace Obnedor
{
	public class MenuMusicplayer : MonoBehaviour {
	
		AudioSource AS;
		private DataManager dataManager;
		
		//	Stop()で止められたか否か
		//	(StopならBGM&自分のプレイヤーも考慮してスロットの場合のみ)
		public bool	bStoppedByGameMain = false;

		// Use this for initialization
		void Awake () {
			dataManager = DataManager.GetDataManager();
			AS = ObnedorTools.CreateFromResourcePrefabInParent<AudioSource>("Prefabs/Sound/MenuMusicPlayer", this.gameObject);
			CheckSoundOnFlag();
		}
		void Start () {
			CheckSoundOnFlag();
		}
		void Update () {
			CheckSoundOnFlag();
		}

		private void CheckSoundOnFlag()
		{
			if(dataManager != null)
			{
				if(dataManager.systemSaveData.Sound == true)
				{
					//ミュートフラグがたってたらならす
					AudioListener.volume = 1.0f;
				}
				else
				{
					//ミュートしておく
					AudioListener.volume = 0;
				}
			}
		}

		public void Stop()
		{
			AS.Stop();
			bStoppedByGameMain = true;
		}
		public void Play()
		{
			AS.Play();
			bStoppedByGameMain = false;
		}
	}
}
