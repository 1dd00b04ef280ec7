/*
 * Declares Tapjoy view types and banner ad sizes, and each size carries its pixel dimensions as a
 * Description attribute string.
 */
using UnityEngine;
using System.ComponentModel;


/// <summary>
/// タップジョイ：ビュータイプ
/// </summary>
public enum TapjoyViewType
{
	TJC_VIEW_OFFERWALL,
	FULL_SCREEN_AD,
	VIDEO_AD
}


/// <summary>
/// タップジョイ：サイズ
/// </summary>
public enum TapjoyDisplayAdSize
{
	[Description("320x50")]
	SIZE_320X50,
	[Description("640x100")]
	SIZE_640X100,
	[Description("768x90")]
	SIZE_768X90
}
