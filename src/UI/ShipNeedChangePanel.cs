/*
 * Empty panel type registered with UIManager under the ShipNeedChangePanel name.
 */
using UnityEngine;
using UI;

using Schema;
using Scene;
using Util;
using Metadata;
using Enums;

namespace UI
{
    [UIManager.UIAtt("ShipNeedChangePanel")]
    public class ShipNeedChangePanel : UI
    {
    }
}
