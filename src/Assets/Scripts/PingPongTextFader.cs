using TMPro;
using UnityEngine;

// Fades the alpha of its text back and forth while enabled.
public class PingPongTextFader : MonoBehaviour
{
    public float minAlpha = 0.3f;
    public float speed = 1f;
    TextMeshPro textMesh;
    float time;

    void OnEnable()
    {
        textMesh = GetComponentInChildren<TextMeshPro>();
        time = 0f;
    }

    void Update()
    {
        time += Time.deltaTime * speed;
        SetAlpha(Mathf.Lerp(1f, minAlpha, Mathf.PingPong(time, 1f)));
    }

    void OnDisable()
    {
        SetAlpha(1f);
    }

    void SetAlpha(float alpha)
    {
        if (textMesh == null)
        {
            return;
        }
        Color color = textMesh.color;
        color.a = alpha;
        textMesh.color = color;
    }
}
