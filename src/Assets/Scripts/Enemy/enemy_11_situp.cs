/*
 * Rocks the object's local Z angle between -10 and -14 degrees with no end. It rises at 13 degrees
 * per second, holds for 0.01 seconds, falls at 10 and holds for 0.025 before repeating. animSpeed
 * scales both the speeds and the holds, and an event pause freezes the motion.
 */
using UnityEngine;

public class enemy_11_situp : MonoBehaviour
{
	private float		currentAngle;
	private float		waitTime;
	public	float		animSpeed		= 1;

	private bool		isSitUp			= true;
	private float		maxSitUpAngle	= -10;
	private float		maxRelaxAngle	= -14;
	private float		sitUpSpeed		= 13;
	private float		relaxSpeed		= 10;
	private float		sitUpWaitTime	= 0.01f;
	private float		relaxWaitTime	= 0.025f;

	void Awake()
	{
		currentAngle = transform.localEulerAngles.z;
	}

	void Update()
	{
		if (EventManager.IsEventPause)
		{
			return;
		}

		if (isSitUp)
		{
			// At animSpeed 1 the 4 degree climb from -14 takes about 0.31 seconds, and the return
			// takes 0.4.
			currentAngle += Time.deltaTime * (sitUpSpeed * animSpeed);
			if (currentAngle >= maxSitUpAngle)
			{
				currentAngle = maxSitUpAngle;
				waitTime += Time.deltaTime * animSpeed;

				if (waitTime >= sitUpWaitTime)
				{
					waitTime = 0;
					isSitUp = false;
				}

			}
		}
		else
		{
			currentAngle -= Time.deltaTime * (relaxSpeed * animSpeed);
			if (currentAngle <= maxRelaxAngle)
			{
				currentAngle = maxRelaxAngle;
				waitTime += Time.deltaTime * animSpeed;

				if (waitTime >= relaxWaitTime)
				{
					waitTime = 0;
					// The cycle restarts here without disabling the component, so it loops for as
					// long as the component stays enabled.
					isSitUp = true;
				}
			}
		}

		transform.localEulerAngles = new Vector3(0, 0, currentAngle);
	}
}
