/*
 * Reports the tag of whatever this body hits to HitEvent subscribers, as Door does.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody), typeof(Collider))]
public class PhysicsObject : MonoBehaviour
{
	public delegate void HitEventHandler(string tag);
	public event HitEventHandler HitEvent;
	
	private void OnCollisionEnter(Collision collision)
	{
		HitEvent?.Invoke(collision.collider.tag);
	}
}
