/*
 * Empty panel type registered with UIManager under the NoticeDuplicationPanel name.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;

using Util;
using Metadata;
using Scene;
using Enums;

namespace UI
{
    [UIManager.UIAtt("NoticeDuplicationPanel")]
    public class NoticeDuplicationPanel : UI
    {
    }
}
