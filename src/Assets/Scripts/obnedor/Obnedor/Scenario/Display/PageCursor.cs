/*
 * A cursor that is activated when its animation starts, with its sprite depth set to the negative
 * of the parent layer's z, and deactivated when the animation ends.
 */
using UnityEngine;
using ScenarioEngine;

namespace Obnedor
{
	public class PageCursor : ScenarioEngine.Cursor
	{
		[SerializeField]
		private UISprite sprite;

		protected void Awake()
		{
		
		}

		void Update()
		{
		
		}		

		public override void OnStartAnimation()
		{
			Activate();
			sprite.depth = - (int)GetParentLayer().z;
		}

		public override void OnEndAnimation()
		{
			Deactivate();
		}
	}
}
