/*
 * On Awake, appends "__L" or "__B" to LoadPrefab based on two Aspect checks, loads that prefab
 * from Resources and instantiates it under TopAnchor with a reset local transform.
 */
using UnityEngine;
using Obnedor;

namespace Obnedor
{
		[AddComponentMenu("Obnedor/AutoPrefabLoader")]
		public class AutoPrefabLoader : MonoBehaviour
		{

			public string LoadPrefab;
			public NGUIAutoScreenScalerDouble ASSD;
			public GameObject TopAnchor;
			public Aspect.ScreenResolution changeLimitWidth = Aspect.ScreenResolution.FULLHD_9v16_1080x1920;

			void Awake ()
			{
				string resourceName = string.Empty;
				if (Aspect.isOverScreenWidth (changeLimitWidth)) {
					if (Aspect.canUseTextureSize (2048)) {
						resourceName = LoadPrefab + "__L";	
					} else {
						resourceName = LoadPrefab + "__B";						
						// Only on a screen over the width limit that fails the 2048 texture check:
						// the base prefab loads and ASSD's large sizes take the base values.
						ASSD.manualHeight_Large = ASSD.manualHeight;
						ASSD.manualWidth_Large = ASSD.manualWidth;
					}
						
				} else {
					resourceName = LoadPrefab + "__B";						
				}
				GameObject prefab = Resources.Load (resourceName) as GameObject;
				ObnedorTools.AddChild (TopAnchor, prefab, true);
			}

			// Use this for initialization
			void Start ()
			{
		
			}
	
			// Update is called once per frame
			void Update ()
			{
		
			}
		}
}
