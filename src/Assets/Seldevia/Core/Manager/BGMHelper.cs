/*
 * Drives one looping BGM AudioSource with a state machine. Public methods return early once the
 * source is null. Otherwise they forward to the current state, which moves on by assigning a new
 * state whose constructor stops, starts or pauses the source. Fades advance only in Update, which
 * must be called once per frame.
 */
using UnityEngine;

namespace ScenarioEngine{
internal class BGMHelper{
	public string soundName{ get; private set; }
	public AudioSource audioSource;

	/// <summary>
	/// Replaced only by the nested states; each transition builds the next state object, except a
	/// resumed pause, which reinstates the state it saved.
	/// </summary>
	private State state;
	public bool finishedFadeOut{ get; internal set; }

	public BGMHelper(string name, AudioSource source){
		soundName = name;
		audioSource = source;
		state = new WaitState(this);
	}

	public void Play(){
		if(audioSource == null){ return; }

		state.Play();
	}

	public void Play(float fadeTime){
		if(audioSource == null){ return; }
		
		state.Play(fadeTime);
	}

	public void Stop(){
		if(audioSource == null){ return; }

		state.Stop();
	}

	public void Stop(float fadeTime){
		if(audioSource == null){ return; }

		state.Stop(fadeTime);
	}

	public void Pause(){
		if(audioSource == null){ return; }

		state.Pause();
	}

	public void Pause(float fadeTime){
		if(audioSource == null){ return; }

		state.Pause(fadeTime);
	}

	/// <summary>
	/// Stops first, then removes the component; Unity's null check then reports the destroyed
	/// source as null, so later calls on this helper return early.
	/// </summary>
	public void Destroy(){
		if(audioSource == null){ return; }

		state.Stop();
		GameObject.Destroy(audioSource);
	}

	public void Update(){
		if(audioSource == null){ return; }

		state.Update();
	}

	// state start class

	private class State
	{
		protected BGMHelper helper;

		public State(BGMHelper helper){
			this.helper = helper;
		}
		/// <summary>
		/// Base methods do nothing, so any request a state does not override is ignored, e.g. Pause
		/// while waiting.
		/// </summary>
		internal virtual void Play(){}
		internal virtual void Play(float fadeTime){}
		internal virtual void Stop(){}
		internal virtual void Stop(float fadeTime){}
		internal virtual void Pause(){}
		internal virtual void Pause(float fadeTime){}
		internal virtual void Update(){}
	}

	private class WaitState : State {
		// none

		public WaitState(BGMHelper helper) : base(helper) {
			// Stops the source only if it is playing; a paused source stays paused until the next
			// Play.
			if(helper.audioSource.isPlaying){
				helper.audioSource.Stop();
			}
		}

		internal override void Play(){
			helper.state = new BGMHelper.PlayState(helper);
		}

		internal override void Play(float fadeTime){
			helper.state = new BGMHelper.FadeInState(helper, fadeTime);
		}

	}

	private class PauseState : State
	{
		private State previousState;

		public PauseState(BGMHelper helper) : base(helper){
			helper.audioSource.Pause();
		}

		public PauseState(BGMHelper helper, State previous) : this(helper){
			previousState = previous;
		}

		internal override void Play(){
			Debugger.Log("play in pause");
			// Without a saved state, as after a fade-out that ended in Pause, a fresh PlayState
			// starts the source at full volume; otherwise the saved state returns and the source
			// is restarted with Play.
			if(previousState == null){
				helper.state = new BGMHelper.PlayState(helper);
			}else{
				helper.state = previousState;
				helper.audioSource.Play();
			}
		}

		internal override void Play(float fadeTime){
			helper.state = new BGMHelper.FadeInState(helper, fadeTime);
		}

		internal override void Stop(){
			helper.state = new BGMHelper.WaitState(helper);
		}
		
		internal override void Stop(float fadeTime){
			helper.state = new BGMHelper.FadeOutState(helper, fadeTime, BGMHelper.FadeOutState.Next.Wait);
		}
	}

	private class PlayState : State
	{
		// none

		public PlayState(BGMHelper helper) : base(helper){
			// Only a stopped or paused source is reset to full volume and started; coming from a
			// finished fade-in, the track keeps playing.
			if(!helper.audioSource.isPlaying){
				helper.audioSource.volume = 1.0f;
				helper.audioSource.Play();
			}
		}

		internal override void Stop(){
			helper.state = new BGMHelper.WaitState(helper);
		}
		
		internal override void Stop(float fadeTime){
			helper.state = new BGMHelper.FadeOutState(helper, fadeTime, BGMHelper.FadeOutState.Next.Wait);
		}

		internal override void Pause(){
			helper.state = new BGMHelper.PauseState(helper, this);
		}
		
		internal override void Pause(float fadeTime){
			helper.state = new BGMHelper.FadeOutState(helper, fadeTime, BGMHelper.FadeOutState.Next.Pause);
		}
	}

	private class FadeInState : State {
		private float fadeTime;
		private float startVolume;
		private float deltaTime;

		public FadeInState(BGMHelper helper, float fadeTime) : base(helper) {
			this.fadeTime = fadeTime;
			if(!helper.audioSource.isPlaying){
				helper.audioSource.volume = 0f;
				helper.audioSource.Play();
			}
		}

		internal override void Stop(){
			helper.state = new BGMHelper.WaitState(helper);
		}
		
		internal override void Stop(float fadeTime){
			helper.state = new BGMHelper.FadeOutState(helper, fadeTime, BGMHelper.FadeOutState.Next.Wait);
		}
		
		internal override void Pause(){
			helper.state = new BGMHelper.PauseState(helper, this);
		}
		
		internal override void Pause(float fadeTime){
			helper.state = new BGMHelper.FadeOutState(helper, fadeTime, BGMHelper.FadeOutState.Next.Pause);
		}

		internal override void Update(){
			deltaTime += Time.deltaTime;
			// Lerp clamps its factor to 0..1; with fadeTime 2, after 0.5 s the volume is 0.25, and
			// once the elapsed time reaches 2 the state becomes PlayState.
			helper.audioSource.volume = Mathf.Lerp(0.0f, 1.0f, deltaTime / fadeTime);
			if(deltaTime >= fadeTime){
				Debugger.Log("sound fadein finish!");
				helper.state = new BGMHelper.PlayState(helper);
			}
		}
	}

	private class FadeOutState : State {
		public enum Next {
			Pause,
			Wait,
		}

		private Next next;
		private float fadeTime;
		private float deltaTime;
		private float startVolume;

		public FadeOutState(BGMHelper helper, float fadeTime, Next next) : base(helper) {
			this.fadeTime = fadeTime;
			this.next = next;
			// Fades from the volume at entry, so a fade-out begun at 0.6 during a fade-in reaches
			// 0.3 after half of fadeTime.
			startVolume = helper.audioSource.volume;
		}

		internal override void Play(){
			helper.state = new BGMHelper.PlayState(helper);
		}

		internal override void Play(float fadeTime){
			helper.state = new BGMHelper.FadeInState(helper, fadeTime);
		}

		internal override void Stop(){
			helper.state = new BGMHelper.WaitState(helper);
		}

		internal override void Stop(float fadeTime){
			// Only retargets the ending; the fade already running keeps its original duration.
			next = Next.Wait;
		}

		internal override void Pause(){
			helper.state = new BGMHelper.PauseState(helper, this);
		}

		internal override void Update(){
			deltaTime += Time.deltaTime;
			helper.audioSource.volume = Mathf.Lerp(startVolume, 0.0f, deltaTime / fadeTime);
			if(deltaTime >= fadeTime){
				Debugger.Log("sound fadeout finish!");
				helper.finishedFadeOut = true;
				if(next == Next.Wait){
					helper.state = new BGMHelper.WaitState(helper);
				}else if(next == Next.Pause){
					// No previous state is saved, so a later Play builds a new PlayState that
					// restores full volume.
					helper.state = new BGMHelper.PauseState(helper);
				}
			}
		}
	}
}
}
