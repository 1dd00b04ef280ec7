/*
 * Holds one store product built from a key–value dictionary, then lets store data replace its
 * price, title and description.
 */
namespace Obnedor
{
	using System;
	using System.Collections.Generic;

	public class StoreData
	{
		/// <summary>
		/// Each key is optional; a missing key leaves its property at the default, null for strings
		/// and 0 for numbers. The product is marked valid whatever keys were present.
		/// </summary>
		public StoreData( Dictionary<string,object> data )
		{
			if( data.ContainsKey( "item_id" ) )
			{
				itemID			= data[ "item_id" ].ToString( );
			}
			if( data.ContainsKey( "product_id" ) )
			{
				productID		= data[ "product_id" ].ToString( );
			}
			if( data.ContainsKey( "link_item_id" ) )
			{
				linkProductID	= data[ "link_item_id" ].ToString( );
			}
			if( data.ContainsKey( "wingnum" ) )
			{
				wingNum			= data[ "wingnum" ].ToInt( );
			}
			if( data.ContainsKey( "crystalnum" ) )
			{
				crystalNum			= data[ "crystalnum" ].ToInt( );
			}
			if( data.ContainsKey( "price" ) )
			{
				price			= data[ "price" ].ToString( );
			}
			if( data.ContainsKey( "title" ) )
			{
				title			= data[ "title" ].ToString( );
			}
			if( data.ContainsKey( "description" ) )
			{
				description		= data[ "description" ].ToString( );
			}
			if( data.ContainsKey( "display" ) )
			{
				display			= data[ "display" ].ToInt( );
			}
			if( data.ContainsKey( "JPY" ) )
			{
				JPY				= data[ "JPY" ].ToInt( );
			}
			productValid	= true;
		}

		public string	itemID			{ get; private set; }
		public string	productID		{ get; private set; }
		public string	linkProductID	{ get; private set; }
		public int		wingNum			{ get; private set; }
		public int		crystalNum		{ get; private set; }
		public string	price			{ get; private set; }
		public string	title			{ get; private set; }
		public string	description		{ get; private set; }
		public int		display			{ get; private set; }
		public bool		productValid	{ get; private set; }
		public int		JPY				{ get; private set; }

		/// <summary>
		/// A null info marks the product invalid. Info for a different product ID changes nothing,
		/// and for a match only non-empty values replace the current ones.
		/// </summary>
		public void OverridePrice( FWProductInfo fwpi )
		{
			if( fwpi == null )
			{
				productValid	= false;
				return;
			}

			string pid = fwpi.productId;
			if( pid.CompareTo( productID ) == 0 )
			{
				// Concatenating with "" turns a null price into an empty string, which keeps the
				// existing price.
				string localePrice = "" + fwpi.priceLocale;
				if( localePrice.Length > 0 )
				{
					price		= localePrice;
				}
				if( fwpi.title.Length > 0 )
				{
					title		= fwpi.title;
				}
				if( fwpi.description.Length > 0 )
				{
					description	= fwpi.description;
				}
			}
		}
	}
}
