/*
 * Gunpowder spell. When its effect starts, the player's gunpowder rises by Values[0], and a flying
 * effect is shown toward the deck panel when that panel exists.
 */
using UnityEngine;
using Effect;
using Metadata;
using UI;

public class Spell_Gunpowder : Spell
{
    public Spell_Gunpowder(int lv)
    {
        // Create Metadata of Spell_Gunpowder
        Metadata = global::Metadata.Spell.GetMetadata(Type.Gunpowder, lv);
    }

    public override void Init()
    {

    }

    public override void OnEffectStarted(BaseEffect baseE)
    {
        InGameDeckPanel panel;
        if (UIManager.Instance.TryGetPanel(out panel))
        {
            // The effect flies from the spell effect to the panel's gunpowder display, driven by
            // GunPowderMove with a step of 0.04.
            BaseEffect effect = BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.EffectAssetBundles.FX_Gunpowder, baseE.gameObject, panel.GetGunPowder());
            //Move Effect Prefab
            if (effect == null)
                return;

            GunPowderMove script = effect.gameObject.GetComponent<GunPowderMove>();

            script.Init(panel.GetGunPowder(), 0.04f);
        }

        // MAGIC NUMBER
        Metadata.Gunpowder gPowderMeta = TableDataManager.GetMetadata<Metadata.Gunpowder>(2);
        // The gain also happens when no deck panel exists, but the early return on a failed effect
        // spawn skips it.
        UserDataManager.Instance.IncGunpowder(Metadata.Values[0]);
    }

    /// <summary>
    /// Only validates its inputs; the gain happens at effect start.
    /// </summary>
    public override void OnEffectReachedEventTime(BaseEffect effect, int eventIndex, BaseEffect.TimeEvent timeEvent = null)
    {
        if (timeEvent == null)
            return;

        if (timeEvent.ObjectValus.Length == 0)
            return;

        if (Metadata == null)
            return;

        if (Metadata.Values == null)
            return;

        if (Metadata.Values.Length < 1)
            return;
    }

    public override void OnEffectFinished(BaseEffect effect) { }
}
