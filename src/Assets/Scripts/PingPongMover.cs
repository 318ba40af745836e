using UnityEngine;

// Moves its transform back and forth along a direction while enabled (tutorial arrows, reminder texts).
public class PingPongMover : MonoBehaviour
{
    public Vector3 direction = Vector3.up;
    public float distance = 5f;
    public float speed = 1f;
    Vector3 startPosition;
    float time;

    void OnEnable()
    {
        startPosition = transform.localPosition;
        time = 0f;
    }

    void Update()
    {
        time += Time.deltaTime * speed;
        transform.localPosition = startPosition + direction * (Mathf.PingPong(time, 1f) * distance);
    }

    void OnDisable()
    {
        transform.localPosition = startPosition;
    }
}
