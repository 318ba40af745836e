/*
 * MonoBehaviour whose Start and Update methods run no code.
 */
using UnityEngine;

public class ShieldEffect : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
