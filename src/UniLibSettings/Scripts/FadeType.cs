namespace Obnedor
{
	/// <summary>
	/// フェードの種類（CommonManager.fadeTypePrefabName のキー）
	/// </summary>
	public enum FadeType
	{
		/// <summary>
		/// Each value needs an entry in fadeTypePrefabName, or FadeOut ignores it.
		/// </summary>
		Normal,
		Normal_Now,
		Now_Now,
	}
}
