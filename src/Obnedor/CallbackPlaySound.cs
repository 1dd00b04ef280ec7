/*
 * Plays the assigned clip through NGUITools when PlaySound runs, unless no clip is set.
 */
using UnityEngine;

namespace Obnedor{
[AddComponentMenu("NGUIExtends/CallbackPlaySound")]
	public class CallbackPlaySound : MonoBehaviour {
		public AudioClip	sound;

		void PlaySound(){
			if(sound!=null)		NGUITools.PlaySound(sound);
		}
}
}
