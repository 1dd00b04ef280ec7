using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// シーン名を入れるフィールドの印
	/// </summary>
	public class SceneNameAttribute : PropertyAttribute
	{
	}
}
