/*
 * Normal mail tab whose Remove drops a slot from SlotList and destroys it, so GetFirstMailUID
 * moves to the next lowest UID; unknown UIDs are ignored.
 */
using System;
using System.Collections.Generic;
using Util;

using UnityEngine;
using UnityEngine.UI;
using Schema.Data;

using Metadata;

using Randoms = UnityEngine.Random;


namespace UI.Mail
{
    public class MailTapNormal : MailPanelTap
    {
        public override void Remove(int uid)
        {
            if (SlotList == null || !SlotList.ContainsKey(uid))
                return;

            GameObject go = SlotList[uid].gameObject;
            SlotList[uid].Destroyed = true;
            SlotList.Remove(uid);

            GameObject.Destroy(go);
        }
    }
}
