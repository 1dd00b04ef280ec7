/*
 * A MonoBehaviour base that exposes the transform's local position as separate x, y and z
 * properties and as an x/y pair, and switches its game object on and off.
 */
using UnityEngine;

namespace ScenarioEngine
{
    public class BaseComponent : MonoBehaviour
    {
        public float x
        {
            get { return transform.localPosition.x; }
            // Vector3 is a struct, so the position is read, one axis replaced and the whole vector
            // written back; assigning transform.localPosition.x directly would not compile.
            set { var p = transform.localPosition; transform.localPosition = new Vector3(value, p.y, p.z); }
        }

        public float y
        {
            get { return transform.localPosition.y; }
            set { var p = transform.localPosition; transform.localPosition = new Vector3(p.x, value, p.z); }
        }

        public float z
        {
            get { return transform.localPosition.z; }
            set { var p = transform.localPosition; transform.localPosition = new Vector3(p.x, p.y, value); }
        }

        /// <summary>
        ///   x, y をまとめて設定する（z はそのまま）。
        /// </summary>
        public Vector2 vec2
        {
            get { return new Vector2(x, y); }
            // z is read through the z property before the new vector is built, so depth keeps its
            // current value.
            set { transform.localPosition = new Vector3(value.x, value.y, z); }
        }

        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }
    }
}
