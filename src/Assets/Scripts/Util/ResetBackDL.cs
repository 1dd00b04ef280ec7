/*
 * On its first Update, swaps the BackDL component on this GameObject for a new one, then removes
 * itself.
 */
namespace Obnedor
{
using UnityEngine;

public class ResetBackDL : MonoBehaviour {
	private BackDL		BDL;
	private ResetBackDL	RBDL;
	void Awake( )
	{
		BDL		= this.gameObject.GetComponent< BackDL >( );
		RBDL	= this;
	}
	
	void Start( )
	{
	}
	
	void Update( )
	{
		if( this.BDL != null )
		{
			Destroy( this.BDL );
			this.BDL = null;
			this.gameObject.AddComponent< BackDL >( );
			Destroy( this.RBDL );
		}
	}
}
}
