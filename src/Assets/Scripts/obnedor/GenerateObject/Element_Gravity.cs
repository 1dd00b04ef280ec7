/*
 * Moves one generated element. SetParameter places it at a sampled position, takes the sampled
 * direction as its initial speed, starts its lifetime and activates its first child. Each Update
 * then adds gravity into velocity, velocity into speed, and speed into the local position. When
 * the element is finished, the child is hidden and the element stays in place, where
 * ObjectGenerator can find it and revive it.
 */
using UnityEngine;

namespace Obnedor {
[System.Serializable]
public class PointForce {
	public Vector3	XYZ;
	public float	ForcePerSec;
}
[System.Serializable]
public class Gravity {
	public PointForce	Direction;
	public PointForce	Point;
}
public class Element_Gravity : ElementBase {
	private Gravity 	gravity;
	private Vector3		speed;
	private Vector3		velocity;
	private GameObject	child;

	// use this HOW TO USE »
	// Instantiate with Generator

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(this.isFinish) {
			child.SetActive(false);
			return;
		}
		if(this.isStart) {
			// Velocity grows by the normalized direction × ForcePerSec × deltaTime. For example, a
			// ForcePerSec of 9.8 at deltaTime 0.02 adds 0.196 per frame, and the position then
			// moves by the whole speed once per frame.
			velocity = velocity + gravity.Direction.XYZ * Time.deltaTime * gravity.Direction.ForcePerSec;
			speed = speed + velocity;
			this.transform.localPosition = this.transform.localPosition + speed;
		}
	}
	public void SetParameter(Gravity _gravity, PosDirection posDir, float life) {
		// A visual child is required. Without one, nothing is set, so a fresh element without a
		// child never starts.
		if(child == null) {
			if(this.transform.childCount > 0) {
				child = this.transform.GetChild(0).gameObject;
			}
			else return;
		}
		child.SetActive(true);
		gravity = _gravity;
		// Gravity is a class, so this normalizes the caller's own Direction vector in place.
		gravity.Direction.XYZ.Normalize();
		this.transform.localPosition = ObnedorTools.copyVector3(posDir.position);
		speed = ObnedorTools.copyVector3(posDir.direction);
		// The lifeTime setter also stamps the start time and sets isStart.
		this.lifeTime = life;
		velocity = new Vector3(0f, 0f, 0f);
		// Lets any component on the child reset itself; DontRequireReceiver means a child without
		// an Initialize method is not an error.
		child.SendMessage("Initialize", SendMessageOptions.DontRequireReceiver);
	}
}
}
