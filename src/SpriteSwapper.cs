/*
 * Sets the sprite at a list index onto this object's UI Image, or onto its SpriteRenderer when no
 * Image exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteSwapper : MonoBehaviour 
{
    public List<Sprite> sprites;

    public void UpdateImage(int index)
    {
        // An index outside the list throws, and a null entry leaves the current sprite unchanged.
        if (sprites[index] != null)
        {
            var image = gameObject.GetComponent<UnityEngine.UI.Image>();
            if (image != null)
            {
                image.sprite = sprites[index];
            }
            else
            {
                var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
                if (spriteRenderer != null)
                {
                    spriteRenderer.sprite = sprites[index];
                }
            }
        }
    }
}
