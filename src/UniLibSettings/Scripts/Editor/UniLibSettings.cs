#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

public class UniLibSettings : ScriptableObject {
	
	const string settingsAssetName 		= "UniLibSettings";
	const string settingsPath 			= "UniLibSettings/Resources";
	const string settingsAssetExtension	= ".asset";
	
	#region Serialized information needed
	[SerializeField] int _iOSPartytrackAppID = 0;
	[SerializeField] int _AndroidPartytrackAppID = 0;
	[SerializeField] string _iOSFlurryAppID = string.Empty;
	[SerializeField] string _AndroidFlurryAppID = string.Empty;
	[SerializeField] string _iOSTapjoyAppID = string.Empty;
	[SerializeField] string _iOSTapjoyAppSecretKey = string.Empty;
	[SerializeField] string _AndroidTapjoyAppID = string.Empty;
	[SerializeField] string _AndroidTapjoyAppSecretKey = string.Empty;
	[SerializeField] string _iOSPartytrackAppKey = string.Empty;
	[SerializeField] string _AndroidPartytrackAppKey = string.Empty;
	#endregion
	
	#region Property accessors
	
	private static UniLibSettings instance;
	private static UniLibSettings Instance {
		get {
			if (instance == null) {
				instance = Resources.Load(settingsAssetName) as UniLibSettings;
				if (instance == null) {
					// If not found, autocreate the asset object.
					instance = ScriptableObject.CreateInstance<UniLibSettings>();
					
					#if UNITY_EDITOR
					System.IO.Directory.CreateDirectory(Application.dataPath + "/" + settingsPath);
					AssetDatabase.CreateAsset(instance, "Assets/" + settingsPath + "/" + settingsAssetName + settingsAssetExtension);
					EditorUtility.SetDirty(instance);
					#endif
				}
				
			}
			return instance;
		}
	}
	
	#region	flurry Setting
	public static string iOSFlurryAppID
	{
		get { return Instance._iOSFlurryAppID; }
		set {
			if (Instance._iOSFlurryAppID != value) {
				Instance._iOSFlurryAppID = value;
				DirtyEditor();
			}
		}
	}

	public static string AnrdoidFlurryAppID
	{
		get { return Instance._AndroidFlurryAppID; }
		set {
			if (Instance._AndroidFlurryAppID != value) {
				Instance._AndroidFlurryAppID = value;
				DirtyEditor();
			}
		}
	}

	public static string CurrentFlurryAppID
	{
		get { 
			#if UNITY_ANDROID
			return AnrdoidFlurryAppID;
			#else
			return iOSFlurryAppID;
			#endif
		}
	}
	#endregion

	private static void DirtyEditor() {
		#if UNITY_EDITOR
		EditorUtility.SetDirty(instance);
		#endif
	}


	#region Tapjoy Setting
	public static string iOSTapjoyAppID
	{
		get { return Instance._iOSTapjoyAppID; }
		set {
			if (Instance._iOSTapjoyAppID != value) {
				Instance._iOSTapjoyAppID = value;
				DirtyEditor();
			}
		}
	}

	public static string iOSTapjoyAppSecretKey
	{
		get { return Instance._iOSTapjoyAppSecretKey; }
		set {
			if (Instance._iOSTapjoyAppSecretKey != value) {
				Instance._iOSTapjoyAppSecretKey = value;
				DirtyEditor();
			}
		}
	}

	public static string AnrdoidTapjoyAppID
	{
		get { return Instance._AndroidTapjoyAppID; }
		set {
			if (Instance._AndroidTapjoyAppID != value) {
				Instance._AndroidTapjoyAppID = value;
				DirtyEditor();
			}
		}
	}

	public static string AnrdoidTapjoyAppSecretKey
	{
		get { return Instance._AndroidTapjoyAppSecretKey; }
		set {
			if (Instance._AndroidTapjoyAppSecretKey != value) {
				Instance._AndroidTapjoyAppSecretKey = value;
				DirtyEditor();
			}
		}
	}

	public static string CurrentTapjoyAppID
	{
		get { 
			#if UNITY_ANDROID
			return AnrdoidTapjoyAppID;
			#else
			return iOSTapjoyAppID;
			#endif
		}
	}

	public static string CurrentTapjoyAppSecretKey
	{
		get { 
			#if UNITY_ANDROID
			return AnrdoidTapjoyAppSecretKey;
			#else
			return iOSTapjoyAppSecretKey;
			#endif
		}
	}

	#endregion

	#region Partytrack Setting
	public static int iOSPartytrackAppID
	{
		get { return Instance._iOSPartytrackAppID; }
		set {
			if (Instance._iOSPartytrackAppID != value) {
				Instance._iOSPartytrackAppID = value;
				DirtyEditor();
			}
		}
	}

	public static string iOSPartytrackAppKey
	{
		get { return Instance._iOSPartytrackAppKey; }
		set {
			if (Instance._iOSPartytrackAppKey != value) {
				Instance._iOSPartytrackAppKey = value;
				DirtyEditor();
			}
		}
	}

	public static int AnrdoidPartytrackAppID
	{
		get { return Instance._AndroidPartytrackAppID; }
		set {
			if (Instance._AndroidPartytrackAppID != value) {
				Instance._AndroidPartytrackAppID = value;
				DirtyEditor();
			}
		}
	}

	public static string AnrdoidPartytrackAppKey
	{
		get { return Instance._AndroidPartytrackAppKey; }
		set {
			if (Instance._AndroidPartytrackAppKey != value) {
				Instance._AndroidPartytrackAppKey = value;
				DirtyEditor();
			}
		}
	}

	public static int CurrentPartytrackAppID
	{
		get { 
#if UNITY_ANDROID
			return AnrdoidPartytrackAppID;
#else
			return iOSPartytrackAppID;
#endif
		}
	}

	public static string CurrentPartytrackAppKey
	{
		get { 
#if UNITY_ANDROID
			return AnrdoidPartytrackAppKey;
#else
			return iOSPartytrackAppKey;
#endif
		}
	}
	#endregion

	#endregion
}
