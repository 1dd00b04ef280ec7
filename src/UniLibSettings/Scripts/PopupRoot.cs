using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// ポップアップの親になるオブジェクトの目印
	/// </summary>
	public class PopupRoot : MonoBehaviour
	{
	}
}
