/*
 * Downloads one file with WWW and writes it to disk, reporting the outcome through Status, which
 * callers poll. SetLoadFile stores the paths and starts the coroutine; on a verified write the
 * file's name is removed from the caller's resource dictionary.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Obnedor;

public class WWWLoadWriter : MonoBehaviour , System.IDisposable
{
	public enum STATUS
	{
		Non ,
		Loading ,
		Success ,
		FullCapacity ,// 容量不足
		ErrorEnd ,
	}
	
	public STATUS Status{get;private set;}
	private WWW www = null;

	public string LoadPath;
	public string LoadFile;
	public string WritePath;
	public string WriteFile;
	public bool OverWrite;
	private Dictionary< string , long > allResources;

	/// <summary>
	/// Adds a new instance to the given GameObject and returns it.
	/// </summary>
	public static WWWLoadWriter Create( GameObject go )
	{
		return( go.AddComponent< WWWLoadWriter >( ) );
	}

	void Awake( )
	{
		Status = STATUS.Non;
	}
	
	void Start( )
	{
	}

	void Update( )
	{
	}

	void OnDestroy( )
	{
		if( www != null )
		{
			www.Dispose( );
		}
	}

	/// <summary>
	/// Refuses with false while a download is in progress; otherwise stores the paths and starts
	/// loading.
	/// </summary>
	public bool SetLoadFile( string _LoadPath , string _LoadFile , string _WritePath , string _WriteFile , bool _OverWrite , Dictionary< string , long > allResources )
	{
		if( Status != STATUS.Loading )
		{
			LoadPath = _LoadPath;
			LoadFile = _LoadFile;
			WritePath = _WritePath;
			WriteFile = _WriteFile;
			OverWrite = _OverWrite;
			// Stores the caller's dictionary itself, so the removal in Write is seen by the
			// caller.
			this.allResources	= allResources;
			TextVRAM.addText( WriteFile );
			DeviceConsole.Log( WriteFile );
			StartCoroutine( LoadAndWrite( ) );
			return( true );
		}
		return( false );
	}

	IEnumerator LoadAndWrite( )
	{
		Status = STATUS.Loading;
		using( www = new WWW( this.LoadPath + "/" + this.LoadFile ) )
		{
			// Waits for the download; an empty error string means it succeeded.
			yield return( www );
			if( string.IsNullOrEmpty( www.error ) )
			{
				string dir_path = System.IO.Path.GetDirectoryName( this.WritePath + "/" + this.WriteFile );

				if( !System.IO.Directory.Exists( dir_path ) )
				{
					System.IO.Directory.CreateDirectory( dir_path );
				}
				if( System.IO.File.Exists( this.WritePath + "/" + this.WriteFile ) )
				{
					System.IO.File.Delete( this.WritePath + "/" + this.WriteFile );
				}

				Write( www.bytes );
			}
			else
			{
				Status = STATUS.ErrorEnd;
			}
		}
		www = null;
		// Forces a collection after the download buffer has been released.
		System.GC.Collect( );
	}
	
	void Write( byte[] bytes )
	{
		string			FilePathName = WritePath + "/" + WriteFile;
		try
		{
			using( System.IO.FileStream fs = System.IO.File.Create( FilePathName ) )
			{
				fs.Write( bytes , 0 , bytes.Length );
			}
			FileInfo fi	= new System.IO.FileInfo( FilePathName );
			// The write counts as a success only when the file on disk is exactly as long as the
			// download; otherwise the file is deleted and the status becomes ErrorEnd.
			if( www.bytes.Length == fi.Length )
			{
				Status = STATUS.Success;
				this.allResources.Remove(WriteFile);
				return;
			}
			Debug.Log( "file is broken!!!!" );
			System.IO.File.Delete( FilePathName );
			Status = STATUS.ErrorEnd;
			return;
		}
		catch ( System.Exception e )
		{
			Debug.Log( e );
			System.IO.File.Delete( this.WritePath + "/" + this.WriteFile );
			Status = STATUS.FullCapacity;
		}
	}

	public void Dispose( )
	{
		if( www != null )
		{
			www.Dispose( );
			www = null;
		}
	}
}
