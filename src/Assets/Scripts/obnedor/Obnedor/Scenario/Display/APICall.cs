/*
 * Base for API calls run as coroutines through Call. It supplies two flag masks (network failures
 * and app-version, resource-version or maintenance states) for subclasses to test request error
 * types, and fetches the DataManager once, on first access.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Obnedor;

public abstract class APICall : MonoBehaviour
{
	protected const MFRequestErrorType NetworkError = 
		MFRequestErrorType.Http | MFRequestErrorType.SunServer | 
			MFRequestErrorType.InvalidJSON | MFRequestErrorType.NotConnect;        
	protected const MFRequestErrorType SystemError  = 
		MFRequestErrorType.AppVersion | MFRequestErrorType.ResourceVersion | MFRequestErrorType.Maintenance;
	
	private DataManager _dataManager;
	protected DataManager dataManager
	{
		get
		{
			if (_dataManager == null)
			{
				_dataManager = DataManager.GetDataManager();
			}
			return _dataManager;
		}
	}
	
	public abstract IEnumerator Call();
}
