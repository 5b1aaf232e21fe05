using SchemaData;

namespace Data
{
	/// <summary>
	/// Base type for data models; Init and Refresh report success, and the defaults do nothing.
	/// </summary>
	public class Data
	{
		public virtual bool Init(object schemaData, object addData = null)
        {
            return true;
        }

		public virtual bool Refresh(int more = 0)
        {
            return true;
        }

		public virtual object GatSchemaData()
        {
            return null;
        }

        /// <summary>
        /// Returns a new Character holding the same field values, so edits to the copy leave the
        /// source unchanged.
        /// </summary>
        public static Schema.Data.Character DuplicateSchema(Schema.Data.Character schema)
        {
            if (schema == null)
            {
                Util.Debug.LogError("param schemaData is null");
                return null;
            }

            Schema.Data.Character cardSchemaData = new Schema.Data.Character()
            {
                UID = schema.UID,
                Accessory = schema.Accessory,
                AccLv = schema.AccLv,
                AccRank = schema.AccRank,
                Armor = schema.Armor,
                ArmorLv = schema.ArmorLv,
                ArmorRank = schema.ArmorRank,
                Awake = schema.Awake,
                Count = schema.Count,
                Exp = schema.Exp,
                Favorite = schema.Favorite,
                Id = schema.Id,
                Level = schema.Level,
                PreAwake = schema.PreAwake,
                Rank = schema.Rank,
                Skin = schema.Skin,
                Transcendence = schema.Transcendence,
                Weapon = schema.Weapon,
                WeaponLv = schema.WeaponLv,
                WeaponRank = schema.WeaponRank,
            };

            return cardSchemaData;
        }
	}
}
