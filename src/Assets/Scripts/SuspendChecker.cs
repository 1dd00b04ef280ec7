/*
 * Keeps the screen awake while the app runs, and hands sleep back to the system setting while it
 * is paused.
 */
namespace Obnedor
{
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SuspendChecker : MonoBehaviour
{
	void Start( )
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void Update( )
	{
	}

	//復帰でコールされます。
	void OnApplicationPause( bool pause )
	{
		if( pause )
		{
			StartCoroutine( this.Suspend( ) );
		}
		else
		{
			StartCoroutine( this.Resume( ) );
		}
	}

	IEnumerator Suspend( )
	{
		DeviceConsole.Log( "on suspend" );
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		yield break;
	}

	IEnumerator Resume( )
	{
		DeviceConsole.Log( "on resume" );
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		yield break;
	}
}
}
