using UnityEngine;
using Cinemachine;

/// <summary>
/// Keeps this object facing the chosen car's root.
/// </summary>
public class lookAt : MonoBehaviour
{
    public Transform target;
    public void Start()
    {
        // Needs GamePlay.instance, so GamePlay.Start must run first.
        target = GamePlay.instance.PlayerCars[PlayerPrefs.GetInt("car")].transform;
    }
    // Update is called once per frame
    void Update()
    {
        transform.LookAt(target);
    }
}
