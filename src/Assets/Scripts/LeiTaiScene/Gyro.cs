using UnityEngine;
using System.Collections.Generic;    // For List class. using e.g., List<Transform>

public class Gyro : MonoBehaviour
{
    private const float lowPassFilterFactor = 0.2f;

    Gyroscope go;
    bool gyinfo;

    void Start()
    {
        // Read once at start; the gyroscope handle is taken even without support.
        gyinfo =SystemInfo.supportsGyroscope;
        go=Input.gyro;

    }
    // Update is called once per frame
    void Update()
    {
	}
}
