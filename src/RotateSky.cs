using UnityEngine;

public class RotateSky : MonoBehaviour
{
	public float RoateSpeed =1.2f;

	// Update is called once per frame
	void Update () 
	{
		// Angle follows elapsed time: after 100 s at 1.2 it is 120.
		RenderSettings.skybox.SetFloat ("_Rotation", Time.time * RoateSpeed);
	}
}
