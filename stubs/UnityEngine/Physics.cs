// Stand-in for the Unity engine's physics: rigidbodies fall under gravity and take forces, box colliders meet in x and y,
// and the scripts on both sides hear of it (OnCollisionEnter, OnTriggerEnter, OnTriggerStay).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		private Vector3 force;
		
		// Unity's default mode: the next step adds force / mass × its time to the velocity
		public void AddForce(Vector3 force) { this.force += force; }
		
		internal Vector3 Move(float seconds)
		{
			velocity += (Physics.gravity + force / mass) * seconds;
			force = Vector3.zero;
			transform.position += velocity * seconds;
			return velocity * seconds;
		}
	}
	
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}
	
	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}
	
	public struct ContactPoint
	{
		public Collider otherCollider;
	}
	
	public class Collision
	{
		public ContactPoint[] contacts;
	}
	
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		
		// moves each rigidbody, then tells both sides of each pair of colliders that meet, a rigidbody's box swept along its move
		internal static void Step(float seconds)
		{
			List<BoxCollider> colliders = Engine.objects.Where(o => o.active).SelectMany(o => o.components).OfType<BoxCollider>().Where(c => c.enabled).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(GameObject, string, object)> messages = new List<(GameObject, string, object)>();
			foreach(Rigidbody body in Engine.objects.Where(o => o.active).Select(o => o.rigidbody).Where(b => b != null).ToList()) {
				Vector3 moved = body.Move(seconds);
				List<BoxCollider> own = colliders.Where(c => c.transform == body.transform || c.transform.parent == body.transform).ToList();
				List<BoxCollider> others = colliders.Except(own).ToList();
				foreach(BoxCollider mine in own) {
					foreach(BoxCollider other in others) {
						if(!Meet(mine, moved, other)) {
							continue;
						}
						bool first = now.Add((mine, other)) && !touching.Contains((mine, other));
						if(mine.isTrigger || other.isTrigger) {
							if(first) {
								messages.Add((mine.gameObject, "OnTriggerEnter", other));
								messages.Add((other.gameObject, "OnTriggerEnter", mine));
							}
							messages.Add((mine.gameObject, "OnTriggerStay", other));
							messages.Add((other.gameObject, "OnTriggerStay", mine));
						} else if(first) {
							messages.Add((mine.gameObject, "OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { otherCollider = other } } }));
							messages.Add((other.gameObject, "OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { otherCollider = mine } } }));
						}
					}
				}
			}
			touching = now;
			foreach((GameObject gameObject, string methodName, object value) in messages) {
				if(gameObject.active) {
					gameObject.SendMessage(methodName, value);
				}
			}
		}
		
		private static bool Meet(BoxCollider mine, Vector3 moved, BoxCollider other)
		{
			Vector3 a = mine.transform.position - moved / 2, b = other.transform.position;
			return Math.Abs(a.x - b.x) * 2 < mine.size.x + Math.Abs(moved.x) + other.size.x
				&& Math.Abs(a.y - b.y) * 2 < mine.size.y + Math.Abs(moved.y) + other.size.y;
		}
	}
}
