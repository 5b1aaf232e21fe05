/*
 * Runs a floating coin pickup: the first character of the allowed team within 3 units collects it.
 * Collecting adds the level-scaled coin value to the coin-mode score and shows the value in a
 * result effect before the coin dies. Init sets the Sky dispose type, hides the spine, attaches a
 * standing Effect2 effect and computes the value. FixedUpdate runs the pickup check or, once dead,
 * counts liveTime down by 2 per tick until Destroy.
 */
using UnityEngine;
using Enums;

public class MapObject_Coin : MapObject
{
    private int coin;

    // 이펙트 모매니지먼트
    private Effect.BaseEffect effect = null;

    public override void Init()
    {
        base.Init();

        disposeType = Enums.MapObj.DisposeType.Sky;

        if (spineCharcter != null)
            spineCharcter.AnimationComplete(CompleteDelegate);

        radius = 3;

        coin = 0;

        effect = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect2Prefab, gameObject, gameObject);

        effect.transform.parent = gameObject.transform;
        // The spine is fully transparent, so only the attached effect is seen.
        spineCharcter.SetAlpha(0.0f);

        CalcLv(1);
    }

    public override void Destroy()
    {
        base.Destroy();

        if (effect != null)
        {
            effect.Finish();
        }
    }

    public override void CalcLv(int lv)
    {
        base.CalcLv(lv);

        // Coin value is Values[0] + ValuesUp[0] * (lv - 1), truncated to int.
        coin = (int)(Metadata.Values[0] + Metadata.ValuesUp[0] * (lv - 1));
    }

    private void CompleteDelegate(Spine.TrackEntry te)
    {
    }

    /// <summary>
    /// Effect3's child ObjSpriteText shows the collected amount; the score is added whether or not
    /// the effects are created.
    /// </summary>
    protected void OnEnterCharacter(Character c)
    {
        Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect1Prefab, gameObject, gameObject);

        Effect.BaseEffect resultEffect = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect3Prefab, gameObject, gameObject);

        if (resultEffect != null)
        {
            ObjSpriteText text = resultEffect.GetComponentInChildren<ObjSpriteText>();
            text.SetNum(coin);
        }

        GlobalSave.Instance.IncCoinModeScore(coin);

        Dead();
    }

    void FixedUpdate()
    {
        bool stopCombat = false;
        if (Scene.InGameScene.Instance != null)
        {
            stopCombat = Scene.InGameScene.Instance.StopCombat;
        }

        if (stopCombat)
        {
            return;
        }

        if (isMaptool)
        {
            return;
        }

        if (!IsLive)
        {
            liveTime -= 2.0f;

            if (liveTime < 0.0f)
            {
                Destroy();
                return;
            }

            return;
        }

        // Every character in the manager is checked regardless of sector, and only the first one
        // in range collects the coin.
        for (int c = 0; c < CharacterManager.Instance.CharacterList.Count; c++)
        {
            Character character = CharacterManager.Instance.CharacterList[c];


            if (character == null)
                continue;

            if (activeTeam != Pirate.Team.All && activeTeam != character.GetCurTeam())
            {
                continue;
            }

            Vector2 diff = GetWorldPos() - character.GetWorldPos();
            if (diff.magnitude < radius)
            {
                OnEnterCharacter(character);
                break;
            }
        }
    }
}
