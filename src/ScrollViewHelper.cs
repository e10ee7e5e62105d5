/*
 * Holds the content object that ScrollContainer parents its children under.
 */
using UnityEngine;

public class ScrollViewHelper : MonoBehaviour {
	public GameObject container;

	void Start () {
	
	}

	void Update () {
	
	}
}
