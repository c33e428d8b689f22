/*
 * Spawns random prefabs from emittedMesh as children, each with a 2D rigidbody launched at a
 * random angle, and destroys each after objectLifeSpan seconds. Update first collects expired
 * objects into destroyedObjects and removes them after the scan, because spawnedObjects can't
 * change while it is being enumerated. It then spawns at most one object per frame, when the
 * schedule is due and fewer than maxObjects are alive. spawnedLifeTime and spawnedObjects must
 * stay in step, since every listed object is looked up by key.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshEmitter : MonoBehaviour {
	public GameObject[] emittedMesh;
	[Range(1,30)]
	public int maxObjects;
	[Range(0,10)]
	public float spawnDelay;
	[Range(0,10)]
	public float spawnDelayAdjust;
	[Range(0,10)]
	public float initialVelocity;
	[Range(0,10)]
	public float objectLifeSpan;
	public bool useGravity;
	[Range(-90,90)]
	public float maxAngle;
	[Range(-90,90)]
	public float minAngle;

	/// <summary>
	/// Seconds since Start or the last reset on disable; expiry times and nextSpawn are measured on
	/// this clock.
	/// </summary>
	private float elapsedTime;
	private float nextSpawn;
	private List<GameObject> spawnedObjects;
	private List<GameObject> destroyedObjects;
	private Dictionary<GameObject,float> spawnedLifeTime;
	public bool removeChildrenOnDisable;

	// Use this for initialization
	void Start () {
		this.spawnedObjects = new List<GameObject>();
		this.destroyedObjects = new List<GameObject>();
		this.spawnedLifeTime = new Dictionary<GameObject, float>();
		this.elapsedTime = 0;
		this.nextSpawn = 0;
	}

	/// <summary>
	/// When removeChildrenOnDisable is set, clears the children through PBInfo and resets the lists
	/// and clock, so spawning starts over on re-enable.
	/// </summary>
	void OnDisable()
	{
		if( this.removeChildrenOnDisable )
		{
			PBInfo.DestroyAllChildren(this.transform);
			this.spawnedObjects.Clear();
			this.destroyedObjects.Clear();
			this.spawnedLifeTime.Clear();
			this.elapsedTime = 0;
			this.nextSpawn = 0;
		}
	}
	
	// Update is called once per frame
	void Update () {
		elapsedTime += Time.deltaTime;
		foreach( GameObject obj in this.spawnedObjects )
		{
			if (this.spawnedLifeTime[obj] < elapsedTime)
			{
				destroyedObjects.Add(obj);
			}
		}
		
		if( destroyedObjects.Count > 0 )
		{
			foreach( GameObject obj in destroyedObjects )
			{
				Destroy (obj);
				this.spawnedLifeTime.Remove(obj);
				this.spawnedObjects.Remove(obj);
			}
			destroyedObjects.Clear();
		}

		if( elapsedTime >= nextSpawn && spawnedObjects.Count < maxObjects )
		{
			GameObject newObject = NGUITools.AddChild(this.gameObject, emittedMesh[Random.Range(0, emittedMesh.Length)]);
			
			// A prefab without a Rigidbody2D gets one, made kinematic when useGravity is off so
			// gravity does not act on it.
			if( newObject.rigidbody2D == null )
			{
				newObject.AddComponent<Rigidbody2D>();
				if( !this.useGravity )
					newObject.rigidbody2D.isKinematic = true;
			}
			
			float randomAngle = Random.Range(this.minAngle, this.maxAngle);
			// Rotates the upward vector (0, initialVelocity) about z; e.g. at 90 degrees with
			// speed 2 the velocity becomes (-2, 0).
			Vector2 vel = Quaternion.Euler(0f,0f,randomAngle) * new Vector2(0f,this.initialVelocity);
			newObject.rigidbody2D.velocity = vel;
			this.spawnedLifeTime.Add( newObject, this.objectLifeSpan + this.elapsedTime );
			this.spawnedObjects.Add(newObject);
			// Adds to the previous due time, not to elapsedTime, so a schedule held back by
			// maxObjects catches up one spawn per frame.
			this.nextSpawn += this.spawnDelay + Random.Range(0,this.spawnDelayAdjust);
		}
	}
}
