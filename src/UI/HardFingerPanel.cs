/*
 * Registers an empty UI panel under the HardFingerPanel name, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("HardFingerPanel")]
    public class HardFingerPanel : UI
    {

	}
}
// EOF
