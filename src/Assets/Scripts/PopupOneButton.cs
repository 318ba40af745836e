using System;
using TMPro;
using UnityEngine;

public class PopupOneButton : Popup
{
    public TextMeshPro mainText;
    public TextMeshPro buttonText;
    public tk2dUIItem button;
    public SpriteRenderer spriteRenderer;
    Action buttonOneCallback;

    public void Init(Action callback, string text, Sprite sprite, Color color)
    {
        buttonOneCallback = callback;
        mainText.text = text;
        buttonText.text = "Okay";
        spriteRenderer.gameObject.SetActive(sprite != null);
        if (sprite != null)
        {
            spriteRenderer.sprite = sprite;
            spriteRenderer.color = color == new Color() ? Color.white : color;
        }
        Wire(button, ButtonOneClicked);
    }

    public void ButtonOneClicked()
    {
        Close(buttonOneCallback);
    }
}
