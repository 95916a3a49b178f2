/*
 * Shared base for balls, holding serialized 2D rigid body and circle collider references.
 */
using Core.Utils;
using KangaObjects;
using UnityEngine;

public class Ball : BaseBehaviour
{
	[SerializeField] protected Rigidbody2D  m_rigidBody;
	[SerializeField] protected CircleCollider2D m_collider;

	public Rigidbody2D GetRigidBody()
	{
		return m_rigidBody;
	}
}
