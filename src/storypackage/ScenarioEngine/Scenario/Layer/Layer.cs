/*
 * Layer is the base scene component. It wraps its GameObject's transform with helpers to add,
 * list, detach and destroy children, plus static factories that create a new root GameObject
 * carrying a component of type T. Destruction goes through GameObject.Destroy, which Unity defers
 * to the end of the frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine
{
    public class Layer : BaseComponent
    {
        #region - Public Methods -

        /// <summary>
        ///   子オブジェクトを追加する。
        /// </summary>
        public void AddChild(GameObject child)
        {
            // Local position, rotation and scale are saved first because setting transform.parent
            // keeps the world pose; restoring them lets the child keep its old local values under
            // the new parent.
            var t = child.transform;
            var v = t.localPosition;
            var r = t.localRotation;
            var s = t.localScale;

            child.transform.parent = gameObject.transform;

            t.localPosition = v;
            t.localRotation = r;
            t.localScale = s;
        }

        /// <summary>
        ///   指定したインデックスの子オブジェクトを取得する。
        /// </summary>
        /// <param name="index">Index.</param>
        public Layer GetChild(int index)
        {
            // Returns null when that child has no Layer component.
            return gameObject.transform.GetChild(index).GetComponent<Layer>();
        }

        /// <summary>
        ///   子オブジェクトの一覧を取得する。
        /// </summary>
        public List<Layer> GetChildren()
        {
            var children = new List<Layer>();
            for (int i = 0; i < transform.childCount; ++i)
            {
                var t = transform.GetChild(i);
                var l = t.GetComponent<Layer>();
                // Children without a Layer are skipped, so the list can be shorter than
                // childCount.
                if (l != null)
                    children.Add(l);
            }
            return children;
        }

        /// <summary>
        ///   子オブジェクトを追加する。
        /// </summary>
        public void AddChild(Layer child)
        {
            AddChild(child.gameObject);
        }

        /// <summary>
        ///   子オブジェクトを削除する。
        /// </summary>
        public void RemoveChild(GameObject child)
        {
            GameObject.Destroy(child);
        }

        /// <summary>
        ///   子オブジェクトを削除する。
        /// </summary>
        public void RemoveChild(Layer child)
        {
            RemoveChild(child.gameObject);
        }

        /// <summary>
        ///   指定した子オブジェクトのアタッチされているオブジェクトを切り離す。
        /// </summary>
        public void DetachChild(GameObject child)
        {
            child.transform.parent = null;
        }

        /// <summary>
        ///   指定した子オブジェクトのアタッチされているオブジェクトを切り離す。
        /// </summary>
        public void DetachChild(Layer child)
        {
            DetachChild(child.gameObject);
        }

        /// <summary>
        ///   全ての子オブジェクトを削除する。
        /// </summary>
        public void RemoveAllChildren()
        {
            // A forward loop works here because Destroy is deferred, so childCount does not shrink
            // during the loop.
            for (int i = 0; i < transform.childCount; ++i)
                GameObject.Destroy(transform.GetChild(i).gameObject);
        }

        /// <summary>
        ///   全ての子オブジェクトのアタッチされているオブジェクトを切り離す。
        /// </summary>
        public void DetachAllChildren(bool isDetach)
        {
            // Runs backwards because clearing a parent removes that child at once and shifts the
            // later indexes down.
            for (int i = transform.childCount - 1; i >= 0; --i)
                transform.GetChild(i).parent = null;
        }

        public Layer GetParentLayer()
        {
            // Needs a parent transform, and returns null when that parent has no Layer.
            return gameObject.transform.parent.gameObject.GetComponent<Layer>();
        }

        public static void Destroy(Layer layer)
        {
            GameObject.Destroy(layer.gameObject);
        }

        public static T CreateLayer<T>(string name) where T : Layer
        {
            // The new GameObject has no parent; callers attach it with AddChild.
            var go = new GameObject(name);
            return go.AddComponent<T>();
        }

        public static T CreateLayer<T>() where T : Layer
        {
            return CreateLayer<T>("Layer");
        }

        #endregion
    }
}
