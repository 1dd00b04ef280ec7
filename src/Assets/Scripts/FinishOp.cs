namespace Obnedor
{
	// SoundPlayAndDestroy の終わらせ方
	public enum FinishOp
	{
		/// <summary>
		/// Values follow declaration order from 0, so inserting a member renumbers those after it.
		/// </summary>
		Now ,		// すぐ止める
		Wait ,		// 今の再生が終わったら止める
		FadeOut ,	// フェードアウト
	}
}
