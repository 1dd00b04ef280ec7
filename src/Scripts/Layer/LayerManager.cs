/*
 * Builds and tracks the scenario's layer tree as a singleton. On Awake it empties the root layer
 * found under the engine object, then creates one layer per configured entry, positions it, adds
 * it under the root and registers it by name. The first text, line cursor and page cursor layers
 * built become the current ones, which later calls can swap by layer or by name. Static helpers
 * look up layers by name, add layers in front of all others, remove them, and enable or disable
 * every component under the root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScenarioEngine
{
	public class LayerManager : Singleton<LayerManager>
	{
		/// <summary>
		/// Gap in z between the current front-most layer and one made by CreateFrontLayer; lower z
		/// counts as further forward.
		/// </summary>
		const float DEFAULT_LAYER_Z_DIFFERENCT = 10f;
		
		const string ROOT_LAYER_NAME = "RootLayer";
		
		private Layer rootLayer;
		
		private TextLayer textLayer;
		private TextLayer nameLayer;

		private CursorLayer lineCursorLayer;
		private CursorLayer pageCursorLayer;

		/// <summary>
		/// Registered layers keyed by name; Dictionary.Add throws on a repeated name, so every
		/// configured and generated name must be distinct.
		/// </summary>
		private Dictionary<string, Layer> layers;
		
		private int counter;

		public static Layer GetRootLayer ()
		{
			return instance.rootLayer;
		}

		public static Type GetLayer<Type>(string layerName) where Type : Layer
		{
			if (instance.layers.ContainsKey (layerName)) {
				return instance.layers [layerName] as Type;
			} else {
				return null;
			}
		}

		/**
		 * Returns the z coordinate at the foremost
		 */ 
		public static float GetFrontZ ()
		{
			// Starts at 0, so the result is the smallest registered z but never above 0: layers at
			// 0, -10 and -25 give -25, and no layers give 0.
			float minimum = 0f;
			foreach (KeyValuePair<string, Layer> pair in instance.layers) {
				if (minimum > pair.Value.z) {
					minimum = pair.Value.z;
				}
			}
			return minimum;
		}
		
		public static string GetRandomLayerName ()
		{
			instance.counter ++;
			return instance.counter.ToString ();
		}

		public static Layer CreateFrontLayer ()
		{
			// The new layer gets z equal to the front z minus 10, e.g. -35 when the front-most is
			// -25, and a counter-based name under which it is registered.
			Layer newLayer = _CreateLayer ();
			instance.rootLayer.AddChild (newLayer);
	
			// create new layer on the front side
			newLayer.z = GetFrontZ () - DEFAULT_LAYER_Z_DIFFERENCT;
			newLayer.name = GetRandomLayerName ();
			instance.rootLayer.AddChild (newLayer);

			instance.layers.Add (newLayer.name, newLayer);
			return newLayer;
		}

		public static bool RemoveLayer (Layer layer)
		{
			if (layer == null) {
				return false;
			}
			
			if (!instance.layers.ContainsValue (layer)) {
				return false;
			}

			foreach (KeyValuePair<string, Layer> pair in instance.layers) {
				if (pair.Value == layer) {
					instance.layers.Remove (pair.Key);
					instance.rootLayer.RemoveChild (layer);
					layer = null;
					// Returning right after Remove means the dictionary is not enumerated again
					// after it changes; only the first key holding this layer is removed.
					return true;
				}
			}
			return false;
		}

		public static ContinuousTextLayer CreateContinuousTextLayer ()
		{
			int width = Setting.width;
			int height = Setting.height;
			
			return CreateContinuousTextLayer (width, height);
		}

		public static ContinuousTextLayer CreateContinuousTextLayer (int width, int height)
		{
			ContinuousTextLayer layer = _CreateContinuousTextLayer ();
			// The layer is neither added under the root nor registered, so GetLayer cannot find
			// it.
			layer.Initialize (width, height);
			return layer;
		}

		public static Type GetCurrentTextLayer<Type> () where Type : TextLayer
		{
			return instance.textLayer as Type;
		}

		public static void SetCurrentTextLayer (TextLayer layer)
		{
			instance.textLayer = layer;
		}

		public static void SetCurrentTextLayer (string layerName)
		{
			// An unknown name, or a layer that is not a TextLayer, sets the current text layer to
			// null.
			instance.textLayer = GetLayer<TextLayer> (layerName);
		}

		public static Type GetCurrentNameLayer<Type> () where Type : TextLayer
		{
			return instance.nameLayer as Type;
		}

		public static void SetCurrentNameLayer (TextLayer layer)
		{
			instance.nameLayer = layer;
		}

		public static void SetCurrentNameLayer (string layerName)
		{
			instance.nameLayer = GetLayer<TextLayer> (layerName);
		}

		public static CursorLayer GetLineCusorLayer ()
		{
			return instance.lineCursorLayer;
		}
		
		public static CursorLayer GetPageCursorLayer ()
		{
			return instance.pageCursorLayer;
		}

		#region Utility

		public static void DisableAllLayer ()
		{
			SetAllLayerEnabled (false);
		}
		
		public static void EnableAllLayer ()
		{
			SetAllLayerEnabled (true);
		}

		#endregion
		
		protected override void Awake ()
		{
			base.Awake ();

			// The root is the child named RootLayer of the ScenarioEngine singleton's transform;
			// its old children are removed before the configured layers are rebuilt.
			rootLayer = Singleton<ScenarioEngine>.instance.transform.Find (ROOT_LAYER_NAME).gameObject.GetComponent<Layer> ();

			if (rootLayer == null) {
				Debugger.Exception ("root layer not found!");
			}
			rootLayer.RemoveAllChildren ();

			layers = new Dictionary<string, Layer> ();
			textLayer = null;

			List<Setting.Layer> layerSettings = Setting.layer;
			Layer appendedLayer = null;
			
			// Settings are handled in list order, which is also the order layers are added under
			// the root.
			foreach (Setting.Layer layer in layerSettings) {
				switch (layer.type) {
				case Setting.LayerType.Normal: {
					appendedLayer = _CreateLayer ();
					break;
					}
					
				case Setting.LayerType.Text: {
					ContinuousTextLayer tmpLayer = _CreateContinuousTextLayer ();
					tmpLayer.Initialize (layer.width, layer.height);

					if (textLayer == null) {
						textLayer = tmpLayer;
					}
					appendedLayer = tmpLayer;
					break;
					}

				case Setting.LayerType.Texture: {
					appendedLayer = _CreateLayer ();
					UITexture tex = NGUITools.AddWidget<UITexture> (appendedLayer.gameObject);

					UITexture uiTexture = tex.GetComponent<UITexture> ();
					uiTexture.pivot = UIWidget.Pivot.TopLeft;
					// Depth is the negated z truncated to int, so z -20 gives depth 20 and lower z
					// maps to higher depth.
					uiTexture.depth = -(int) layer.z;
					uiTexture.material = new Material (uiTexture.shader);

					if (!string.IsNullOrEmpty (layer.image)) {
						SetInitialTexture (uiTexture, layer.image);
					} else {
						uiTexture.width = uiTexture.height = 0;
					}

					uiTexture.transform.localPosition = new Vector3 (0, 0, 0);
					break;
					}

				case Setting.LayerType.LineCursor: {
					CursorLayer tmpLayer = _CreateCursorLayer ();
					tmpLayer.prefabName = layer.cursorPrefabName;
					if (lineCursorLayer == null) {
						lineCursorLayer = tmpLayer;
					}
					appendedLayer = tmpLayer;
					break;
					}

				case Setting.LayerType.PageCursor: {
					CursorLayer tmpLayer = _CreateCursorLayer ();
					tmpLayer.prefabName = layer.cursorPrefabName;
					if (pageCursorLayer == null) {
						pageCursorLayer = tmpLayer;
					}
					appendedLayer = tmpLayer;
					break;
					}
				case Setting.LayerType.TextureList: {
					// 今の所、5まで
					appendedLayer = _CreateLayer ();
					// Builds five empty stacked textures, each with depth one higher and local z
					// one lower than the last, e.g. base depth 20 gives 20 to 24 at z 0 to -4.
					for (var j=0; j<5; j++) {
						UITexture tex = NGUITools.AddWidget<UITexture> (appendedLayer.gameObject);

						UITexture uiTexture = tex.GetComponent<UITexture> ();
						uiTexture.pivot = UIWidget.Pivot.TopLeft;
						uiTexture.depth = -(int) layer.z + j;
						uiTexture.material = new Material (uiTexture.shader);
						uiTexture.width = uiTexture.height = 0;
						uiTexture.transform.localPosition = new Vector3 (0, 0, -j);
					}
					break;
				}
				}
				// Every type gets position, active state and name from its setting before being
				// added and registered.
				appendedLayer.x = layer.x;
				appendedLayer.y = layer.y;
				appendedLayer.z = layer.z;
				if (!layer.isActive) {
					appendedLayer.Deactivate ();
				}
				appendedLayer.name = layer.name;

				rootLayer.AddChild (appendedLayer);

				layers.Add (appendedLayer.name, appendedLayer);
			}
			Debugger.Log ("layers info is " + layers);
		}

		private void SetInitialTexture (UITexture uiTexture, string path)
		{
			// Loading is queued, so the texture, its pixel-perfect size and its scaling are
			// applied in the callback after Awake has returned.
			ResourceManager.LoadTextureQueue (path, (Texture texture) => {
				
				uiTexture.mainTexture = texture;
				uiTexture.MakePixelPerfect ();
				ActorUtility.ScaleTexture (uiTexture);
			});
		}

		private static void SetAllLayerEnabled (bool enabled)
		{
			Layer rootLayer = GetRootLayer ();

			// Includes components on the root object itself, and the default overload skips
			// inactive descendants, so deactivated layers keep their enabled flags.
			MonoBehaviour[] components = rootLayer.gameObject.GetComponentsInChildren<MonoBehaviour>();
			foreach (MonoBehaviour c in components) {
				c.enabled = enabled;
			}
		}

		private static Layer _CreateLayer ()
		{
			return Layer.CreateLayer<Layer> ("Layer");
		}

		private static ContinuousTextLayer _CreateContinuousTextLayer ()
		{
			return Layer.CreateLayer<ContinuousTextLayer> ("ContinuousTextLayer");
		}

		private static CursorLayer _CreateCursorLayer ()
		{
			return Layer.CreateLayer<CursorLayer> ("CursorLayer");
		}
	}
}
