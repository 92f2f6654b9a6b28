using UnityEngine;
using System.Collections.Generic;

public class BulletPlayerCollisionOnly : MonoBehaviour {
	//
	// ATTRIBUTES
	//
	public Point Direction
	{
		get;
		set;
	}
	public float speed;
	public int damage;
	public GameObject Owner
	{
		get;
		set;
	}

	private Vector3 velocity;

	private Room room;
	//
	// METHODS
	//

	/*
	Called after the constructor, as soon as we can do some work.
	We use start instead of the constructor because we need to
	wait till all objects have been instantiated.
	*/
	void Start()
	{
		room = LevelManager.Instance.CurrentRoom;
		
		// Direction.y maps to world z, so movement stays on the ground plane.
		MoveToPosition(new Vector3(Direction.x, 0, Direction.y));
	}

	/*
	Called once per frame
	*/
	void Update()
	{
		//Compute the current frame velocity.
		Vector3 velocity_t = velocity * Time.deltaTime;
		//Check for walls and indestructible tiles
		Point tile_position = new Point(transform.position);
		switch (room.GetTileType(tile_position))
		{
		// Only WALL tiles stop this bullet; every other tile type is passed through.
		case TileType.WALL:
			DestroyObject(gameObject);
			break;
		default:
			transform.position += velocity_t;
			break;	
		}
	}

	public List<GameObject> DamagedObjects
	{
		get;
		private set;
	}
	
	/*
	Move helper function, sets the velocity from the given direction.
	*/
	private void MoveToPosition(Vector3 direction)
	{
		velocity = direction * speed;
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
			Destroy(gameObject);
		}
		else if(collider.gameObject != Owner && 
		        collider.tag != "Bullet")
		{
			List<GameObject> ob = new List<GameObject>();
			// The object the bullet has hit
			ob.Add(collider.gameObject);
			// This bullet
			ob.Add(gameObject);

			// The owner gets [hit object, this bullet] for every non-owner, non-bullet contact,
			// but the bullet despawns only on Enemy or Player tags.
			if (Owner != null)
				Owner.SendMessage("OnBulletHit", ob, SendMessageOptions.DontRequireReceiver);
			if (collider.gameObject.tag == "Enemy" || 
			    collider.gameObject.tag == "Player")
			{
				Destroy(gameObject);
			}
			else
			{
				return;
			}

		}
		else
		{
			return;
		}
	}
}
