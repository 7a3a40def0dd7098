using UnityEngine;

public class TransformManager : MonoBehaviour
{

// Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Sets an absolute z rotation, discarding any previous local rotation.
    /// </summary>
    static public void RotateObj(GameObject obj, float fAngle)
    {
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.Rotate(0, 0, fAngle);
    }
}
