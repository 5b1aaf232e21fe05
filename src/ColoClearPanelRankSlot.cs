/*
 * Drives one slot of the rank row, where scale, LayoutElement min width, the main image's grey
 * level and the sub images mark whether the slot holds the current rank. Init applies the end
 * state at once. SetEnable starts a timed change that Update runs by counting Timer down from
 * time. At the halfway point the sub images switch, and a slot becoming current spawns its grade's
 * promotion effect once. Awake must have cached layout before Init or Update use it.
 */
using UnityEngine;
using UnityEngine.UI;


public class ColoClearPanelRankSlot : MonoBehaviour
{
    [SerializeField] Image mainImage;
    [SerializeField] Image[] subImages;
    float time;
    float Timer;
    bool isRankEnable;
    LayoutElement layout;

    int grade;//7~0
    bool isLevelUp;

    void Awake()
    {
        layout = GetComponent<LayoutElement>();
    }

    /// <summary>
    /// Applies the final look at once, with no animation. grade is the slot's own grade.
    /// </summary>
    public void Init(int grade, bool isEnable, float time)
    {
        this.grade = grade;
        isRankEnable = isEnable;
        this.time = time;

        enabled = false;
        // These values are the end points that Update interpolates between, so a change here needs
        // the matching change in Update.
        if (isEnable)
        {
            transform.localScale = new Vector3(1, 1, 1);
            layout.minWidth = 120;
            mainImage.color = new Color(1, 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            layout.minWidth = 80;
            mainImage.color = new Color(0.43f, 0.43f, 0.43f);
        }


        foreach (var item in subImages)
        {
            item.gameObject.SetActive(isEnable);
        }
    }

    public void SetEnable(bool isEnable)
    {
        isRankEnable = isEnable;
        // Timer counts down from time, and isLevelUp is cleared so the halfway step in Update
        // fires again for this change.
        Timer = time;
        isLevelUp = false;
        enabled = true;
    }

    void Update()
    {
        Timer -= Time.deltaTime;
        // Disabling here still lets the rest of this frame run. The final interpolation then sees
        // a negative Timer, which Mathf.Lerp clamps to 0, so the slot lands exactly on its end
        // look.
        if (Timer < 0)
        {
            enabled = false;
        }

        // This runs once per change, on the first frame Timer falls below half of time.
        if (Timer < time * 0.5f && isLevelUp == false)
        {
            foreach (var item in subImages)
            {
                item.gameObject.SetActive(isRankEnable);
            }

            // Only the slot becoming current plays the effect of its own grade. A grade with no
            // case here plays no effect.
            if (isRankEnable && grade == (int)Enums.ColosseumRank.Sun)
            {
                Effect.BaseEffect eff = Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.Option.ColosseumOption.Effect_Colosseum_Promotion_Sun, Vector3.zero);
            }
            if (isRankEnable && grade == (int)Enums.ColosseumRank.Moon)
            {
                Effect.BaseEffect eff = Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.Option.ColosseumOption.Effect_Colosseum_Promotion_Moon, Vector3.zero);
            }
            if (isRankEnable && grade == (int)Enums.ColosseumRank.Star)
            {
                Effect.BaseEffect eff = Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.Option.ColosseumOption.Effect_Colosseum_Promotion_Star, Vector3.zero);
            }
            if (isRankEnable && grade == (int)Enums.ColosseumRank.Diamond)
            {
                Effect.BaseEffect eff = Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.Option.ColosseumOption.Effect_Colosseum_Promotion_Diamond, Vector3.zero);
            }
            if (isRankEnable && grade == (int)Enums.ColosseumRank.Platinum)
            {
                Effect.BaseEffect eff = Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.Option.ColosseumOption.Effect_Colosseum_Promotion_Platinum, Vector3.zero);
            }
            if (isRankEnable && grade == (int)Enums.ColosseumRank.Gold)
            {
                Effect.BaseEffect eff = Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.Option.ColosseumOption.Effect_Colosseum_Promotion_Gold, Vector3.zero);
            }
            if (isRankEnable && grade == (int)Enums.ColosseumRank.Silver)
            {
                Effect.BaseEffect eff = Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.Option.ColosseumOption.Effect_Colosseum_Promotion_Silver, Vector3.zero);
            }
            if (isRankEnable && grade == (int)Enums.ColosseumRank.Bronze)
            {
                Effect.BaseEffect eff = Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.Option.ColosseumOption.Effect_Colosseum_Promotion_Bronze, Vector3.zero);
            }

            isLevelUp = true;
        }

        // Timer itself is the Lerp factor, not Timer / time, and Mathf.Lerp clamps it to 0..1, so
        // with time above 1 the slot holds its start look until Timer drops below 1. For a slot
        // becoming current, Timer 0.5 gives min width 100, grey 0.715 and scale 0.9.
        if (isRankEnable)
        {
            layout.minWidth = Mathf.Lerp(120, 80, Timer);
            float value = Mathf.Lerp(1, 0.43f, Timer);
            mainImage.color = new Color(value, value, value);
            value = Mathf.Lerp(1, 0.8f, Timer);
            transform.localScale = new Vector3(value, value, value);
        }
        else
        {
            // A slot losing current status runs the same curve reversed, shrinking from 120 to 80
            // and darkening toward 0.43.
            layout.minWidth = Mathf.Lerp(80, 120, Timer);
            float value = Mathf.Lerp(0.43f, 1, Timer);

            mainImage.color = new Color(value, value, value);
            value = Mathf.Lerp(0.8f, 1, Timer);
            transform.localScale = new Vector3(value, value, value);
        }

    }
}
