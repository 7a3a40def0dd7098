using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TreasureBoxManager : MonoBehaviour {
    public static TreasureBoxManager s_Instance = null;
    
    // obj
    public GameObject _panelMain = null;
    
    // public component
    public Text _txtOpenResult = null;

    List<int> m_lstId = new List<int>();
    
    /// <summary>
    /// The last instance to wake becomes s_Instance.
    /// </summary>
    void Awake()
    {
        s_Instance = this;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
