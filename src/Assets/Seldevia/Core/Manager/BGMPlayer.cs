/*
 * Plays background music by registered name from a singleton component. Awake maps names to file
 * paths from the inspector array. Each new track gets its own looping AudioSource on this object,
 * wrapped in a BGMHelper. At most two helpers exist at once: current, and previous, which fades
 * out during a crossfade. Update advances both each frame, and most calls first destroy previous,
 * cutting any crossfade short.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ScenarioEngine{
public class BGMPlayer : Singleton<BGMPlayer> {
	// BGM情報
	[Serializable]
	public class BGMInfo
	{
		public string name;			// BGM名
		public string filename;		// ファイル名

		public BGMInfo(string name, string filename){
			this.name = name;
			this.filename = filename;
		}
	}

	[SerializeField]
	private BGMInfo[] _bgmInfos;
	static private BGMInfo[] bgmInfos{ get { return Singleton<BGMPlayer>.instance._bgmInfos; } }

	private Dictionary<string, string> _list = new Dictionary<string, string>();
	static private Dictionary<string, string> list{ get { return Singleton<BGMPlayer>.instance._list; } }

	private BGMHelper _previous;
	static private BGMHelper previous{
		get { return Singleton<BGMPlayer>.instance._previous; }
		set { Singleton<BGMPlayer>.instance._previous = value; }
	}
	private BGMHelper _current;
	static private BGMHelper current{
		get { return Singleton<BGMPlayer>.instance._current; }
		set { Singleton<BGMPlayer>.instance._current = value; }
	}
	private bool _isMute;
	static private bool isMute{
		get { return Singleton<BGMPlayer>.instance._isMute; }
		set { Singleton<BGMPlayer>.instance._isMute = value; }
	}
	
	/**
	登録しているBGMを再生
	*/
	static public void Play(){
		// A helper whose fade-out already ended is not restarted.
		if(previous != null && !previous.finishedFadeOut){
			previous.Play();
		}
		if(current != null){
			current.Play();
		}
	}

	/**
	登録しているBGMを再生する。
	
	@param [in] name 登録しているBGM名
	*/
	static public void Play(string name){
		if(!list.ContainsKey(name)){
			Debugger.Error("BGM is not registered. name is", name);
			return;
		}

		DestoryPrevious();

		string path = list[name];
		// 再生中の曲と同じ場合は再生のみ
		if(current == null || !current.soundName.Equals(name)){
			if(current != null){
				// A different track replaces the current one at once; this overload does not
				// crossfade.
				current.Destroy();
			}
			AudioSource audioSource = GetAudio(path);
			current = new BGMHelper(name, audioSource);
		}
		current.Play();
	}

	/**
	登録しているBGMを指定した秒数でフェードイン+再生する。
	
	@param [in] name 登録しているBGM名
	@param [in] fadeTime フェードイン･アウト時間
	*/
	static public void Play(string name, float fadeTime){
		if(!list.ContainsKey(name)){
			Debugger.Error("BGM is not registered. name is", name);
			return;
		}

		DestoryPrevious();

		string path = list[name];
		// 再生中の曲と同じ場合はフェードインのみ
		if(current != null && current.soundName.Equals(name)){
			current.Play(fadeTime);
		}else{
			if(current != null){
				// Crossfade: with track A playing, Play("B", 2) fades A out over 2 s as previous
				// while B fades in over 2 s.
				previous = current;
				previous.Stop(fadeTime);
			}
			AudioSource audioSource = GetAudio(path);
			current = new BGMHelper(name, audioSource);
			// The new helper starts in Wait, so Play(fadeTime) starts it silent and raises it to
			// full volume.
			current.Play(fadeTime);
		}
	}

	/**
	BGMを停止する
	*/
	static public void Stop(){
		DestoryPrevious();
		if(current != null){
			current.Stop();
		}
	}

	/**
	指定した秒数でフェードアウトしてBGMを停止する
	
	@param [in] fadeTime フェードイン･アウト時間
	*/
	static public void Stop(float fadeTime){
		DestoryPrevious();
		if(current != null){
			current.Stop(fadeTime);
		}
	}

	static public bool mute{
		get{ return isMute; }
		set{
			isMute = value;
			if(current != null){
				// Applies to existing sources; sources made later take the flag in GetAudio.
				current.audioSource.mute = isMute;
			}
			if(previous != null){
				previous.audioSource.mute = isMute;
			}
		}
	}

	/**
	一時停止
	*/
	static public void Pause(){
		// Unlike Pause(fadeTime), this keeps previous and pauses it too, so Play() can resume
		// both.
		if(previous != null){
			previous.Pause();
		}
		if(current != null){
			current.Pause();
		}
	}


	/**
	一時停止
	*/
	static public void Pause(float fadeTime){
		DestoryPrevious();
		if(current != null){
			current.Pause(fadeTime);
		}
	}


	protected override void Awake() {
		base.Awake();

		if(bgmInfos != null){
			foreach (BGMInfo info in bgmInfos) {
				// Dictionary.Add throws on a duplicate name.
				list.Add(info.name, info.filename);
			}
		}
	}

	private void Update(){
		if(previous != null){
			previous.Update();
		}
		if(current != null){
			current.Update();
		}
	}

	// 前BGMの削除
	static private void DestoryPrevious(){
		// Stops and removes the old source immediately, even in the middle of a fade.
		if(previous != null){
			previous.Destroy();
			previous = null;
		}
	}

	static private AudioSource GetAudio(string path){
		Debugger.Log("path", path);
		// Adds a new component on each call; BGMHelper.Destroy removes it.
		AudioSource audioSource = Singleton<BGMPlayer>.instance.gameObject.AddComponent<AudioSource>();
		AudioClip audioClip = ResourceManager.LoadSound(path);
		audioSource.loop = true;
		audioSource.clip = audioClip;
		audioSource.mute = isMute;
		return audioSource;
	}
}
}
