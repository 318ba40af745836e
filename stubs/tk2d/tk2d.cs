// Stand-in for 2D Toolkit (tk2d*): buttons, the UI manager, a progress bar, sprites and a text mesh.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;
    [NonSerialized]
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName = "";

    // A tap on the button: raises OnClick and sends the click message to its target when both are set.
    public void SimulateClick()
    {
        if (OnClick != null) OnClick();
        if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
        {
            sendMessageTarget.SendMessage(SendMessageOnClickMethodName);
        }
    }

    // A press held on the button (the manager's pressedUIItem) until it is let go over it, which is a click.
    public void SimulatePress(bool down)
    {
        tk2dUIManager.Instance.pressedUIItem = down ? this : null;
        if (!down) SimulateClick();
    }
}

public class tk2dUIManager : MonoBehaviour
{
    static tk2dUIManager instance;
    [NonSerialized]
    public tk2dUIItem pressedUIItem;
    [NonSerialized]
    public tk2dUIItem hitUIItem;

    public static tk2dUIManager Instance
    {
        get
        {
            if (instance == null) instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null) instance = this;
    }
}

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
}

public class tk2dUIProgressBar : MonoBehaviour
{
    float value;
    public tk2dSlicedSprite slicedSpriteBar;

    public float Value
    {
        get { return value; }
        set { this.value = Mathf.Clamp01(value); }
    }
}

public class tk2dTextMesh : ScreenTextComponent
{
}
