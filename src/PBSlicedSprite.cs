/*
 * Setting sliceIndex switches spriteName to that entry of slices.
 */
using UnityEngine;

public class PBSlicedSprite : UISprite {
	public string[] slices;

	private int index;

	public int sliceIndex {
		get { return index; }
		set {
			index = value;
			spriteName = slices[value];
		}
	}
}
