/*
 * Declares shared callback delegate types and an enum of iOS device screen families.
 */
using System;
using UnityEngine;

public delegate void EventHandler( GameObject sender, string info );

public delegate void OnResumeAfterPause();
public delegate void OnOrientationChanged();


public enum iosDeviceType {
	PhoneNonRetina,
	PhoneRetina,
	PhoneRetina4,
	iPadNonRetina,
	iPadRetina,
	Unknown
}
