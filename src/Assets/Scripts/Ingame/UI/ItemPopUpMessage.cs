/*
 * Animates a pop-up message that scales toward normal size, turns back from upside down, floats up
 * one unit and destroys itself after two seconds. Init runs on the first Update, so the start
 * position is taken from wherever the object was placed.
 */
using UnityEngine;

public class ItemPopUpMessage : MonoBehaviour
{
	const float SPEED = 2.5f;
	const float FLOAT_SPEED = 4;
	const float ALIVE_TIME = 2;
	const float FLOAT_DIST = 1;

	bool isInit;

	Vector3 startPos;
	Vector3 floatUpPos;

	float floatTime;

	float timeOut;

	void Init()
	{
		transform.localEulerAngles = new Vector3(0, 0, 180);
		startPos = transform.localPosition;
		floatUpPos = startPos + new Vector3(0, FLOAT_DIST, 0);
		isInit = true;
	}

	// Update is called once per frame
	void Update()
	{
		if(!isInit)
		{
			Init();
		}

		transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.one, Time.deltaTime * SPEED);

		transform.localEulerAngles = Vector3.RotateTowards(transform.localEulerAngles, Vector3.zero, Time.deltaTime, 5);

		if(floatTime < 1)
		{
			// The step shrinks as floatTime nears 1, which eases the motion out; the clamp makes
			// the lerp end exactly at floatUpPos.
			floatTime += Time.deltaTime * FLOAT_SPEED * (1-floatTime);
			if(floatTime >= 1)
			{
				floatTime = 1;
			}
			transform.localPosition = Vector3.Lerp(startPos, floatUpPos, floatTime);
		}

		timeOut += Time.deltaTime;

		if(timeOut > ALIVE_TIME)
		{
			Destroy(this.gameObject);
		}
	}
}
