/*
 * Holds a text mesh with its ping-pong fader and mover.
 */
using TMPro;
using UnityEngine;

public class ReminderText : MonoBehaviour
{
    public TextMeshPro text;
    public PingPongTextFader fader;
    public PingPongMover mover;
}
