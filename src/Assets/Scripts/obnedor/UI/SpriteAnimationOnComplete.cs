/*
 * Watches the UISpriteAnimation on the same object and calls onComplete when isPlaying changes
 * from true to false. beforPlaying starts as true, so if the animation is not playing at the first
 * Update, onComplete fires then.
 */
using UnityEngine;

public class SpriteAnimationOnComplete : MonoBehaviour {
	public OnComplete onComplete;
	public delegate void OnComplete(UISpriteAnimation sa);

	private UISpriteAnimation spriteAnimation;
	private bool beforPlaying = true;

	// Use this for initialization
	void Start() {
		spriteAnimation = this.GetComponent<UISpriteAnimation>();
	}
	
	// Update is called once per frame
	void Update() {
		if(spriteAnimation != null) {
			// isPlaying is recorded after the check on every frame, so one stop fires once until
			// playback resumes.
			if(beforPlaying && !spriteAnimation.isPlaying && onComplete != null) {
				onComplete(spriteAnimation);
			}
			beforPlaying = spriteAnimation.isPlaying;
		}
	}
}
