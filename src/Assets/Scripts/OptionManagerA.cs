/*
 * Component with empty Start and Update; its private Test logs the object's name.
 */
using UnityEngine;

public class OptionManagerA : MonoBehaviour
{
  void Start()
  {

  }

  void Update()
  {

  }

  private void Test()
  {
    Debug.Log("I am " + this.name);
  }
}
