// Stand-in for Unity's standard-assets Bloom image effect: a behaviour that is on or off (enabled).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Bloom : MonoBehaviour
    {
    }
}
