/*
 * Describes one ship skill: the owning ship id, gold and cash costs, a PreLearn value, a user
 * level gate, a position and an icon. The icon sprite is declared against skill_icon.unity3d.
 */
using static ResourceManagerNew;

namespace Metadata
{
	public class ShipSkill : Metadata
	{
		[Key] public readonly int Id;
		public readonly int Ship;

		public readonly int Gold;
        public readonly int Cash;

		public readonly int PreLearn;
        public readonly int UserLevel;

		public readonly int Pos;

		public readonly string Icon;
		[ResourceManagerNew.AssetBundle("skill_icon.unity3d", "Icon", true, 1)]
		public UnityEngine.Sprite IconImgSprite;

		public ShipSkill() { }
	}
}
