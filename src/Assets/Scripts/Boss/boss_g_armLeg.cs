/*
 * Turns the boss's two arm pivots and two leg pivots about z according to a pose state per limb.
 * The setters record a state and can snap the limb at once; otherwise Update turns each limb
 * toward its table angle every frame. Arms turn at 190 and legs at 30 degrees per second.
 * PLAYER_AIM moves only the left arm and leaves the other limbs frozen, and FLAPPING swings a limb
 * about the angle it held when flapping began.
 */
using UnityEngine;

public class boss_g_armLeg : MonoBehaviour
{
	public enum ArmLegState
	{
		UP,
		RELAXED,
		DOWN,
		
		PLAYER_AIM,
		FLAPPING,
	}
	
	private const int LEFT_PART = 0;
	private const int RIGHT_PART = 1;
	
	ArmLegState leftArmState = ArmLegState.RELAXED, rightArmState = ArmLegState.RELAXED,
				leftLegState = ArmLegState.RELAXED, rightLegState = ArmLegState.RELAXED;
	
	private Transform[] arms;
	private Transform[] legs;
	
	/// <summary>
	/// Degrees indexed by UP, RELAXED and DOWN in enum order; only these three states have entries,
	/// and the default branches in Update are reached only for them.
	/// </summary>
	int[] leftArmAngles = {90, 215, 255};
	int[] rightArmAngles = {359, 225, 200};
	int[] leftLegAngles = {160, 175, 190};
	int[] rightLegAngles = {210, 195, 180};
	
	float flapTimer;
	
	
	
	
	
	
	private void Awake()
	{
		arms = new Transform[2];
		arms[LEFT_PART] = transform.FindChild("container/arm_l_container");
		arms[RIGHT_PART] = transform.FindChild("container/arm_r_container");
		
		legs = new Transform[2];
		legs[LEFT_PART] = transform.FindChild("container/left_leg/leg_l_container");
		legs[RIGHT_PART] = transform.FindChild("container/right_leg/leg_r_container");
	}
	
	
	
	/// <summary>
	/// With isInstant the pivot snaps now; otherwise Update turns it there over the following
	/// frames.
	/// </summary>
	public void SetLeftArmState(ArmLegState newState, bool isInstant = false)
	{
		leftArmState = newState;
		if (isInstant)
		{
			arms[LEFT_PART].transform.localEulerAngles = new Vector3(0, 0, leftArmAngles[(int)leftArmState]);
		}
	}
	
	public void SetRightArmState(ArmLegState newState, bool isInstant = false)
	{
		rightArmState = newState;
		if (isInstant)
		{
			arms[RIGHT_PART].transform.localEulerAngles = new Vector3(0, 0, rightArmAngles[(int)rightArmState]);
		}
	}
	
	
	public void SetLeftLegState(ArmLegState newState, bool isInstant = false)
	{
		leftLegState = newState;
		if (isInstant)
		{
			legs[LEFT_PART].transform.localEulerAngles = new Vector3(0, 0, leftLegAngles[(int)leftLegState]);
		}
	}
	
	public void SetRightLegState(ArmLegState newState, bool isInstant = false)
	{
		rightLegState = newState;
		if (isInstant)
		{
			legs[RIGHT_PART].transform.localEulerAngles = new Vector3(0, 0, rightLegAngles[(int)rightLegState]);
		}
	}
	
	
	
	
	
	
	
	
	/// <summary>
	/// Steps z toward the target by speed degrees per second and clamps so it never overshoots; at
	/// 190 degrees per second and 60 fps a step is about 3.2 degrees.
	/// </summary>
	private Vector3 UpdateAngle(Vector3 currentAngle, float turnToAngle, int speed)
	{
		if (currentAngle.z < turnToAngle)
		{
			currentAngle += new Vector3(0, 0, 1) * Time.deltaTime * speed;
			if (currentAngle.z > turnToAngle)
			{
				currentAngle = new Vector3(0, 0, turnToAngle);
			}
		}
		else if (currentAngle.z > turnToAngle)
		{
			currentAngle -= new Vector3(0, 0, 1) * Time.deltaTime * speed;
			if (currentAngle.z < turnToAngle)
			{
				currentAngle = new Vector3(0, 0, turnToAngle);
			}
		}
		
		return currentAngle;
	}

	
	
	
	
	
	
	
    private void Update()
    {
        if (EventManager.IsEventPause)
        {
            return;
        }

        // One timer, running at 30 radians per second, drives the flapping cosine of all four
        // limbs, so they flap in step.
        flapTimer += Time.deltaTime * 30;

        #region Arms
        switch (leftArmState)
        {
            case ArmLegState.PLAYER_AIM:
                {
                    // The angle is the degree angle from the boss to the player plus 180, clamped
                    // to 135..240 (RELAXED 215 minus 80, plus 25), and is approached at 50 degrees
                    // per second.
                    float angle = Bullet_Homing.GetDegreeAngle(transform.position, ActorManager.Instance.player.transform.position) + 180;

                    if (angle < leftArmAngles[(int)ArmLegState.RELAXED] - 80)
                    {
                        angle = leftArmAngles[(int)ArmLegState.RELAXED] - 80;
                    }
                    
                    if (angle > leftArmAngles[(int)ArmLegState.RELAXED] + 25)
                    {
                        angle = leftArmAngles[(int)ArmLegState.RELAXED] + 25;
                    }

                    arms[LEFT_PART].transform.localEulerAngles = UpdateAngle(arms[LEFT_PART].transform.localEulerAngles, angle, 50);
                }
            break;

            case ArmLegState.FLAPPING:
                // Adding -cos(flapTimer) times 250 per second integrates to a sine swing of 250/30
                // ≈ 8.3 degrees each way; the sign flip makes the left limbs mirror the right.
                arms[LEFT_PART].transform.localEulerAngles += new Vector3(0, 0, -(Mathf.Cos(flapTimer))) * 250 * Time.deltaTime;
            break;

            default:
                arms[LEFT_PART].transform.localEulerAngles = UpdateAngle(arms[LEFT_PART].transform.localEulerAngles, leftArmAngles[(int)leftArmState], 190);
            break;
        }


        switch (rightArmState)
        {
            // Only the left arm tracks the player; in this state the right arm stays where it is.
            case ArmLegState.PLAYER_AIM:
            break;

            case ArmLegState.FLAPPING:
                arms[RIGHT_PART].transform.localEulerAngles += new Vector3(0, 0, Mathf.Cos(flapTimer)) * 250 * Time.deltaTime;
            break;

            default:
                arms[RIGHT_PART].transform.localEulerAngles = UpdateAngle(arms[RIGHT_PART].transform.localEulerAngles, rightArmAngles[(int)rightArmState], 190);
            break;
        }
        #endregion



        #region Legs
        switch (leftLegState)
        {
            case ArmLegState.PLAYER_AIM:
            break;

            case ArmLegState.FLAPPING:
                legs[LEFT_PART].transform.localEulerAngles += new Vector3(0, 0, -(Mathf.Cos(flapTimer))) * 250 * Time.deltaTime;
            break;

            default:
                legs[LEFT_PART].transform.localEulerAngles = UpdateAngle(legs[LEFT_PART].transform.localEulerAngles, leftLegAngles[(int)leftLegState], 30);
            break;
        }



        switch (rightLegState)
        {
            case ArmLegState.PLAYER_AIM:
            break;

            case ArmLegState.FLAPPING:
                // A rate of 200 gives this leg a smaller swing, about 6.7 degrees each way.
                legs[RIGHT_PART].transform.localEulerAngles += new Vector3(0, 0, Mathf.Cos(flapTimer)) * 200 * Time.deltaTime;
            break;

            default:
                legs[RIGHT_PART].transform.localEulerAngles = UpdateAngle(legs[RIGHT_PART].transform.localEulerAngles, rightLegAngles[(int)rightLegState], 30);
            break;
        }
        #endregion
    }
}
