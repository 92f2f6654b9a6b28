using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Flies along any world direction, starting at initialSpeed and slowing toward regularSpeed.
/// </summary>
public class Bullet360 : MonoBehaviour 
{
	//
	// ATTRIBUTES
	//
	private Room room;


	// Bullets specs
	private float currentSpeed;
	public float regularSpeed;
	public float initialSpeed;
	public float speedDecay;

	public int damage;

	private ParticleSystem [] particles;

	private bool is_being_destroyed;

	//
	// PROPERTIES
	//
	public Vector3 Direction 
	{
		get;
		set;
	}
	public GameObject Owner 
	{
		get;
		set;
	}

	//
	// METHODS
	//
	void Start()
	{
		Vector3 position = transform.position;
		particles = GetComponentsInChildren<ParticleSystem>();
		// Keeps the bullet at a fixed height of 0.5.
		position.y = 0.5f;
		transform.position = position;

		room = LevelManager.Instance.CurrentRoom;

		currentSpeed = initialSpeed;
	}

	void Update()
	{
		//Compute the current frame bulletVelocity.
		Vector3 bulletVelocity = Direction * currentSpeed * Time.deltaTime;
		//Check for walls and indestructible tiles
		Point tile_position = new Point(transform.position);

		if (currentSpeed > regularSpeed)
		{
			// The decay is applied per frame, not scaled by time, and can drop below regularSpeed.
			// For example, 10 with regular 4 and decay 4 goes 10, 6, 2 and then stays at 2.
			currentSpeed -= speedDecay;	
		}

		switch (room.GetTileType(tile_position))
		{
		case TileType.NONE:
		case TileType.WALL:
		case TileType.DOOR_CLOSED:
			// Prevents DestroyBullet from running again every frame during the one-second delay.
			if (!is_being_destroyed)
			{
				DestroyBullet();
			}
			break;
		default:
			transform.position += bulletVelocity;
			break;	
		}
	}

	private void DestroyBullet()
	{
		is_being_destroyed = true;

		for (int i=0; i<particles.Length; ++i)
		{
			particles[i].Stop();
		}

		GetComponent<BoxCollider>().enabled = false;

		// The delay lets the stopped particles fade before the object is removed.
		Destroy(gameObject, 1.0f);
	}

	/*
	Called when objects come in contact via their colliders
	*/
	void OnTriggerEnter(Collider collider)
	{
		//If the bullet enters on contact with an 
		//explodable object, then it is destroyed
		if (collider.gameObject.tag == "Explodable")
		{
			collider.gameObject.SendMessage("Dispose", SendMessageOptions.DontRequireReceiver);
			DestroyBullet();
		}
		else if(collider.gameObject != Owner && 
		        collider.tag != "Bullet")
		{
			// Only Player-tagged targets are reported to the owner and end the bullet; other
			// contacts are ignored.
			if (collider.gameObject.tag == "Player")
			{
				List<GameObject> ob = new List<GameObject>();
				// The object the bullet has hit
				ob.Add(collider.gameObject);
				// This bullet
				ob.Add(gameObject);

				if (Owner != null)
				{
					Owner.SendMessage("OnBulletHit", ob, SendMessageOptions.DontRequireReceiver);
				}
				DestroyBullet();
			}

		}
		else
		{
			return;
		}
	}
}
