/*
 * A prestige ball launched in a random direction at m_speed that carries the power value given to
 * Configure. When it hits anything not tagged pin and its velocity lies within MIN_ANGLE degrees
 * of a contact normal, its velocity is reflected off that normal after the normal is tilted by
 * MIN_ANGLE.
 */
using UnityEngine;
using Core.Utils;
using KangaObjects;

public class BallPrestige : Ball
{
	private const float MIN_ANGLE = 10.0f;

	[SerializeField] private float m_speed = 5.0f;
	
	private int m_power;

	public void Configure(int power)
	{
		m_power = power;
	}

	public int GetPower()
	{
		return m_power;
	}

	protected override void Awake()
	{
		base.Awake();
		// Each component falls between -0.5 and 0.5, so normalizing gives a random direction of
		// length one before it is scaled by m_speed.
		float xVelocity = ( Random.value - 0.5f ); 
		float yVelocity = ( Random.value - 0.5f );
		m_rigidBody.velocity = new Vector3(xVelocity, yVelocity).normalized * m_speed;
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		if ( coll.gameObject.tag != "pin" )
		{
			for ( int i = 0; i < coll.contacts.Length; i++ )
			{
				Vector2 vel = m_rigidBody.velocity;
				Vector2 normal = coll.contacts[i].normal;
				float a = Vector2.Angle(vel, normal);
				if ( a < MIN_ANGLE )
				{
					//Rotate normal
					Vector3 axis = Vector3.Cross(vel, normal);
					Vector2 newNormal = Quaternion.AngleAxis(MIN_ANGLE, axis.normalized) * normal;

					//Reflect off new normal
					m_rigidBody.velocity = Vector2.Reflect(vel, newNormal);
				}
			}
		}
	}
}
