/*
 * Plays one-shot sound effects on an AudioSource that Awake adds, so PlayOneShot must come after
 * Awake.
 */
using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// 効果音の再生（OptionalManagerSettings のオプションマネージャ）
	/// </summary>
	public class SEManager : MonoBehaviour
	{
		private AudioSource audioSource;

		void Awake()
		{
			audioSource = gameObject.AddComponent<AudioSource>();
		}

		public void PlayOneShot(AudioClip clip)
		{
			audioSource.PlayOneShot(clip);
		}
	}
}
