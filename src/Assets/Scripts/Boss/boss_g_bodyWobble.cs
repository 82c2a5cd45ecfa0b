/*
 * While enabled, moves the object in a circle of radius 0.025 around the local position it had at
 * Awake, at 50 radians per second; disabling puts it back at that spot.
 */
using UnityEngine;

public class boss_g_bodyWobble : MonoBehaviour
{
	bool isEnabled;
	Vector3 startPos;
	public float startWobble;
	
	float wobble;
	
    float wobble_size = 0.025f;
    float wobble_speed = 50;
	
	
	
	
	private void Awake()
	{
		startPos = transform.localPosition;
		wobble = startWobble;
		isEnabled = false;
	}
	
	
	public void SetEnabled(bool flag)
	{
		isEnabled = flag;
		
		if (!isEnabled)
		{
			transform.localPosition = startPos;
		}
	}
	
	
	
	
	
	private void Update()
	{
        if (EventManager.IsEventPause)
        {
            return;
        }
		

		if (!isEnabled)
		{	
			return;
		}
		
		wobble += wobble_speed * Time.deltaTime;
		// Wrapping keeps the phase within one turn.
		if (wobble > Mathf.PI * 2f)
		{
			wobble -= Mathf.PI * 2f;
		}
		
		transform.localPosition = new Vector3(startPos.x + Mathf.Sin(wobble) * wobble_size, startPos.y + Mathf.Cos(wobble) * wobble_size, startPos.z);
	}
}
