using UnityEngine;

public class UIRoot_Low : UIBase {

    public Canvas _canvas;

    public UICPosButtonsContainer _uiCPosMain;
    public UIDpsMain _uiDpsMain;

	// Use this for initialization
	void Start () {
        // Camera.main is the camera tagged MainCamera, or null if there is none.
        this._canvas.worldCamera = Camera.main;
	}
	
	// Update is called once per frame
	void Update ()
    {
	}


    public UICPosButtonsContainer GetCPosButton()
    {
        return this._uiCPosMain;
    }
}
