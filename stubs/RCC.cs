// Stand-in for the car-controller package's vehicle camera (RCC_Camera) and shared settings
// (RCC_Settings): the camera takes its target and distances and sits behind the car; it drives
// nothing.
using UnityEngine;

public class RCC_Camera : MonoBehaviour
{
    public static RCC_Camera instance;
    public Transform playerCar;
    public float TPSDistance = 6f, TPSHeight = 2f;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        GetPlayerCar();
    }

    /// <summary>
    /// Targets playerCar, or else the active car that carries an RCC_CameraConfig, takes that
    /// car's camera settings and sits TPSDistance behind and TPSHeight above it, facing it.
    /// </summary>
    public void GetPlayerCar()
    {
        if (!playerCar)
        {
            RCC_CameraConfig car = FindObjectOfType<RCC_CameraConfig>();
            if (!car)
                return;
            playerCar = car.transform;
        }
        RCC_CameraConfig config = playerCar.GetComponent<RCC_CameraConfig>();
        if (config)
            config.SetCameraSettings();
        transform.position = playerCar.position - playerCar.forward * TPSDistance + Vector3.up * TPSHeight;
        transform.LookAt(playerCar);
    }
}

public class RCC_Settings
{
    public static RCC_Settings instance = new RCC_Settings();
    public bool useSteeringWheelForSteering, useAccelerometerForSteering;
}
