using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//delay to invoke 代替使用 Invoke 
public class DelayToInvoke : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Must be started with StartCoroutine. WaitForSeconds uses scaled time, so a timeScale of 0
    /// holds the action back.
    /// </summary>
    public static IEnumerator DelayToInvokeDo(System.Action action, float delaySeconds) 
    {
        yield return new WaitForSeconds(delaySeconds);
        action();
    }
}
