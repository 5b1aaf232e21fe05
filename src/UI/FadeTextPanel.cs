using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Short system message that fades out by itself. Works as a shared panel (Show) and as a
    /// created unit (Create).
    /// </summary>
    [UIManager.UIAtt("FadeTextPanel")]
    public class FadeTextPanel : UI
    {
        [SerializeField]
        private Text text;
        [SerializeField]
        private float showTime = 1.0f;
        [SerializeField]
        private float fadeTime = 0.5f;

        public void Init(Metadata.Text metadata)
        {
            text.text = metadata.GetText();
            StopAllCoroutines();
            StartCoroutine(FadeOut());
        }

        IEnumerator FadeOut()
        {
            Color color = text.color;
            color.a = 1;
            text.color = color;
            yield return new WaitForSeconds(showTime);

            for (float t = 0; t < fadeTime; t += Time.deltaTime)
            {
                color.a = 1 - t / fadeTime;
                text.color = color;
                yield return null;
            }
            UIManager.Instance.HideOrDestroy(this);
        }
    }
}
