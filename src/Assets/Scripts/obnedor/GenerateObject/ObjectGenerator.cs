/*
 * Spawns Element_Gravity children over time. StartDelay seconds after Start, each Update raises
 * the total spawn count to elapsed seconds × GenerateNumPerSec, stopping once Duration is reached.
 * A Duration of 0 or less spawns forever. Each spawn first revives a finished child and otherwise
 * creates a new one. GravitySetting samples the cone emitter, or the cube emitter if the cone is
 * inactive, scales the direction by Speed, and hands it with gravity and LifeTime to the element.
 */
using UnityEngine;

namespace Obnedor {
[System.Serializable]
public class BaseInformation {
	public float	StartDelay;
	public float	Duration = 1.0f;
	public float	GenerateNumPerSec;
}
[System.Serializable]
public class Element {
	public float 		LifeTime;
	public GameObject	AttachObject;
	public float		Speed = 1.0f;
}
[System.Serializable]
public class Emitter {
	public EmitterCone	Cone;
	public EmitterCube	Cube;
}
public class ObjectGenerator : MonoBehaviour {
	// ObjectGenerator
	public BaseInformation	baseInformation;
	public Element			element;
	public Gravity 			gravity;
	public Emitter			emitter;

	private float startTime;
	private bool isStart;
	private bool isFinish;
	private int iGeneratedNum;

	// Use this for initialization
	void Start () {
		// The start delay and the spawn count are both measured from this moment.
		startTime = Time.time;
		if(baseInformation.StartDelay <= 0.0f) {
			isStart = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(isFinish) return;
		
		float currentTime = Time.time;
		if(!isStart) {
			if(currentTime - startTime >= baseInformation.StartDelay) {
				isStart = true;
			}
			else return;
		}
		
		// timingPoint counts seconds since spawning began. Clamping it to Duration on the
		// finishing frame lets the last top-up reach exactly Duration × rate.
		float timingPoint = currentTime - startTime - baseInformation.StartDelay;
		if(baseInformation.Duration > 0.0f && timingPoint >= baseInformation.Duration) {
			isFinish = true;
			timingPoint = baseInformation.Duration;
		}
		
		Element_Gravity[] oEg = this.transform.GetComponentsInChildren<Element_Gravity>();
		int iElementNum = oEg.Length;
		int iElementNumCounter = 0;
		// Example: at 10 per second and 0.35 s in, iCountNeed is 3; if 1 element has been spawned,
		// this frame spawns 2 more. The truncation means a partial spawn waits for a later frame.
		int iCountNeed = (int)(timingPoint * baseInformation.GenerateNumPerSec);
  		while(iGeneratedNum < iCountNeed) {
			bool bRevived = false;
			// The counter persists across passes of the while loop and is not advanced on a
			// revival. The next pass re-checks the same child and moves on only if SetParameter
			// has made it unfinished.
			for(; iElementNumCounter < iElementNum; iElementNumCounter++) {
				if(oEg[iElementNumCounter].isFinish) {
					this.GravitySetting(oEg[iElementNumCounter]);
					bRevived = true;
					break;
				}
			}
			if(!bRevived) {
				// iGeneratedNum counts revivals too, so new object names follow the running spawn
				// total rather than running 0, 1, 2.
				Element_Gravity oEgNew = this.GenerateObject<Element_Gravity>(iGeneratedNum);
				this.GravitySetting(oEgNew);
			}
			iGeneratedNum++;
		}
	}

	private T GenerateObject<T>(int count) where T : Component {
		// object fabrication
		GameObject myObject = new GameObject();
		Transform tmTransform = myObject.transform;
		// The transform is reset after parenting, so the new element starts at the generator's
		// origin with no local rotation or scale.
		tmTransform.parent = this.transform;
		tmTransform.localPosition = Vector3.zero;
		tmTransform.localRotation = Quaternion.identity;
		tmTransform.localScale = Vector3.one;
		myObject.layer = this.gameObject.layer;
		// The attached visual is instantiated before the component is added, so
		// Element_Gravity.SetParameter finds it as child 0.
		if(element.AttachObject != null) {
			GameObject Object4Attach = Instantiate(element.AttachObject) as GameObject;
			Transform tmAttach = Object4Attach.transform;
			tmAttach.parent = tmTransform;
			tmAttach.localPosition = Vector3.zero;
			tmAttach.localRotation = Quaternion.identity;
			tmAttach.localScale = Vector3.one;
			Object4Attach.layer = myObject.layer;
		}
		myObject.name = this.gameObject.name + "_" + count.ToString();
		// The object's name is the generator's name plus the spawn count.
		return myObject.AddComponent<T>();
	}

	private void GravitySetting(Element_Gravity eg) {
		// get a sample
		PosDirection oPosDir = null;
		// The cone takes priority when both emitters are active. If neither is active, no sample
		// is made and the element is left as it was: a new element stays unstarted and a finished
		// one stays finished.
		if(this.emitter.Cone.Active) {
			Emitter_Cone oConeSampler = new Emitter_Cone();
			// Normalizes the inspector's CenterVector in place before sampling, since the cone
			// math expects a unit center.
			this.emitter.Cone.CenterVector.Normalize();
			oPosDir = oConeSampler.getSample(this.emitter.Cone);
		}
		else if(this.emitter.Cube.Active) {
			Emitter_Cube oCubeSampler = new Emitter_Cube();
			oPosDir = oCubeSampler.getSample(this.emitter.Cube);
		}

		// parameter setting
		if(oPosDir != null) {
			// Scales the emitter's shared PosDirection in place; the next getSample overwrites it.
			oPosDir.direction = oPosDir.direction * this.element.Speed;
			eg.SetParameter(this.gravity, oPosDir, this.element.LifeTime);
		}
	}
}
}
