/*
 * Serializable entry holding a test-mode flag, a canvas object, a car object list and a bool list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemGlobalPrefs
{
	public bool			b_TestMode			= false;
	public GameObject	Canvas_TestMode;
	public List<GameObject> list_Cars=new List<GameObject>();
	public List<bool> list_playerType=new List<bool>();
}
