/*
 * Inspector toggle that spawns a character. It loads the card's resources and builds its data at
 * Lv and Rank with Awake applied. It then places the character at pos on curTeam with Search AI.
 * The flag resets every frame, so each activation spawns one character.
 */
using UnityEngine;

public class _DebugAddCharacter : MonoBehaviour 
{
	public bool active;
	public int tableId;
	public int Lv = 20;
	public int Rank = 5;
	public int Awake;
	public Vector3 pos = new Vector3(20.0f, 10.0f, 0.0f);
	
	public Enums.Pirate.Team curTeam;
	
	// Update is called once per frame
	void Update () 
	{
		if( active )
		{
			Metadata.Card card = TableDataManager.GetMetadata<Metadata.Card>(tableId);
			
			ResourceManagerNew.Instance.Load(card, true);
			
			Data.Card characterData = Data.Card.GenerateDataWithSchemaData(tableId, Lv, Rank);
			characterData.schemadata.Awake = Awake;
			characterData.Refresh();
			Character character = CharacterManager.Instance.AddCharacter(characterData);
			
			character.SetWorldPos(pos);
			character.SetCurTeam(curTeam);
			character.SetCurAi(Enums.CardMeta.AI.Search);
			
		}
		active = false;
	}
}
