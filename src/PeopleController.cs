/*
 * Plays a random animator state from animNames, cross-faded from a random start point, and picks
 * another every 3 to 5 seconds. SetTarget turns the object to face a point on the horizontal plane
 * only.
 */
using UnityEngine;

public class PeopleController : MonoBehaviour
{
	[HideInInspector]
	public float timer;
	[HideInInspector]
	public string[] animNames;

	void Start ()
	{
		Tick ();
	}

	void Tick ()
	{
		timer = 0;
		// animNames must be non-empty, or this index fails.
		int anim = Random.Range (0, animNames.Length);
		SetAnimClip (animNames[anim]);
	
		timer = Random.Range (3f, 5f);
	}

	public void SetTarget (Vector3 _target)
	{
		transform.LookAt (new Vector3 (_target.x, transform.position.y, _target.z));
	}

	void Update ()
	{


		if (timer >= 0)
		{
			timer -= Time.deltaTime;
		}
		else
		{
			Tick ();
		}

	
	}

	public void SetAnimClip (string animName)
	{
		GetComponent<Animator> ().CrossFade (animName, 0.1f, 0, Random.Range(0f,1f));
	}
}
