/*
 * Empty component; its Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball
{
    public class GetMoreButtonController : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
