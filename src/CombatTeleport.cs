/*
 * On the dodge input, no sooner than Cooldown seconds after the last dodge, moves the player along
 * its movement direction up to Distance. It stops short of the first edge collider, or the first
 * other hit beyond PhaseDist, and leaves a "Blood Pool" resource at both the start and the end
 * point.
 */
using UnityEngine;

public class CombatTeleport : MonoBehaviour
{
	public float Cost = 25;
	public float Cooldown = 3;
	public float PhaseDist = 50f;
	public float BufferDist = 10;
	public float Distance = 200;
	public Vector3 CastOffset;
	float LastTime = 0;
	void Update()
	{
		if(!Controls.GetInputDown(Controls.Name.Dodge) || Time.time - LastTime < Cooldown)
			return;
		Vector3 dir = (Vector3) GetComponent<PlayerController>().GetMovementVector().normalized;
		if(dir == Vector3.zero)
			return;
		// Set only after the zero-direction check, so pressing dodge with no movement input does
		// not start the cooldown.
		LastTime = Time.time;

		float dist = Distance;
		// Hits on the player's own hierarchy and on mobs are skipped; other non-edge hits within
		// PhaseDist are passed through.
		foreach(RaycastHit2D rayHit in Physics2D.RaycastAll(transform.position - CastOffset, dir, Distance))
		{
			if(rayHit.transform.IsChildOf(transform) || rayHit.transform.gameObject.GetComponent<MobController>())
				continue;
			if(rayHit.collider is EdgeCollider2D)
			{
		        dist = rayHit.distance;
		        break;
			}
		    else if(rayHit.distance > PhaseDist)
		    {
		        dist = rayHit.distance;
		        break;
		    }
		}

		Object objectToSpawn = Resources.Load("Blood Pool");
		Instantiate(objectToSpawn, transform.position, Quaternion.identity);
		// Stops BufferDist short of the hit, never backwards. Example: hit at 80 with buffer 10
		// moves 70; a hit at 5 moves 0; with no hit it moves 190.
		transform.position += Mathf.Clamp(dist - BufferDist, 0, Distance) * dir;
		Instantiate(objectToSpawn, transform.position, Quaternion.identity);
	}
}
