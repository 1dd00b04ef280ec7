/*
 * Shows goChild only when the count fetched by APICallPresentHistory counts as an update under the
 * saved system data. Callers run UpdateIndicator as a coroutine. The child is hidden first, so a
 * failed request leaves it hidden.
 */
using System.Collections;
using System.Collections.Generic;
using Obnedor;
using UnityEngine;

namespace Obnedor
{
	public class InformationUpdater : MonoBehaviour
	{
		[SerializeField] private GameObject		goChild		= null;

		private DataManager	dataManager	= null;

		private void Awake()
		{
			dataManager	= DataManager.GetDataManager();

			//オブジェクトの表示・非表示
			goChild.SetActive( false );
		}

		private void Start()
		{

		}

		private void Update()
		{

		}

		//通信処理。終わったら本体側のアップデート
		public IEnumerator UpdateIndicator()
		{
			yield return StartCoroutine( UpdateIndicatorbody() );
		}

		//更新部
		private IEnumerator UpdateIndicatorbody()
		{
			goChild.SetActive( false );

			//お知らせ図鑑
			APICallPresentHistory	api	= gameObject.AddComponent<APICallPresentHistory>();
			yield return StartCoroutine( api.Call() );

			//お知らせ
			if( api.responseType == APICallPresentHistory.ResponseType.NoError )
			{
				if( dataManager.systemSaveData.isPresentHistoryUpdate( api.GetCount ) )
				{
					goChild.SetActive( true );
				}
			}
		}
	}
}
