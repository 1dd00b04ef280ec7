/*
 * Moves two layers with a TweenPosition on its own object. On each Update, Layer1 is placed at
 * this object's local position and Layer2 at Delta from it, so InitParameter must run before the
 * first Update. When the tween finishes, OnFinish puts Image on the UITexture of Layer1's first
 * child and moves Layer1 onto Layer2. The next Update calls OnFinish again, which destroys the
 * parent object.
 */
using UnityEngine;

namespace ScenarioEngine
{
	public class ScrollFadeBase : MonoBehaviour {
		[SerializeField] TweenPosition	TP;
		GameObject		Layer1;
		GameObject		Layer2;
		Vector3			Delta;
		Texture			Image;
		int				destroyCounter = 0;
	
		void Awake(){
			TP = gameObject.AddComponent<TweenPosition>();
			TP.style = UITweener.Style.Once;
			EventDelegate.Set(TP.onFinished, OnFinish);
			TP.enabled = false;
		}
	
		void Start () {
		}
	
		void Update () {
			if( destroyCounter == 0 )	UpdatePosition();
			else						OnFinish();
		}
	
		void UpdatePosition(){
			var v = transform.localPosition;
			Layer1.transform.localPosition = new Vector3(v.x,v.y,v.z);
			Layer2.transform.localPosition = Layer1.transform.localPosition + Delta;
		}
		
		public void InitParameter ( GameObject l1, GameObject l2, Vector3 dlt, Vector3 start, Vector3 end, float duration, Texture img ) {
			Layer1 = l1;
			Layer2 = l2;
			Delta = dlt;
			Image = img;

			TP.delay		= 0.01f;
			TP.from			= start;
			TP.to			= end;
			TP.duration		= duration;
			TP.enabled		= true;
		}
		
		public void	OnFinish() {
			if( destroyCounter == 0 ){
				UpdatePosition();
				var u = Layer1.transform.GetChild(0).GetComponent<UITexture>();
				u.mainTexture = Image;
				u.material = new Material(u.shader);
				Layer1.transform.localPosition = Layer2.transform.localPosition;
			} else {
				Destroy(this.transform.parent.gameObject);
			}
			destroyCounter++;
		}
	}
}
