/*
 * Points this object's Canvas at the main camera once, at Start.
 */
using UnityEngine;

public class CanvasCameraHelper : MonoBehaviour
{
    Canvas uiCanvas;

	// Use this for initialization
	void Start ()
    {
        uiCanvas = GetComponent<Canvas>();
        uiCanvas.worldCamera = Camera.main;
	}

}
