/*
 * Scrolls a strip of sprites left endlessly. spriteRenderers and spriteRendererWidths are parallel
 * lists. Start lays the sprites end to end from x -450, and each frame shifts them left by
 * MOVE_SPEED units per second.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollingBackground : MonoBehaviour
{
    public List<SpriteRenderer> spriteRenderers;
    public List<int> spriteRendererWidths;

    public float MOVE_SPEED = 10f;

    private void Start()
    {
        float x = -450;
        for (int i = 0; i < spriteRenderers.Count; ++i)
        {
            spriteRenderers[i].transform.SetLocalPositionX(x);
            x += spriteRendererWidths[i];
        }
    }

    private void Update()
    {
        float moveAmount = Time.deltaTime * MOVE_SPEED;
        for (int i = 0; i < spriteRenderers.Count; ++i)
        {
            spriteRenderers[i].transform.SetLocalPositionX(spriteRenderers[i].transform.localPosition.x - moveAmount);
            // A sprite more than 1.3 of its width left of zero moves to the next sprite's x plus
            // the total width minus its own width. With two 800-wide sprites, sprite 0 at -1041
            // and sprite 1 at -241 moves to -241 + 1600 - 800 = 559.
            if (spriteRenderers[i].transform.localPosition.x < -1.3f * spriteRendererWidths[i])
            {
                spriteRenderers[i].transform.SetLocalPositionX(NextRenderer(i).transform.localPosition.x + TotalWidth() - spriteRendererWidths[i]);
            }
        }
    }

    private SpriteRenderer NextRenderer(int index)
    {
        // Wraps from the last index back to 0.
        index++;
        if (index > spriteRenderers.Count - 1)
        {
            index = 0;
        }
        return spriteRenderers[index];
    }

    private float TotalWidth()
    {
        float width = 0;
        for (int i = 0; i < spriteRendererWidths.Count; ++i)
        {
            width += spriteRendererWidths[i];
        }
        return width;
    }
}
