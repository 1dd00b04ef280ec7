/*
 * Runs a screen-covering veil through a fixed sequence of states. FadeOut is accepted from
 * NotStarted or Finished; it moves through FadeOutTween to FullFilling and raises start and
 * finished events around the subclass's OnFadeOut coroutine. FadeIn is accepted from FullFilling
 * or FadeOutTween; it runs OnFadeIn, reaches FadeFinished, raises its events and then destroys the
 * veil's game object. Subclasses supply OnAwake and the two coroutines.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Obnedor
{
	public abstract class FadeVeilBase : MonoBehaviour
	{
		public enum State{
			FadeNotStarted = 0,
			FadeOutTween,
			FullFilling,
			FadeInTween,
			FadeFinished,
		}

        public event Action onFadeOutStart;
        public event Action onFadeOutFinished;
        public event Action onFadeInStart;
        public event Action onFadeInFinished;
        
		/// <summary>
		/// Starts at FadeNotStarted, the zero value.
		/// </summary>
		public State state{
			get;
			private set;
		}

		void Awake()
		{
			this.OnAwake();
		}
		
		public abstract void OnAwake();

		#region FadeOut
		public void FadeOut()
		{
			if (this.state == State.FadeNotStarted || 
			    this.state == State.FadeFinished){
	            StartCoroutine(FadeOutExec());
			}
		}

		private IEnumerator FadeOutExec()
		{		
	        if (this.onFadeOutStart != null) {
	            this.onFadeOutStart();
	        }
            this.state = State.FadeOutTween;
	        yield return StartCoroutine(OnFadeOut());
			this.state = State.FullFilling;

	        if (this.onFadeOutFinished != null) {
	            if (this.onFadeOutFinished != null) {
	                this.onFadeOutFinished();
	            }
	        }
		}
		
		protected abstract IEnumerator OnFadeOut();

		#endregion

		#region FadeIn
		public void FadeIn()
		{
			// Calling FadeIn during FadeOutTween starts the fade-in while the fade-out coroutine
			// is still running.
			if (this.state == State.FullFilling || 
			    this.state == State.FadeOutTween){
	            StartCoroutine(FadeInExec());
			}
		}
		
		private IEnumerator FadeInExec()
		{		
	        if (this.onFadeInStart != null) {
	            this.onFadeInStart();
	        }

			this.state = State.FadeInTween;
	        yield return StartCoroutine(OnFadeIn());
			this.state = State.FadeFinished;

	        if (this.onFadeInFinished != null) {
	            if (this.onFadeInFinished != null) {
	                this.onFadeInFinished();
	            }
	        }

	        // Destruction comes after the finished handlers run, so listeners such as
	        // CommonManager see the event first.
	        Destroy(this.gameObject);
		}
		
		protected abstract IEnumerator OnFadeIn();

		#endregion

	}
}
