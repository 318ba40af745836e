using UnityEngine;

// Moves its transform back and forth along a direction while enabled (tutorial arrows, reminder texts).
public class PingPongMover : MonoBehaviour
{
    public Vector3 direction = Vector3.up;
    public float distance = 5f;
    Vector3 startPosition;
    float time;

    void OnEnable()
    {
        startPosition = transform.localPosition;
        time = 0f;
    }

    void Update()
    {
        time += Time.deltaTime;
        transform.localPosition = startPosition + direction * (Mathf.PingPong(time, 1f) * distance);
    }
}
