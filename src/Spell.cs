using UnityEngine;
using Effect;

/// <summary>
/// Base class for card spells. It holds the spell's metadata and level and receives effect events,
/// with each callback doing nothing until a subclass overrides it.
/// </summary>
public abstract class Spell : EffectEventReceiver
{
    public enum Type
    {
        Unknown = 0,
        Heal = 1,
        Electronic = 2,
        Thunder = 3,
        Gunpowder = 4,
        Haste = 5,

        MAX = 99
    }

    public Metadata.Spell Metadata = null;

    protected Spell() { }

    /// <summary>
    /// The level starts at 1, and subclasses scale values by spellLv - 1, so level 1 adds no bonus.
    /// </summary>
    public int spellLv = 1;
    public void SetSpellLv(int sLv)
    {
        spellLv = sLv;
    }
    public virtual void Init() { }

    public virtual void OnEffectReachedTargetObject(BaseEffect effect, GameObject targer) { }

    public virtual void OnEffectReachedEventTime(BaseEffect effect, int eventIndex, BaseEffect.TimeEvent timeEvent = null) { }

    public virtual void OnEffectStarted(BaseEffect effect) { }

    public virtual void OnEffectFinished(BaseEffect effect) { }

    public virtual bool IsNull()
    {
        return this == null;
    }
}
