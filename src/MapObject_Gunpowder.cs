/*
 * Runs a pickup that, on contact, flies a gunpowder effect toward the deck panel's gunpowder
 * display and adds gunpowder to the user's data. It then shows a pickup effect and dies. Init
 * makes it breakable with a 1.5 radius and takes the team from Values[0]; FixedUpdate only calls
 * Refresh.
 */
using UnityEngine;
using Enums;

public class MapObject_Gunpowder : MapObject
{
    [SerializeField]
    private int gunpowder = 10;

    protected override void OnEnterCharacter(Character c)
    {
        UI.InGameDeckPanel panel = null;
        // When the deck panel is found but the fly effect cannot be created, the method returns
        // before any gunpowder is added.
        if (UIManager.Instance.TryGetPanel(out panel) == true)
        {
            Effect.BaseEffect effectGunpowder = Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.EffectAssetBundles.FX_Gunpowder, gameObject, panel.GetGunPowder());

            if (effectGunpowder == null)
            {
                return;
            }

            GunPowderMove gunPowderMove = effectGunpowder.gameObject.GetComponent<GunPowderMove>();
            gunPowderMove.Init(panel.GetGunPowder(), 0.04f);
        }

        // The amount added is the Charge of gunpowder table entry 2.
        Metadata.Gunpowder gunpowderMetadata = TableDataManager.GetMetadata<Metadata.Gunpowder>(2);
        UserDataManager.Instance.IncGunpowder(gunpowderMetadata.Charge);

        Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect1Prefab, gameObject, gameObject);

        // Dead is reached only when the pickup effect is created.
        if (effect == null)
        {
            return;
        }

        Vector3 pos = GetWorldPos();
        pos.y += 0.3f;
        pos.z -= 5f;
        effect.transform.position = pos;

        Dead();
    }

    void FixedUpdate()
    {
        Refresh();
    }

    public override void Init()
    {
        base.Init();
        breakableObj = true;

        // 활성 팀 결정
        if (Metadata.Values[0] == 0)
        {
            activeTeam = Pirate.Team.All;
        }
        else if (Metadata.Values[0] == 1)
        {
            activeTeam = Pirate.Team.Ally;
        }
        else if (Metadata.Values[0] == 2)
        {
            activeTeam = Pirate.Team.Enemy;
        }

        radius = 1.5f;


        CalcLv(1);
    }

    public override void CalcLv(int lv)
    {
        base.CalcLv(lv);

        gunpowder = (int)(Metadata.Values[1] + Metadata.ValuesUp[1] * (lv - 1));
    }
}
