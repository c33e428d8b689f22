/*
 * On Awake, can destroy the existing children, then adds childPrefab as a child at localPosition
 * with unit scale and the spawner's rotation, and puts its whole hierarchy on the spawner's layer.
 */
using UnityEngine;

public class PrefabSpawner : MonoBehaviour {
	public GameObject childPrefab;
	public Vector3 localPosition;
	public bool leaveExistingChildren;

	void Awake()
	{
		if( !leaveExistingChildren )
		{

			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				Transform child = transform.GetChild(i);
				child.parent = null;
				Destroy(child.gameObject);
			}
		}
		
		GameObject newChild		= NGUITools.AddChild(this.gameObject, childPrefab);
		
		newChild.transform.rotation		= this.transform.rotation;
		newChild.transform.localPosition	= localPosition;
		newChild.transform.localScale		= Vector3.one;
		
		this.setLayerOfChildren(newChild.transform, this.gameObject.layer);
	}
	
	void setLayerOfChildren(Transform t, int layer)
	{
		t.gameObject.layer = layer;
		foreach (Transform child in t)
		{
			this.setLayerOfChildren(child, layer);
		}
	}
}
