/*
 * Reports contact during the latest physics step: FixedUpdate clears isTouching, then
 * OnCollisionStay sets it again.
 */
using UnityEngine;

public class RigidBodyIsTouching : MonoBehaviour {
	public bool isTouching
	{
		get;
		private set;
	}

	// Use this for initialization
	void Start () {
		this.isTouching = false;
	}

	void FixedUpdate()
	{
		isTouching = false;
	}

	void OnCollisionStay()
	{
		isTouching = true;
	}
}
