/*
 * Animates a rotor by cycling four sprite frames from boss_b_sprites every 0.02 s, starting at
 * startFrame. It damages the player ship by rotarDamage on every physics step of overlap, ignoring
 * colliders under a player laser.
 */
using UnityEngine;

public class boss_b_rotarblade : MonoBehaviour {

	SpriteRenderer spriteRenderer;

	public int startFrame = 0;

	int frame;
	float delay = 0;

	public int rotarDamage = 15;


	void Awake(){
		frame = startFrame;

		spriteRenderer = GetComponent<SpriteRenderer> ();
			
		if (!spriteRenderer)
			Debug.LogError("Sprite Rendererはなかった！");
	}

	// Update is called once per frame
	void Update () {
		if (EventManager.IsEventPause)
			return;

		delay += Time.deltaTime;

		if (delay > 0.02f) {
			// Subtracting keeps leftover time: a 0.05 s frame advances once and carries 0.03 s
			// over.
			delay -= 0.02f;
			frame++;

			// Only equality with 4 wraps the frame, so startFrame must lie in 0..3.
			if (frame == 4)	frame = 0;


			spriteRenderer.sprite = boss_b_sprites.Instance.GetRotarBlade(frame);		
		}
	}

	
	void OnTriggerStay(Collider other)
	{
		if (EventManager.IsEventPause)
			return;

		Muzzle_PlayerLaser pl = other.GetComponentInParent<Muzzle_PlayerLaser> ();

		if (pl == null) {
			ActorPlayer p = other.GetComponentInParent<ActorPlayer>();

			if(p)
				p.AddDamage(rotarDamage);

			return;
		}
	}
}
