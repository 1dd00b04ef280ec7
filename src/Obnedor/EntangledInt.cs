namespace Obnedor
{
	/// <summary>
	/// セーブデータの整数値の入れ物
	/// </summary>
	public class EntangledInt
	{
		public int Value { get; set; }
	}
}
