/*
 * Lists distribution stores as serializable enum values with fixed integer codes.
 */
using System;

[System.Serializable]
public enum AppStore
{
	bakno = 0,
	MacAppStore = 1,
	iOSAppStore = 2,
	Google = 3,
	Amazon = 4,
	Samsung = 5,
	TresDm = 6,
	Oculus = 7,
	Steam = 8,
	Unlocked = 9,
}
