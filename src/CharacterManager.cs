/*
 * Creates characters from card data through a shared object pool and keeps a registry of the ones
 * in play. AddCharacter picks the flying or the default prefab by the card's stance, then
 * initializes the pooled object, and hands it back to the pool if that fails. RegisterCharacter
 * and RemoveCharacterObject maintain the list, and Update drops null entries each frame.
 * TerminateAllCharacter and Refresh destroy characters in bulk; Refresh acts only once the in-game
 * scene exists and has finished loading.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterManager : MonoBehaviour {
	public static CharacterManager Instance;
	public List<Character> CharacterList = new List<Character>();

	/// <summary>
	/// The static Instance points at the most recently constructed manager, and Refresh reaches the
	/// character list through it.
	/// </summary>
	public CharacterManager ()
	{
		Instance = this;
	}

	/// <summary>
	/// Detaches the pooled object from any parent and runs Init; on failure the object returns to
	/// the pool and null comes back, so callers must check the result.
	/// </summary>
	public Character AddCharacter (Data.Card data){

		Character newCharacter = null;

		// Only the Fly stance uses the flying prefab; every other stance falls through to the
		// default character prefab.
		switch (data.metadata.Stance) {
		case Enums.CardMeta.Stance.Fly:
			newCharacter = CharacterPool.Instance.Alloc (ResourceManagerNew.Instance.GlobalCharacter_Fly).GetComponent<Character> ();
			break;
		default :
			newCharacter = CharacterPool.Instance.Alloc (ResourceManagerNew.Instance.GlobalCharacter).GetComponent<Character> ();
			break;
		}

		if (newCharacter == null) {
			return null;
		}
		newCharacter.transform.parent = null;
		if (!newCharacter.Init (data)) {
			CharacterPool.Instance.Dealloc (newCharacter.gameObject);
			return null;
		}
		return newCharacter;
	}

	public Character AddCharacter (int id, int level, int rankPlus=0, bool instanteLoad=false){
		// Builds card data from the schema id, level and rank bonus; a null metadata means the id
		// is unknown, and null is returned without touching the pool.
		Data.Card rData = Data.Card.GenerateDataWithSchemaData (id, level, rankPlus);
		if (rData.metadata == null) {
			return null;
		}
		return AddCharacter (rData);
	}

	void Update(){
		// Each pass removes one entry that compares equal to null, so the loop runs once for every
		// such entry.
		while(CharacterList.Contains(null)){
			CharacterList.Remove(null);
		}
	}

	public void RegisterCharacter(Character c){
		// Duplicate registrations are ignored, so each character appears in the list at most once.
		if (CharacterList.Contains (c)) {
			return;
		}
		CharacterList.Add (c);
	}

	public void RemoveCharacterObject(Character c){
		if (!CharacterList.Contains (c)) {
			return;
		}
		CharacterList.Remove( c );
	}

	//캐릭터 클래스 정리
	public void TerminateAllCharacter(){
		
		//리스트를 순회하다 Terminate에 의해서 리스트가 변하기 때문에 미리 한번 카피
		List<Character> copy = new List<Character>();
		foreach (Character c in CharacterList) {
			copy.Add(c);
		}
		
		foreach( Character c in copy) {
			if( c == null) {
				continue;
			}
			
			// Each surviving character is detached from its parent before its own Destroy runs;
			// entries already gone are skipped.
			c.transform.parent = null;

			c.Destroy();
		}

		// Clearing afterwards empties the list even for characters whose Destroy did not
		// unregister them.
		CharacterList.Clear();
	}

	public static void Refresh() {
		if( Instance == null ) {
			return;
		}

		if( Scene.InGameScene.Instance == null ) {
			return;
		}

		if( !Scene.InGameScene.Instance.LoadComplete ) {
			return;
		}

		List<Character> rCharacterList = new List<Character>();

		foreach( Character character in CharacterManager.Instance.CharacterList ) {
			if( character == null ) {
				continue;
			}

			bool exist = false;
			foreach( KeyValuePair<int,SchemaDataMatch<Schema.Data.Character,Data.Card>> rPair in UserDataManager.Instance.CharacterDatas ) {
				// A character counts as owned when its Data equals, by ==, the Data of any entry
				// in the user's character table.
				if( character.Data == rPair.Value.Data ) {
					exist = true;
				}
			}

			if( !exist ) {
				rCharacterList.Add( character );
				// Every orphan is collected here and destroyed after the loop.
				continue;
			}
		}

		// Destroying after the scan keeps any change that Destroy makes to CharacterList from
		// disturbing the enumeration above.
		foreach( Character rCharacter in rCharacterList ) {
			rCharacter.Destroy();
		}
	}
}
