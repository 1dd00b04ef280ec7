/*
 * A two-route picker panel driven by a RouteSelection. init copies sprite names from that
 * configuration and stacks the widget depths. Button1 and Button2 show the chosen route image,
 * wipe the select image from full to empty in opposite directions, slide the button rows and
 * record index 0 or 1. ButtonBack reverses the wipe and the slide, and ButtonOK passes the
 * recorded index back to the configuration.
 */
using UnityEngine;

namespace Obnedor
{
	public class RouteSelect : MonoBehaviour
	{
		private const float DURATION = 0.2f;
		
		[SerializeField]
		private UISprite titleImage;
		[SerializeField]
		private UISprite selectImage;
		[SerializeField]
		private UISprite routeImage;
		[SerializeField]
		private UISprite button1;
		[SerializeField]
		private UISprite button2;
		[SerializeField]
		private UISprite buttonBack;
		[SerializeField]
		private UISprite buttonOK;
		[SerializeField]
		private UISprite back;
		[SerializeField]
		private GameObject buttonSelectRoot;
		[SerializeField]
		private GameObject buttonOkRoot;

		private RouteSelection conf;
		private int index;
		
		void Start()
		{
			// The select image is set up as a horizontal fill at full, so fill tweens can wipe it
			// away and back.
			selectImage.type = UISprite.Type.Filled;
			selectImage.fillDirection = UISprite.FillDirection.Horizontal;
			selectImage.fillAmount = 1.0f;

			// The OK row starts 480 units to the right.
			buttonOkRoot.transform.localPosition = new Vector3( 480, 0, 0 );
		}
	
		void Update()
		{
		
		}
		
		public void init( RouteSelection route, int depth )
		{
			conf = route;
			selectImage.spriteName = conf.image0;
			button1.spriteName = conf.imageButton1;
			button2.spriteName = conf.imageButton2;
			
			// The background is at the base depth, most widgets are one above it, and the select
			// image is two above so it covers the rest.
			back.depth        = depth;
			routeImage.depth  = depth + 1;
			titleImage.depth  = depth + 1;
			button1.depth     = depth + 1;
			button2.depth     = depth + 1;
			buttonBack.depth  = depth + 1;
			buttonOK.depth    = depth + 1;
			selectImage.depth = depth + 2;
		}
		
		void Button1()
		{
			routeImage.spriteName = conf.image1;

			// Inverting the fill makes the wipe run from the other end, so Button1 and Button2
			// animate in opposite directions.
			selectImage.invert = true;
			selectImage.fillAmount = 1.0f;
			
			NGUITweenFillAmount.Begin( selectImage.gameObject, DURATION, 0        );
			
			// The OK row jumps to −480 while the select row slides from 0 to +480. Button2 mirrors
			// these positions.
			buttonOkRoot.transform.localPosition  = new Vector3( -480, 0, 0 );
			buttonSelectRoot.transform.localPosition = new Vector3( 0, 0, 0 );
			TweenPosition.Begin( buttonSelectRoot, DURATION, new Vector3( 480, 0, 0 ) );

			index = 0;
		}
		
		void Button2()
		{
			routeImage.spriteName = conf.image2;
			
			selectImage.invert = false;
			selectImage.fillAmount = 1.0f;
			
			NGUITweenFillAmount.Begin( selectImage.gameObject, DURATION, 0        );
			
			buttonOkRoot.transform.localPosition  = new Vector3( 480, 0, 0 );
			buttonSelectRoot.transform.localPosition = new Vector3( 0, 0, 0 );
			TweenPosition.Begin( buttonSelectRoot, DURATION, new Vector3( -480, 0, 0 ) );

			index = 1;
		}
		
		void ButtonBack()
		{
			// Only the fill and the select row return. The OK row and the index keep their values.
			NGUITweenFillAmount.Begin( selectImage.gameObject, DURATION, 1        );
			TweenPosition.Begin( buttonSelectRoot, DURATION, new Vector3( 0, 0, 0 ) );
		}

		void ButtonOK()
		{
			// The index stays at 0 if neither route button was pressed.
			conf.OnClickOk( index );
		}
	}
}
