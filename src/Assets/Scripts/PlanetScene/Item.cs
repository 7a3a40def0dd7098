using UnityEngine;

/// <summary>
/// item是道具表中的实例，数量为所有人一生中拥有的道具数量
/// </summary>
public class Item : MonoBehaviour
{
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
