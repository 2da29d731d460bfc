/*
 * Each frame, turns this object to face the third child of the chosen player car, which is found
 * once in Start.
 */
using UnityEngine;
using Cinemachine;


public class deadCam : MonoBehaviour
{
    public Transform target;
    public void Start()
    {
        target = GamePlay.instance.PlayerCars[PlayerPrefs.GetInt("car")].transform.GetChild(2);
    }

    // Update is called once per frame
    void Update () {
        transform.LookAt(target);
    }
}
