/*
 * A plain Layer that adds only a settable prefab name string.
 */
namespace ScenarioEngine
{
    public class CursorLayer : Layer
    {
        /// <summary>
        /// プレハブ名を取得する。
        /// </summary>
        public string prefabName { get; set; }
    }
}
