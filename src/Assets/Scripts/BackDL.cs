/*
 * Downloads extra resource files. The list is fetched from MFRequest.BaseURL and saved to the
 * cache, then compared with files already cached. Up to threads WWWLoadWriter components fetch the
 * missing files at a time. A coroutine polls the writers each frame, counts successes and ends on
 * the first failure with ErrorEnd or FullCapacity. The static checks read only the cached list and
 * download nothing.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace Obnedor
{
	// 追加リソースのダウンロード (リスト: 1行 "パス<TAB>サイズ[<TAB>チャプター]")
	public class BackDL : MonoBehaviour
	{
		public enum STATUS
		{
			Non ,
			Loading ,
			Success ,
			ErrorEnd ,
			FullCapacity ,// 容量不足
		}

		public STATUS Status{get;private set;}
		public int eternalCount{get;private set;}		// ダウンロードした総数
		public int totalDownloadCount{ get{ return( files == null ? 0 : files.Count ); } }	// 残りの数

		private Dictionary< string , long > files;		// 残りのファイル (成功分は WWWLoadWriter が消す)
		private List< WWWLoadWriter > writers = new List< WWWLoadWriter >( );

		static string CachePath( string name )
		{
			return( Application.temporaryCachePath + "/" + name );
		}

		// 取得済みリスト、まだ無ければ null
		static List< string[] > ReadList( )
		{
			string path = CachePath( ApplicationInfo.ResourceFiles );
			if( !File.Exists( path ) )
			{
				return( null );
			}
			List< string[] > list = new List< string[] >( );
			foreach( string line in File.ReadAllLines( path ) )
			{
				string[] f = line.Split( '\t' );
				// Lines with fewer than two tab fields are dropped.
				if( f.Length >= 2 )
				{
					list.Add( f );
				}
			}
			return( list );
		}

		// チャプター chapter までのファイルでキャッシュに無い物 (force なら全部)
		static Dictionary< string , long > Missing( List< string[] > list , int chapter , bool force )
		{
			Dictionary< string , long > res = new Dictionary< string , long >( );
			foreach( string[] f in list )
			{
				long size = long.Parse( f[ 1 ] );
				FileInfo fi = new FileInfo( CachePath( f[ 0 ] ) );
				// A missing third field counts as chapter 0. For example, "bg/a.png\t1200\t3" is
				// left out for chapter 2; for chapter 3 it is listed unless force is false and a
				// 1200-byte cache file exists. A non-numeric size or chapter throws.
				if( ( f.Length < 3 ? 0 : int.Parse( f[ 2 ] ) ) <= chapter && ( force || !fi.Exists || fi.Length != size ) )
				{
					res[ f[ 0 ] ] = size;
				}
			}
			return( res );
		}

		public static bool haveMinimunDataSet( )
		{
			// int.MaxValue covers every chapter, so this is true only when the list is cached and
			// no listed file is missing or has the wrong size.
			return( hasChapter( int.MaxValue ) );
		}

		public static bool hasChapter( int chapter )
		{
			List< string[] > list = ReadList( );
			return( list != null && Missing( list , chapter , false ).Count == 0 );
		}

		public static bool isNeedDownloadFile( string def )
		{
			List< string[] > list = ReadList( );
			if( list == null )
			{
				// With no cached list, every script counts as needed.
				return( true );
			}
			// Compares by suffix with extensions removed: def "ch1.txt" matches a missing
			// "scripts/ch1.bin".
			string script = Path.ChangeExtension( def , null );
			foreach( string name in Missing( list , int.MaxValue , false ).Keys )
			{
				if( Path.ChangeExtension( name , null ).EndsWith( script ) )
				{
					return( true );
				}
			}
			return( false );
		}

		// まだ読み込むファイルが残っているか
		public bool IsLoading( )
		{
			return( totalDownloadCount > 0 );
		}

		public void Stop( )
		{
			// This also ends Download, so its writers are destroyed here instead.
			StopAllCoroutines( );
			foreach( WWWLoadWriter w in writers )
			{
				Destroy( w );
			}
			writers.Clear( );
			files = null;
			if( Status == STATUS.Loading )
			{
				Status = STATUS.Non;
			}
		}

		public void StartDownload( bool fullHD , bool force , int threads )
		{
			// Does nothing while a download is already Loading; see Begin.
			Begin( force , threads , int.MaxValue );
		}

		public void StopAndStartDownload( bool fullHD , bool force , int threads , Action started )
		{
			StopAndStartDownload( fullHD , force , threads , int.MaxValue , started );
		}

		public void StopAndStartDownload( bool fullHD , bool force , int threads , int chapter , Action started )
		{
			// Stop turns Loading into Non, so Begin here always schedules a new Download, and
			// started runs right after.
			Stop( );
			Begin( force , threads , chapter );
			started( );
		}

		void Begin( bool force , int threads , int chapter )
		{
			if( Status != STATUS.Loading )
			{
				Status = STATUS.Loading;
				StartCoroutine( Download( force , threads , chapter ) );
			}
		}

		IEnumerator Download( bool force , int threads , int chapter )
		{
			using( WWW www = new WWW( MFRequest.BaseURL + "/" + ApplicationInfo.ResourceFiles ) )
			{
				yield return( www );
				if( !string.IsNullOrEmpty( www.error ) )
				{
					Status = STATUS.ErrorEnd;
					yield break;
				}
				Directory.CreateDirectory( Application.temporaryCachePath );
				File.WriteAllText( CachePath( ApplicationInfo.ResourceFiles ) , www.text );
			}
			files = Missing( ReadList( ) , chapter , force );
			// names is a snapshot, so writers may remove entries from files while this loop walks
			// names.
			List< string > names = new List< string >( files.Keys );
			int next = 0;
			while( next < names.Count || writers.Count > 0 )
			{
				// Walks backward so that RemoveAt does not shift writers not yet checked.
				for( int i = writers.Count - 1 ; i >= 0 ; i-- )
				{
					WWWLoadWriter w = writers[ i ];
					if( w.Status == WWWLoadWriter.STATUS.Loading )
					{
						continue;
					}
					if( w.Status != WWWLoadWriter.STATUS.Success )
					{
						// 失敗: 残りは files に残る (IsLoading)
						foreach( WWWLoadWriter o in writers )
						{
							Destroy( o );
						}
						writers.Clear( );
						Status = ( w.Status == WWWLoadWriter.STATUS.FullCapacity ) ? STATUS.FullCapacity : STATUS.ErrorEnd;
						yield break;
					}
					eternalCount++;
					writers.RemoveAt( i );
					Destroy( w );
				}
				// Tops up to threads writers each frame: with threads 3 and 10 names, 3 start at
				// once, then one more for each finished writer.
				while( writers.Count < threads && next < names.Count )
				{
					WWWLoadWriter w = WWWLoadWriter.Create( gameObject );
					w.SetLoadFile( MFRequest.BaseURL , names[ next ] , Application.temporaryCachePath , names[ next ] , force , files );
					writers.Add( w );
					next++;
				}
				yield return( null );
			}
			// Reached only when every name was started and every writer succeeded.
			Status = STATUS.Success;
		}
	}
}
