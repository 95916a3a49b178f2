/*
 * A regular ball that picks one of seven colour and trail slots at random when it wakes. Configure
 * rescales its rect and collider, every frame its speed is capped, and each collision plays a pin
 * or bounce sound and spawns one effect per contact point.
 */
using Core.Audio;
using Core.Utils;
using UnityEngine;

public class BallStandard : Ball
{
	[SerializeField] private GameObject m_vfx;
	[SerializeField] private Color[] colourList;
	[SerializeField] private GameObject[] trail;
	[SerializeField] private float m_maxVelocity;
	private const float BUMPER_BOUNCE_VOLUME = 0.08f;
	private int m_colour;

	protected override void Awake()
	{
		base.Awake();
		// Random.Range with ints excludes the upper bound, giving 0 to 6, so trail and colourList
		// each need at least seven entries.
		m_colour = Random.Range(0, 7);
		trail[m_colour].SetActive(true);
		GetComponent<UnityEngine.UI.Image>().color = colourList[m_colour];
	}

	public void Configure(float ballSize)
	{
		Vector2 size = ((RectTransform) transform).sizeDelta;
		// Example: a 40 by 40 rect with ballSize 1.5 and a multiplier of 1 becomes 60 by 60,
		// giving a radius of 30; only x feeds the radius, so the rect needs to be square.
		size = size * ballSize * BiggerBalls.GetSizeMutliplier();
		m_collider.radius = size.x * 0.5f;
		((RectTransform) transform).sizeDelta = size;
	}

	protected override void Update()
	{
		base.Update();
		
		// Speed above m_maxVelocity is scaled back to exactly the cap while the direction is kept.
		if ( m_rigidBody.velocity.magnitude > m_maxVelocity )
		{
			m_rigidBody.velocity = m_rigidBody.velocity.normalized * m_maxVelocity;
		}
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		Pin p = coll.gameObject.GetComponent<Pin>();
		if ( p != null )
		{
			MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.BUMPER_BOUNCE, 1, BUMPER_BOUNCE_VOLUME);
			p.PlayHitAnimation();
		}
		else
		{
			MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.BALL_BOUNCE, 1, BUMPER_BOUNCE_VOLUME);
		}
		for ( int i = 0; i < coll.contacts.Length; i++ )
		{
			Vector3 point = coll.contacts[i].point;

			// Effects are parented to the ball's parent rather than the ball, so they don't move
			// with it and outlive it if it is destroyed.
			GameObject vfx = Instantiate(m_vfx, transform.parent, false);
			// The effect is turned from pointing left to pointing along the contact normal.
			float angle = Vector2.SignedAngle(Vector2.left, coll.contacts[i].normal);
			vfx.transform.position = point;
			vfx.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		}
	}
}
