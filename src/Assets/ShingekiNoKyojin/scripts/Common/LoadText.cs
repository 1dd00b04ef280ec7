/*
 * Loads a text asset from an asset bundle file in the temporary cache folder. StartLoadText
 * returns false and does nothing while a load is running. The coroutine reads the bundle, copies
 * the text into text, unloads the bundle, then calls the callback, which also runs on failure with
 * text left empty.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor
{
public class LoadText : MonoBehaviour
{
    public string text = string.Empty;

	protected AssetBundle	assetbundle
	{
		get;
		private set;
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	bool isLoadStarted = false;
	string	filename		= string.Empty;
	WWW www = null;
	System.Action	callback;

	public bool StartLoadText( string name, System.Action cb )
	{
		if( isLoadStarted )			return false;

		filename	= name;
		callback	= cb;
		StartCoroutine( StartLoad() );
		return true;
	}

	IEnumerator StartLoad()
	{
		isLoadStarted	= true;
		text = string.Empty;
		
		www= new WWW( "file://" + Application.temporaryCachePath + "/" + filename + ".unity3d" );
		DeviceConsole.Log( "load text file is file://" + Application.temporaryCachePath + "/" + filename + ".unity3d" );
		yield return www;

		if( string.IsNullOrEmpty( www.error ) )
		{
			assetbundle	= www.assetBundle;
		}
		www.Dispose();
		www	= null;			//開放漏れをwarnで出したくないので

		if( assetbundle != null )
		{
			string	TexObjectName = ObnedorTools.getFilenameWithoutPathAndExt( filename );

			TextAsset TA = assetbundle.Load( TexObjectName, typeof(TextAsset) ) as TextAsset;
			text = TA.text;

            //	TextAssetのfalseは、自身のSerializetargetは破壊しない（デバッグメニュー等から再取得する事も多いので）
            assetbundle.Unload( false );
		}
		assetbundle	= null;
			
		// Cleared before the callback so the callback can start another load.
		isLoadStarted	= false;

		//コールバック
		if( callback != null )	{ callback(); }
	}
}
}
