/*
 * Shows one shop entry by turning on the single child object that matches the item and filling in
 * its price label, with an optional second price and slash object.
 */
namespace Obnedor
{
using UnityEngine;

	public class ShopItem : MonoBehaviour
	{
		[SerializeField] private GameObject		PriceSlash;
		[SerializeField] private GameObject[]	PartsID;
		[SerializeField] private UILabel		PRICE;
	
		void Start()
		{
		}

		void Update()
		{
		}

		/// <summary>
		/// Returns false, leaving the display untouched, if either price is null; otherwise hides
		/// every part and shows the one for the item.
		/// </summary>
		public bool SetParameters( Const.ITEM ItemID , string _now_price , string _normal_price , bool bSoldOut )
		{
			if( _now_price == null )
			{
				return( false );
			}
			if( _normal_price == null )
			{
				return( false );
			}
			foreach( GameObject go in PartsID )
			{
				go.SetActive( false );
			}
			// Each known item maps to a fixed PartsID index from 0 to 7; an item with no case here
			// leaves all parts hidden.
			switch( ItemID )
			{
			case Const.ITEM.START_CURRENCY_PACK:
				PartsID[ 0 ].SetActive( true );
				break;
			case Const.ITEM.SECURE_BACKUP:
				PartsID[ 1 ].SetActive( true );
				break;
			case Const.ITEM.A_PACK_OF_WING:
				PartsID[ 2 ].SetActive( true );
				break;
			case Const.ITEM.CRYSTAL_X_100_PACK:
				PartsID[ 3 ].SetActive( true );
				break;
			case Const.ITEM.HINT_FLOWED_TO_THE_WEST:
				PartsID[ 4 ].SetActive( true );
				break;
			case Const.ITEM.HINT_DISAPPERED_IN_THE_TOMB_OF_KATSURAGI_NO_KI_NO_MIYA:
				PartsID[ 5 ].SetActive( true );
				break;
			case Const.ITEM.HINT_WELCOME_TO_SHUGODAI:
				PartsID[ 6 ].SetActive( true );
				break;
			case Const.ITEM.SULLY_INFIRMARY:
				PartsID[ 7 ].SetActive( true );
				break;
			}
			// A non-empty normal price gives two lines, normal price then current price, with the
			// slash shown; an empty one shows only the current price.
			if( _normal_price.Length > 0 )
			{
				this.PRICE.text = _normal_price + "\n" + _now_price;
				this.PriceSlash.SetActive( true );
			}
			else
			{
				this.PRICE.text = _now_price;
				this.PriceSlash.SetActive( false );
			}

			return( true );
		}
	}
}
