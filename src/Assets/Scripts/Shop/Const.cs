/*
 * Named ids for shop items, turned into int by a cast; the values run from 100 to 108 with no 107.
 */
namespace Obnedor
{
	public class Const
	{
		// shop_list の item_id
		public enum ITEM
		{
			START_CURRENCY_PACK = 100,
			SECURE_BACKUP = 101,
			A_PACK_OF_WING = 102,
			CRYSTAL_X_100_PACK = 103,
			HINT_FLOWED_TO_THE_WEST = 104,
			HINT_DISAPPERED_IN_THE_TOMB_OF_KATSURAGI_NO_KI_NO_MIYA = 105,
			HINT_WELCOME_TO_SHUGODAI = 106,
			SULLY_INFIRMARY = 108,
		}
	}
}
