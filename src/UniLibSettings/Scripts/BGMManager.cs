using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// BGMのマネージャ（OptionalManagerSettings のオプションマネージャ）
	/// </summary>
	public class BGMManager : MonoBehaviour
	{
	}
}
