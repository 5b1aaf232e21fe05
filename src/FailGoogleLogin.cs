/*
 * Popup that plays its close animation, then destroys its own GameObject.
 */
using UnityEngine;

public class FailGoogleLogin : MonoBehaviour
{

    public void ClosePopup()
    {
        SyncAnimation.OnCloseAnim(this.gameObject, DestroySelf);
    }

    public void DestroySelf()
    {
        Destroy(this.gameObject);
    }

}
