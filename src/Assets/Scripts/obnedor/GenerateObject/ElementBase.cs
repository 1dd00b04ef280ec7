/*
 * Tracks a lifetime for generated elements. Setting lifeTime stamps the current time as the start
 * and marks the element started. isFinish becomes true once start plus lifeTime is no longer in
 * the future.
 */
using UnityEngine;

namespace Obnedor {
public class ElementBase : MonoBehaviour {
	public bool isStart;

	private float _startTime;	// read only
	private float _lifeTime;

	/// <summary>
	/// 生存開始時間を取得する（読み込み専用）
	/// </summary>
	public float startTime {
		get { return this._startTime; }
		// The assigned value is ignored; the setter always stores the current Time.time.
		private set { this._startTime = Time.time; this.isStart = true; }
	}

	/// <summary>
	/// 生存期間を取得、設定する
	/// </summary>
	/// <value>The life time.</value>
	public float lifeTime {
		get { 
			return this._lifeTime;
		}
		set {
			this._lifeTime = value;
			this.startTime = Time.time;
		}
	}

	/// <summary>
	/// 終了判定を取得、設定する
	/// </summary>
	public bool isFinish {
		get { 
			if(!this.isStart) return false;
			// Because the comparison is strict, a lifetime of 0 reads as finished in the same
			// frame it was set.
			if(this.startTime + this.lifeTime > Time.time) return false;
			return true;
		}
		set {
			// Writing true zeroes the lifetime so the element finishes at once, while writing
			// false changes nothing.
			if(value) this._lifeTime = 0.0f;
		}
	}
}
}
