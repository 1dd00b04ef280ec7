/*
 * Loads textures or text assets from asset bundle files in the temporary cache folder in two ways.
 * StartLoadTexture runs a single load, refuses another while busy, and fills texture before
 * calling back with no argument. Queue adds requests to a list that _StartQueue serves one at a
 * time in arrival order, passing the loaded Texture or text to each request's own callback before
 * starting the next. The two paths keep separate busy flags but share the assetbundle property.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Obnedor
{
public class LoadTexture : MonoBehaviour
{
    public Texture texture;
	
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

	//=================================================================================
	//=================================================================================

	class Info
	{
		/// <summary>
		/// Holds one queued request; each Queue overload sets only one of callback and
		/// textCallback.
		/// </summary>
		public string					filename	{ get;set; }
		public System.Action<Texture>	callback	{ get;set; }
		public System.Action<string>	textCallback{ get;set; }
	}

	bool isLoadStarted = false;
	string	filename		= string.Empty;
	WWW www = null;
	System.Action	callback;

	/// <summary>
	/// Returns false without starting anything while a load begun by this method is still running.
	/// </summary>
	public bool StartLoadTexture( string name, System.Action cb )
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
		texture = null;
		
		www= new WWW( "file://" + Application.temporaryCachePath + "/" + filename + ".unity3d" );
		DeviceConsole.Log( "load texture file is file://" + Application.temporaryCachePath + "/" + filename + ".unity3d" );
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

			texture = assetbundle.Load( TexObjectName, typeof(Texture) ) as Texture;

			// Unloading with false frees the bundle but keeps the loaded texture usable.
			assetbundle.Unload( false );
		}
		assetbundle	= null;
			
		isLoadStarted	= false;

		//コールバック
		if( callback != null )	{ callback(); }
	}

	//=================================================================================
	//=================================================================================

	bool isLoading = false;
	List<Info> queue = new List<Info>();

	public void Queue( string name, System.Action<Texture> cb )
	{
		Info	i = new Info();
		i.filename	= name;
		i.callback	= cb;
		queue.Add( i );
		StartQueue();
	}
	public void Queue( string name, System.Action<string> callback )
	{
		Info	i = new Info();
		i.filename	= name;
		i.textCallback	= callback;
		queue.Add( i );
		StartQueue();
	}


	public void StartQueue()
	{
		// isLoading lets only one _StartQueue coroutine run; later requests wait in queue.
		if( queue.Count==0 )		return;
		if( isLoading )				return;

		isLoading = true;
		StartCoroutine( _StartQueue() );
	}

	IEnumerator _StartQueue()
	{
		Info	item	= queue[ 0 ];
		queue.RemoveAt( 0 );

		string				name			= item.filename;
		System.Action<Texture> callback		= item.callback;
		System.Action<string> 	textCallback= item.textCallback;
		Texture				tex		= null;
		string				text	= string.Empty;

		DeviceConsole.Log( "load texture file is file://" + Application.temporaryCachePath + "/" + name + ".unity3d" );

		WWW www = new WWW( "file://" + Application.temporaryCachePath + "/" + name + ".unity3d" );

		yield return www;

		if( string.IsNullOrEmpty( www.error ) )
		{
			assetbundle	= www.assetBundle;
		}
		www.Dispose();
		www	= null;			//開放漏れをwarnで出したくないので

		if( assetbundle != null )
		{
			// The texture callback wins if both are set; a request with neither still loads and
			// unloads the bundle but calls nothing.
			if( callback != null )
			{
				string	TexObjectName = ObnedorTools.getFilenameWithoutPathAndExt( name );
				tex = assetbundle.Load( TexObjectName, typeof(Texture) ) as Texture;
			}
			else if( textCallback != null )
			{
				string	TexObjectName = ObnedorTools.getFilenameWithoutPathAndExt( name );
				TextAsset	TA = assetbundle.Load( TexObjectName, typeof(TextAsset) ) as TextAsset;
				text	= TA.text;
			}

            //	TextAsset等のfalseは、自身のSerializetargetは破壊しない
			assetbundle.Unload( false );
		}
		assetbundle	= null;
			
		//コールバック
		if( callback != null )		{ callback( tex ); }
		else if( textCallback != null )	{ textCallback( text ); }

		isLoading = false;
		// Chains to the next request after the current callback, so a callback that queues more
		// work is served in turn.
		if( queue.Count > 0 )		{ StartQueue(); }
	}
}
}
