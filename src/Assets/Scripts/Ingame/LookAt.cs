/*
 * At start, turns this object to face the way Target faces, if Target is set.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
	public Transform Target;
	
	private void Awake()
	{
	}

	private void Start()
	{
		if (Target == null) return;
		transform.rotation = Quaternion.LookRotation(Target.rotation * Vector3.forward);
	}
}
