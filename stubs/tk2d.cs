// Stand-in for 2D Toolkit: buttons that the host touches, the ad anchor and the text mesh.
using UnityEngine;

public class tk2dButton : MonoBehaviour {
	public delegate void ButtonHandler(tk2dButton source);
	public event ButtonHandler ButtonPressedEvent, ButtonDownEvent, ButtonUpEvent;

	/// <summary>
	/// A touch goes down on the button.
	/// </summary>
	public void touchDown() { ButtonDownEvent?.Invoke(this); }

	/// <summary>
	/// The touch comes up: the button is pressed, then up.
	/// </summary>
	public void touchUp() {
		ButtonPressedEvent?.Invoke(this);
		ButtonUpEvent?.Invoke(this);
	}
}

public class tk2dBaseSprite : MonoBehaviour {
	public enum Anchor { LowerCenter, LowerRight }
}

public class tk2dCameraAnchor : MonoBehaviour {
	public tk2dBaseSprite.Anchor AnchorPoint;
}

public class tk2dTextMesh : MonoBehaviour {
	public string text;
}

public class tk2dSpriteCollectionData { }
