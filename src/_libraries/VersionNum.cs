using UnityEngine;
using TMPro;

public class VersionNum : MonoBehaviour
{
    public TextMeshPro versionNumText;

    // Use this for initialization
    void Start()
    {
        // The version label is fixed here and must be edited by hand.
        versionNumText.text = "v1.06m";
    }
}
