using UnityEngine;
using UnityEngine.UI;

public class ResolutionManager : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake; m_eResolution is chosen in the Inspector.
    /// </summary>
    public static ResolutionManager s_Instance;
    public enum eResolution
    {
        e_1920_1080,
        e_2436_1125,
    }

    public eResolution m_eResolution;
	// Use this for initialization
	void Awake()
	{
		s_Instance = this;
	}

	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
