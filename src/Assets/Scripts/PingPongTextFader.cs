using TMPro;
using UnityEngine;

// Fades the alpha of its text back and forth while enabled.
public class PingPongTextFader : MonoBehaviour
{
    TextMeshPro textMesh;
    float time;

    void OnEnable()
    {
        textMesh = GetComponentInChildren<TextMeshPro>();
        time = 0f;
    }

    void Update()
    {
        time += Time.deltaTime;
        if (textMesh != null)
        {
            Color color = textMesh.color;
            color.a = Mathf.Lerp(1f, 0.3f, Mathf.PingPong(time, 1f));
            textMesh.color = color;
        }
    }
}
