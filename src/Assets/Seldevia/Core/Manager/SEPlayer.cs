/*
 * Plays registered sound effects by name as one-shots on a single AudioSource added in Awake.
 * Clips load on first use and stay referenced on their SEInfo while the name is in a
 * least-recently-used list capped at cacheSize. Eviction drops the oldest name and its clip
 * reference.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ScenarioEngine{
public class SEPlayer : Singleton<SEPlayer> {
	// SE情報
	[Serializable]
	public class SEInfo
	{
		public string name;			// SE名
		public string filename;		// ファイル名

		public SEInfo(string name, string filename){
			this.name = name;
			this.filename = filename;
		}

		public AudioClip clip{
			get;
			private set;
		}

		public void SetClip(AudioClip clip){
			this.clip = clip;
		}

		public void DestoryClip(){
			this.clip = null;
		}
	}

	[SerializeField]
	private SEInfo[] _seInfos;
	static private SEInfo[] seInfos{ get { return Singleton<SEPlayer>.instance._seInfos; } }


	private AudioSource _audioSource;

	[SerializeField]
	private int _cacheSize = 10;
	static private int cacheSize{ get { return Singleton<SEPlayer>.instance._cacheSize; } }

	/// <summary>
	/// The front holds the least recently played name, the back the most recent.
	/// </summary>
	private LinkedList<string> _cacheList = new LinkedList<string>();
	static private LinkedList<string> cacheList{ get { return Singleton<SEPlayer>.instance._cacheList; } }

	private Dictionary<string, SEInfo> _list = new Dictionary<string, SEInfo>();
	static private Dictionary<string, SEInfo> list{ get { return Singleton<SEPlayer>.instance._list; } }

	static private AudioSource audioSource{ get { return Singleton<SEPlayer>.instance._audioSource; } }
	
	/**
	登録しているSEを再生
	*/
	static public void Play(string name){
		if(!list.ContainsKey(name)){
			Debugger.Error("SE is not registered. name is", name);
			return;
		}

		SEInfo info;
		// キャッシュを使って高速化する
		if(HasCache(name)){
			info = GetCachedInfo(name);
		}else{
			info = GetNewInfo(name);
		}

		// Null means the load failed; the name is not cached, so the next call loads again.
		if(info == null){
			return;
		}

		// PlayOneShot lets effects overlap on the one source.
		audioSource.PlayOneShot(info.clip);
	}

	static public bool mute{
		get{
 			return audioSource.mute;
		}
		set{
 			audioSource.mute = value;
		}
	}
	
	protected override void Awake() {
		base.Awake();

		_audioSource = this.gameObject.AddComponent<AudioSource>();
		if(seInfos != null){
			foreach (SEInfo info in seInfos) {
				// Dictionary.Add throws on a duplicate name.
				list.Add(info.name, info);
			}
		}
	}

	// キャッシュを調べる
	static private bool HasCache(string name){
		return cacheList.Contains(name);
	}

	// キャッシュ使用せず取得して、キャッシュに作成する
	static private SEInfo GetNewInfo(string name){
		SEInfo info = list[name];

		AudioClip clip = ResourceManager.LoadSound(info.filename);
		if(clip == null){
			Debugger.Exception("audio resource is not found. name is [" + name + "] and filename is [" + info.filename + "].");
			return null;
		}
		info.SetClip(clip);
		// With cacheSize 10 and ten names cached, loading an eleventh releases the first name's
		// clip and removes that name.
		if(cacheList.Count >= cacheSize){
			string tempKey = cacheList.First.Value;
			SEInfo tempInfo = list[tempKey];
			tempInfo.DestoryClip();
			cacheList.RemoveFirst();
		}
		cacheList.AddLast(name);
		return info;
	}

	// キャッシュから取得する
	static private SEInfo GetCachedInfo(string name){
		SEInfo info = list[name];
		// Moves the name to the back; Remove scans the list, as Contains does.
		cacheList.Remove(name);
		cacheList.AddLast(name);
		return info;
	}
}
}
