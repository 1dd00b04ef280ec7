using System;
using UnityEngine;

namespace Obnedor
{	
	/// <summary>
	/// Sprite 表示のシェーダ指定
	/// </summary>
	[Serializable]
	public enum SwfMovieClipPlayerShader
	{
		Normal,
		Gray,
	}
	
	/// <summary>
	/// ドラッグ状態の方向のタイプ挙げ
	/// </summary>
	[Serializable]
	public enum DragPickDirection
	{
		NON,
		/// <summary>
		/// Alias with the same value as NON.
		/// </summary>
		NONE = NON,
		VERTICAL,
		HORIZON,
	}
	
    /// <summary>
    /// Web通信エラータイプ
    /// </summary>
    [System.Flags]
    public enum MFRequestErrorType
	{
		/// <summary>
		/// A flags enum; combine values with "|". None is 0, and All is the union of the listed
		/// bits.
		/// </summary>
		Non					= 0,
		None				= Non,
		Http				= 1 << 0,	// HTTP通信のエラー
		SunServer			= 1 << 1,	// サーバ上でのエラー
		AppVersion			= 1 << 2,	// クライアントのバージョンが古い
		/// <summary>
		/// Bits 3 and 7 are not assigned.
		/// </summary>
		ResourceVersion		= 1 << 4,	// データのバージョンが古い
		InvalidJSON			= 1 << 5,	// 返信が変
		Abort				= 1 << 6,	// ユーザによる通信中断
		Maintenance			= 1 << 8,	// メンテナンス中です
		NotConnect			= 1 << 9,	// 正しく接続できない / 圏外状態
		All = (Http | SunServer | AppVersion | ResourceVersion | InvalidJSON | Abort | Maintenance | NotConnect),
    }
	
	
}
