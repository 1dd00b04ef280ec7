/*
 * SceneBase subclass whose ShowPopup creates a Resources prefab under commonManager.popupRoot.
 */
using UnityEngine;
using Obnedor;

public class Sample2Scene : SceneBase
{
	/// <summary>
	/// ポップアップ表示
	/// </summary>
	private void ShowPopup()
	{
		// リソースから生成する場合はCreateFromResourcePrefabInParent関数
		// 生成までやってくれる
		ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/ExamplePopup", commonManager.popupRoot);
	}
}
