/*
 * Fits the top and bottom groups to the screen at Start, and finds buttons by GameObject name in
 * _objBtnList.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISceneMain : UIBase
{
    public GameObject _objGroupTop;
    public GameObject _objGroupBottom;
    public List<GameObject> _objBtnList;

    void Start()
    {
        this.MatchScreen();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void MatchScreen()
    {
        this.MatchScreenBottom(_objGroupBottom);
        this.MatchScreenTop(_objGroupTop);
    }

    /// <summary>
    /// Linear search returning the first entry whose name matches exactly, or null when none does.
    /// </summary>
    public GameObject GetGameObjectByName(string objName)
    {
        GameObject btn = null;
        for (int i = 0; i < _objBtnList.Count; i++)
        {
            if (objName == _objBtnList[i].name)
            {
                btn = _objBtnList[i];
                break;
            }
        }
        return btn;
    }

}
