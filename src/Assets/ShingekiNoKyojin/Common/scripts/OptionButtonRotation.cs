/*
 * Sweeps an NGUI button once around a circle of radius 230 after a delay, fading it in near the
 * end, then fades in the caption and enables the collider. During the sweep SetPosition records
 * each position and sprite alpha in PAlist. After EndMove hides the caption and waits, SetPosition
 * replays that list backwards one entry per frame, and isEndMoveFinished reports when the list is
 * used up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Obnedor
{
	public class OptionButtonRotation : MonoBehaviour
	{
		[SerializeField] private int			StartRot		= 0;
		[SerializeField] private float			Duration		= 0.0f;
		[SerializeField] private float			DelayTime		= 0.0f;
		[SerializeField] private int			AlphaStartRot	= 0;
		private float fR = 230.0f;
		[SerializeField] private UISprite		sprite = null;
		[SerializeField] private GameObject			Caption	 = null;
	
			BoxCollider boxCollider = null;

		class PositionsAlphas {
			public Vector3 pos;
			public float alpha;
		};
		List<PositionsAlphas> PAlist;
		
		float pX,pY;

		int iRot;
		float deltaTime;

		bool bStartMove;
		bool bEndMove;
		bool bEndMoveGo;
		int EndMoveListIndex= 0;
	
		void Awake ()
		{
			PAlist	= new List<PositionsAlphas>();
			// Starting negative makes the sweep wait DelayTime seconds; iRot stays 0 until
			// deltaTime reaches 0.
			deltaTime	= -DelayTime;
			iRot = 0;
			bStartMove = true;
			bEndMove	= false;
			bEndMoveGo	= false;
			boxCollider = transform.GetComponent<BoxCollider>();
			boxCollider.enabled	= false;
		}
		
		void Start ()
		{
			SetPosition();
		}
		
		void Update ()
		{
			int prev = iRot;
			if(bStartMove)
			{
				deltaTime	+= Time.deltaTime;
				if( deltaTime < 0 )
				{
					iRot		= 0;
				}
				else if( deltaTime	>= Duration )
				{
					iRot		= 360;
					bStartMove	= false;
					TweenAlpha.Begin( Caption, 0.1f, 1.0f );
					boxCollider.enabled = true;
				}
				else
				{
					iRot		= (int)( 360.0f * deltaTime / Duration);

					// True only on the frame where the angle StartRot - iRot first drops to
					// AlphaStartRot or below, so the alpha tween starts once and lasts the
					// remaining Duration - deltaTime, ending with the sweep.
					if( StartRot - prev > AlphaStartRot && StartRot - iRot <= AlphaStartRot )
						TweenAlpha.Begin( gameObject, Duration - deltaTime, 1.0f );
				}

			}

			SetPosition();
		}


		float d2r( int deg )
		{
			return deg * 2 * Mathf.PI / 360.0f;	
		}
		
	void SetPosition()
	{
		if( bEndMove == false )
		{
			// The button stands at angle StartRot - iRot degrees, so it turns clockwise and ends
			// where it began; StartRot 90 and iRot 0 give (0, 230).
			pX = fR * Mathf.Cos( d2r( StartRot - iRot ));
			pY = fR * Mathf.Sin( d2r( StartRot - iRot ));
			transform.localPosition		= new Vector3(pX, pY, 0);
	
			if(	bStartMove )
			{
				PositionsAlphas PA = new PositionsAlphas();
				PA.pos		= new Vector3(pX, pY, 0);
				PA.alpha	= sprite.alpha;
				PAlist.Add( PA );
			}
		}
		else
		{
			//逆回転
			if( EndMoveListIndex >= 0 )
			{
				transform.localPosition = PAlist[EndMoveListIndex].pos;
				sprite.alpha = PAlist[EndMoveListIndex].alpha;
				EndMoveListIndex --;
			}
		}
	}

	public void EndMove()
	{
		StartCoroutine( EndMoveBody() );
	}

	IEnumerator EndMoveBody()
	{
		bStartMove	= false;
		boxCollider.enabled = false;
		TweenAlpha	TA;

		TA	= gameObject.GetComponent<TweenAlpha>();
		if( TA != null )
		{
			Destroy( TA );
		}
		TA	= Caption.GetComponent<TweenAlpha>();
		if( TA != null )
		{
			Destroy( TA );
		}
		UILabel	SP = Caption.GetComponent<UILabel>();
		SP.alpha	= 0.0f;
		yield return new WaitForSeconds( 0.15f - DelayTime );
		
		bEndMove	= true;
		// Replay begins from the newest recorded frame; an empty list gives -1, which
		// isEndMoveFinished counts as finished at once.
		EndMoveListIndex	= PAlist.Count-1;
	}

	public bool isEndMoveFinished()
	{
		if( EndMoveListIndex < 0 )
			return true;
		return false;
	}
}
}
