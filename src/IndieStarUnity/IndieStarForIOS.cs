/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

namespace IndieStarUnity
{
        public class IndieStarForIOS : MonoBehaviour
        {
        }
}
