using UnityEngine;
using System;

public delegate void AVMsgBoxHandler(AVMsgBoxResponse response);

/// <summary>
/// Ad position configuration for banner
/// </summary>
public enum AVAdPositionConfiguration
{
	eAdConfigTop 		= 0x01,
	eAdConfigBottom 	= 0x02,
	eAdConfigLeft		= 0x04,
	eAdConfigRight		= 0x08,
	eAdConfigCenter		= 0x10,
	
	eAdConfigBottomLeft 	= eAdConfigBottom 	| eAdConfigLeft,
	eAdConfigBottomRight 	= eAdConfigBottom 	| eAdConfigRight,
	eAdConfigBottomCenter 	= eAdConfigBottom 	| eAdConfigCenter,
	eAdConfigTopLeft 		= eAdConfigTop 		| eAdConfigLeft,
	eAdConfigTopRight 		= eAdConfigTop 		| eAdConfigRight,
	eAdConfigTopCenter	 	= eAdConfigTop 		| eAdConfigCenter
}

/// <summary>
/// How an ad or object is scaled to the screen.
/// </summary>
public enum AVScaleType
{
	/// <summary>
	/// The width of the object will be scale to match screen's width.
	/// </summary>
	Width,
	
	/// <summary>
	/// The height of the object will be scale to match screen's height.
	/// </summary>
	Height,
	
	/// <summary>
	/// Both width and height of the object will be scale to match screen's either width or height, which ever smaller.
	/// </summary>
	Both,
	
	/// <summary>
	/// No scaling to any axis/dimension.
	/// </summary>
	NoScale
}

/// <summary>
/// Buttons for a message box; AVMsgBoxResponse holds the one pressed.
/// </summary>
public enum AVMsgBoxType
{
	YES_NO,			// YES, NO		
	OK				// OK
}

public enum AVMsgBoxResponse
{
	YES, NO, OK
}

/// <summary>
/// Ad event delegates
/// </summary>
public delegate void EventAdData();
public delegate void EventAdImage(string slotId);

/// <summary>
/// Shared across scenes without needing an object in the scene.
/// </summary>
public static class RaceManagerStaticData {
	public static GameObject SelectedCar;
}

public delegate void EventNearestObject( Transform trans , int index );

public delegate void EventObjectSelected(Transform trans, int index);

public delegate void PurchaseFailedHandler( AVInAppID id );

public delegate void YesNoDialogFunction(bool yes);

//Delegate functions

public delegate void InAppBoughtFunction();
public delegate void Interaction();

public delegate void ProfilePictureDownloaded();
public delegate void FacebookLoginHandler();
public delegate void FacebookFriendHandler();

namespace tk2dRuntime {
/// <summary>
/// Implemented by objects that must rebuild when a sprite collection they use changes.
/// </summary>
public interface ISpriteCollectionForceBuild
{
	bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
	void ForceBuild();
}

	
}

/// <summary>
/// Specifies the flags used for tiles
/// </summary>
[System.Flags]
public enum tk2dTileFlags
{
	/// <summary>
	/// No flags
	/// </summary>
	None = 0,
	/// <summary>
	/// Flips the tile horizontally
	/// </summary>
	FlipX = 0x01000000,
	/// <summary>
	/// Flips the tile vertically
	/// </summary>
	FlipY = 0x02000000,
	/// <summary>
	/// Rotates the tile 90 degrees clockwise or anticlockwise
	/// </summary>
	Rot90 = 0x04000000
}
