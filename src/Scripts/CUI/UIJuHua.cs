/*
 * A UIBase panel whose Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIJuHuaMain : UIBase
{
	void Start()
	{

	}

    void Update()
    {

    }
}
