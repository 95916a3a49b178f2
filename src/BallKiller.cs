/*
 * Destroys any object tagged "ball" that enters this object's 2D trigger.
 */
using UnityEngine;

public class BallKiller : MonoBehaviour
{
	private void OnTriggerEnter2D(Collider2D other)
	{
		if ( other.gameObject.tag == "ball" )
		{
			Destroy(other.gameObject);
		}
	}
}
