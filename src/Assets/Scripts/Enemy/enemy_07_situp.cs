/*
 * Plays a single sit-up on the object's local Z angle. The angle rises toward -5 degrees, holds
 * for 0.35 seconds, drops to -14 and holds again, and then the component disables itself, so each
 * later enable plays one more cycle. animSpeed scales both the speeds and the holds, and an event
 * pause freezes every step.
 */
using UnityEngine;

public class enemy_07_situp : enemy_move_effect
{
	private float		currentAngle;
	private float		waitTime;
	public	float		animSpeed		= 1;

	private bool		isSitUp			= true;
	private float		maxSitUpAngle	= -5;
	private float		maxRelaxAngle	= -14;
	private float		sitUpSpeed		= 15;
	private float		relaxSpeed		= 60;
	private float		sitUpWaitTime	= 0.35f;
	private float		relaxWaitTime	= 0.35f;

	protected override void Awake()
	{
		currentAngle = transform.localEulerAngles.z;
	}

	protected override void Update()
	{
		if (EventManager.IsEventPause)
		{
			return;
		}

		if (isSitUp)
		{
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
					isSitUp = true;
					// Awake does not run again when the component is re-enabled, so the next cycle
					// starts from the -14 degree rest angle that currentAngle still holds.
					enabled = false;
				}
			}
		}

		transform.localEulerAngles = new Vector3(0, 0, currentAngle);
	}
}
