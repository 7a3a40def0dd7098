using UnityEngine;

/// <summary>
/// 经济系统
/// </summary>
public class EconomySystem : MonoBehaviour
{

    /// <summary>
    /// Holds one amount per planet bank; three are expected.
    /// </summary>
    public float[] m_aryCoin;                          // 当前三种星球银行的金额
    public float m_fGreenCash = 0f;                    // 绿钻数额
    
    // Use this for initialization
    void Start (){
	}

    // Update is called once per frame
    void Update (){
	}
}
