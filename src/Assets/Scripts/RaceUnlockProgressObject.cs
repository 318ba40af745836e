/*
 * Holds the text, trophy sprite and particle for one race tile.
 */
using TMPro;
using UnityEngine;

public class RaceUnlockProgressObject : MonoBehaviour
{
    public TextMeshPro progressText;

    public SpriteRenderer trophyRenderer;
    public GameObject goldParticle;
}
