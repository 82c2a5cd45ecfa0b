/*
 * Drives the boss health gauge under the "Game Canvas" object. Awake finds the gauge container,
 * its fill image and its percent readout once and keeps them in static fields, so UpdateBossHealth
 * can then be called statically from anywhere. The gauge shows real values only while the boss is
 * alive or the warning cut-in plays; otherwise it is forced to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ingame_BossUI : MonoBehaviour
{
	static Image bossHealthImage;
	static Ingame_PercentNum healthNum;
	static GameObject bossGaugeContainer = null;

	// Use this for initialization
	void Awake()
	{
		GameObject canvas = GameObject.Find("Game Canvas");

		// The container check means only the first instance to wake does the lookups; later
		// instances reuse the static references.
		if(canvas && !bossGaugeContainer)
		{
			// Get Gauge
			bossGaugeContainer = canvas.transform.FindChild("Gauge_Boss_Health").gameObject;

			if(!bossHealthImage)
			{
				bossHealthImage = bossGaugeContainer.transform.FindChild("health").GetComponent<Image>();
			}

			if(!healthNum)
			{
				healthNum = bossGaugeContainer.transform.FindChild("ingame_num").GetComponent<Ingame_PercentNum>();
			}
		}
	}

	public static void UpdateBossHealth(float health, float maxHealth)
	{
		if(bossGaugeContainer)
		{
			if(ActorManager.Instance.isBossAlive || Cutin_Warning.Instance.IsPlaying)
			{
				float leftHealth = 0.0f;

				if(health > 0.0f)
				{
					leftHealth = health / maxHealth;
				}

				if(bossHealthImage)
				{
					bossHealthImage.fillAmount = leftHealth;
				}

				if(healthNum)
				{
					float num = leftHealth * 100.0f;

					// Keeps a living boss from reading 0%: at 0.4% health, 0.004 * 100 = 0.4 is
					// raised to 1.
					if(num < 1.0f && health > 0.0f)
					{
						num = 1.0f;
					}

					healthNum.SetNum(num);
				}
			}
			else
			{
				if(bossHealthImage)
				{
					bossHealthImage.fillAmount = 0.0f;
				}

				if(healthNum)
				{
					healthNum.SetNum(0);
				}
			}
		}

		return;
	}
}
