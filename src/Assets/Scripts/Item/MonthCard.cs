using UnityEngine;

/// <summary>
/// monthcard是月卡
/// </summary>
public class MonthCard : MonoBehaviour
{
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
