/*
 * Empty MonoBehaviour that only holds a number and a filename.
 */
using UnityEngine;

public class SelectionScript : MonoBehaviour
{

	public int			number;
	public string		filename = string.Empty;

	void Start()
	{
	}

	void Update()
	{
	}

	public void OnSelect()
	{
	}



}
