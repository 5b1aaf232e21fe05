/*
 * Declares an empty component that adds nothing to MonoBehaviour.
 */
using UnityEngine;

namespace UI
{
   public class PlunderRewardPanel : MonoBehaviour
   {
   }
}
