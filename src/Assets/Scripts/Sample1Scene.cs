/*
 * SceneBase subclass whose Start and Update hooks are empty.
 */
using UnityEngine;
using Obnedor;

public class Sample1Scene : SceneBase
{
  void Start() {
  }

  void Update() {
  }
}
