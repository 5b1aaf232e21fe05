/*
 * Holds the preview of one object the map tool is about to place (a mast, yard, map object, deco
 * or character), parented under this transform with a collider box and arrows sized around it.
 * PrepareObject builds a fresh preview, or BunddleObject adopts an existing mast or yard group,
 * and either records type, id, level and UID. Update then judges each frame whether the current
 * position is placeable, snapping masts, and tints the box and arrows green or red. Confirm turns
 * that state into a real object on the player's ship, while Cancel discards the preview, unboards
 * characters and reopens the matching list panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Schema;
using Schema.Data;
using Metadata;
using Data;
using Enums;

public class MapToolPrepareObj : MonoBehaviour
{
	/// <summary>
	/// Used as the yard collider box height and as the thickness of the rectangle tested for yard
	/// placement.
	/// </summary>
	private const float const_YardPosLimmit		= 5;
	/// <summary>
	/// Used as the mast collider box width, as the tolerance passed to mast placement checks, and
	/// as the z offset of every build effect.
	/// </summary>
	private const float const_MastPosLimmit		= 10;

	/// <summary>
	/// Types that can be prepared. The Bunddle values mark a group already built and handed in
	/// through BunddleObject. Unknown is set while a character is loading or after a failed
	/// prepare, and Update treats it as always placeable.
	/// </summary>
	public enum MapToolObj
	{
		Character = 0,
		Mast,
		Yard,
		MapObject,
		Deco,
		BunddleMast,		//		Mastの配置予定,
		BunddleYard,		//		Yardの配置予定,
		Unknown,
	}

	[SerializeField]
	public GameObject			collider_Box;

	[SerializeField]
	private GameObject[]		Arrows;

	/// <summary>
	/// Materials of the box sprite and of each arrow sprite, collected in Start and recoloured by
	/// Update every frame.
	/// </summary>
	private List<Material>		ColliderColor						= new List<Material>();
	private GameObject			Object								= null;
	/// <summary>
	/// Selects the branch taken in Update, Confirm, Cancel and DeallocObject.
	/// </summary>
	private	MapToolObj			Type;

	private int					ID;
	/// <summary>
	/// Passed to AddCharacter for characters that have no UID. Map objects take their level
	/// straight from PrepareObject's argument.
	/// </summary>
	private int					level;

	/// <summary>
	/// Nonzero means a user-owned character whose card comes from user data. Confirm resets it to
	/// 0.
	/// </summary>
	private int					UID;
	/// <summary>
	/// Written by Update and read by Confirm. It stays false until the first Update after the
	/// preview exists.
	/// </summary>
	private bool				createPossible						= false;

	public int GetUID()
	{
		return UID;
	}
	
	public int GetID()
	{
		return ID;
	}

	/// <summary>
	/// Hides object.GetType for this class. A call through an object reference still returns the
	/// runtime type.
	/// </summary>
	public MapToolObj GetType()
	{
		return Type;
	}

	/// <summary>
	/// Keeps the current local z so only x and y change, then has the object move UI's SyncPosition
	/// follow the new spot.
	/// </summary>
	public void SetPos(Vector3 pos)
	{
		pos.z = this.transform.localPosition.z;
		this.transform.localPosition = pos;

		UI.UIObjectMove uiObjectMove = UIManager.Instance.Get<UI.UIObjectMove>();
		if(null != uiObjectMove)
		{
			Util.SyncPosition syncPos = uiObjectMove.GetComponent<Util.SyncPosition>();
			if(null != syncPos)
			{
				syncPos.SyncUpdate();
			}
		}
	}
	
	public GameObject GetObject()
	{
		return Object;
	}

	public Vector3 GetPos()
	{
		return this.transform.localPosition;
	}

	/// <summary>
	/// Applies only the x/y part of the delta. Unlike SetPos, it does not resync the move UI.
	/// </summary>
	public void Move(Vector3 move)
	{
		move.z = 0;
		this.transform.localPosition += move;
	}

	/// <summary>
	/// Runs type-specific cleanup first (unboarding and reopening list panels in the create modes),
	/// then destroys the preview and refreshes any boarding and count panels that exist.
	/// </summary>
	public void Cancel()
	{
		if (MapToolPrepareObj.MapToolObj.Character == Type)
		{
			// Unboarding happens only when the started scene is something other than MapToolScene,
			// and only for user characters.
			if (typeof(Scene.MapToolScene) != SceneManager.Instance.StartedScene)
			{
				if (0 != UID)
				{
					UserDataManager.Instance.BoardingCharacterDatas.Remove(UID);

					UI.MapToolCharacterListPanel panel = UIManager.Instance.Get<UI.MapToolCharacterListPanel>();
					// Reactivates the character's entry in the list by its schema UID, so it can
					// be picked again.
					panel.Active(UserDataManager.Instance.CharacterDatas[UID].Data.schemadata.UID);
					if (Scene.MapToolScene.Instance.SceneState == Scene.MapToolScene.SceneStateType.CreateMode ||
						Scene.MapToolScene.Instance.SceneState == Scene.MapToolScene.SceneStateType.CreateEditMode)
					{
						panel.Open();
					}
				}
			}
		}
		else if (MapToolPrepareObj.MapToolObj.Mast == Type ||
				 MapToolPrepareObj.MapToolObj.Yard == Type ||
				 MapToolPrepareObj.MapToolObj.BunddleMast == Type ||
				 MapToolPrepareObj.MapToolObj.BunddleYard == Type)
		{
			// Characters riding on the mast or on its child yards are unboarded as well, because
			// the whole group is about to be cleared.
			if (Object != null)
			{
				ShipObject obj = Object.GetComponent<ShipObject>();
				if (obj != null)
				{
					foreach (ShipObject yard in obj.childYard)
					{
						foreach (Character chara in yard.childCharcter)
						{
							UserDataManager.Instance.BoardingCharacterDatas.Remove(chara.GetUID());
						}
					}
					foreach (Character chara in obj.childCharcter)
					{
						UserDataManager.Instance.BoardingCharacterDatas.Remove(chara.GetUID());
					}
				}
			}

			if (Scene.MapToolScene.Instance.SceneState == Scene.MapToolScene.SceneStateType.CreateMode ||
				Scene.MapToolScene.Instance.SceneState == Scene.MapToolScene.SceneStateType.CreateEditMode)
			{
				UI.MapToolYardMastListPanel panel = UIManager.Instance.Get<UI.MapToolYardMastListPanel>();
				panel.RefreshUI();
				panel.Open();
			}
		}
		else if (MapToolPrepareObj.MapToolObj.MapObject == Type)
		{
			if (Scene.MapToolScene.Instance.SceneState == Scene.MapToolScene.SceneStateType.CreateMode ||
				Scene.MapToolScene.Instance.SceneState == Scene.MapToolScene.SceneStateType.CreateEditMode)
			{
				UIManager.Instance.Show<UI.MapToolMapObjectPanel>();
			}
		}
		else if (MapToolPrepareObj.MapToolObj.Deco == Type)
		{
			if (Scene.MapToolScene.Instance.SceneState == Scene.MapToolScene.SceneStateType.CreateMode ||
				Scene.MapToolScene.Instance.SceneState == Scene.MapToolScene.SceneStateType.CreateEditMode)
			{
				UIManager.Instance.Show<UI.MapToolDecoListPanel>();
			}
		}




		// Ship objects have their children cleared before DeallocObject. Object is nulled so later
		// calls see no preview.
		if (Object != null)
		{
			ShipObject obj = Object.GetComponent<ShipObject>();
			if (obj != null)
			{
				obj.ClearAllChild();
			}
			DeallocObject();
			Object = null;
		}

		UI.MapToolCharacterListPanel charaPanel;
		if (UIManager.Instance.TryGetPanel<UI.MapToolCharacterListPanel>(out charaPanel))
		{
			charaPanel.RefreshBordingCount();
		}

		UI.MapToolMapObjectCountInfo mapObjInfoPanel;
		if (UIManager.Instance.TryGetPanel<UI.MapToolMapObjectCountInfo>(out mapObjInfoPanel))
		{
			mapObjInfoPanel.RefreshUI();
		}
	}

	/// <summary>
	/// Only user characters (UID nonzero) show info. A character in a training slot has its card
	/// recalculated and shown; otherwise the stored card is used.
	/// </summary>
	public void Information()
	{
		if (0 != UID)
		{
			Data.Card upper = null;

			SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> trainingSlot = null;
			UserDataManager.Instance.TraningSlotDatasByCharacterId.TryGetValue(UID, out trainingSlot);
			if (trainingSlot == null)
			{
				upper = UserDataManager.Instance.GetCharacterData(UID).Data; // 集計時.
			}
			else
			{
				trainingSlot.Data.RefreshCharacterData();
				upper = trainingSlot.Data.TempCharacterData;// 再集計の結果のCard. 
			}

			UI.SimpleCardInfoPanel panel = UIManager.Instance.Show<UI.SimpleCardInfoPanel>();
			panel.Init(upper, UI.SimpleCardInfoPanel.CloseTypeEnum.All, UI.SimpleCardInfoPanel.PosType.Top);

		}
	}

	/// <summary>
	/// Shows system message 597 and fails while the last Update judged the spot invalid. Placement
	/// uses the world position with z flattened to 0.
	/// </summary>
	public bool Confirm()
	{
		if (!createPossible)
		{
			UI.FadeTextPanel fadepanel = UIManager.Instance.Show<UI.FadeTextPanel>();
			fadepanel.Init(TableDataManager.GetMetadata<Text>(new Text.Key(TextCategory.System, 597)));
			return false;
		}

		Vector3 pos = this.transform.position;
		pos.z = 0;

		// Builds a new mast at the spot. If the ship rejects it, the mast goes back to the pool.
		// The result is true even when the effect fails to load, because the mast is already
		// placed.
		if (MapToolPrepareObj.MapToolObj.Mast == Type)
		{
			if (Scene.MapToolScene.Instance.SceneState == Scene.MapToolScene.SceneStateType.CreateEditMode)
			{
				UI.MapToolYardMastListPanel panel = UIManager.Instance.Get<UI.MapToolYardMastListPanel>();
				panel.Open();
			}

			ShipObject ship_obj = ShipObject.CreateMastYard(ID, pos, Scene.MapToolScene.Instance.ThemaID);
			if (ship_obj == null)
				return false;

			ShipMap map = Scene.MapToolScene.Instance.GetMyShip();

			if (!map.AddMast(ship_obj))
			{
				ShipObjectPool.Instance.Dealloc(ship_obj.gameObject);
				return false;
			}

			Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Scene.MapToolScene.EffectAssetBundles.FX_MastBuild, this.gameObject, this.gameObject);
			if (effect == null)
				return true;

			Vector3 spawn_pos = (Vector3)ship_obj.GetWorldPos();
			// The effect sits at the object's world position, moved 10 units toward negative z.
			spawn_pos.z -= const_MastPosLimmit;
			effect.transform.position = spawn_pos;
		}
		else if (MapToolPrepareObj.MapToolObj.Yard == Type)
		{
			if (Scene.MapToolScene.Instance.SceneState == Scene.MapToolScene.SceneStateType.CreateEditMode)
			{
				UI.MapToolYardMastListPanel panel = UIManager.Instance.Get<UI.MapToolYardMastListPanel>();
				panel.Open();
			}
			
			ShipObject ship_obj = ShipObject.CreateMastYard(ID, pos, Scene.MapToolScene.Instance.ThemaID);
			ShipMap map = Scene.MapToolScene.Instance.GetMyShip();

			// In sky mode the ship's yard check is skipped and AddSkyYard's result is not
			// inspected.
			if (!Scene.MapToolScene.Instance.YardSky)
			{
				if (!map.AddYard(ship_obj))
				{
					ShipObjectPool.Instance.Dealloc(ship_obj.gameObject);
					return false;
				}
			}
			else
			{
				map.AddSkyYard(ship_obj);
			}

			Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Scene.MapToolScene.EffectAssetBundles.FX_YardBuild, this.gameObject, this.gameObject);
			if (effect == null)
				return true;

			Vector3 spawn_pos = (Vector3)ship_obj.GetWorldPos();
			spawn_pos.z -= const_MastPosLimmit;
			effect.transform.position = spawn_pos;
		}
		else if(MapToolPrepareObj.MapToolObj.Deco == Type)
		{
			// The deco copies the preview's scale. Only after the ship accepts it is the boarding
			// count for its metadata id raised.
			DecoObject deco = DecoManager.AddDeco(ID);
			deco.SetPos(pos);
			deco.transform.localScale = this.transform.localScale;
						
			ShipMap map = Scene.MapToolScene.Instance.GetMyShip();
			if (!map.AddObject<DecoObject>(deco))
			{
				deco.Destroy();
				return false;
			}
			UserDataManager.Instance.IncBoardingDecoCount(deco.Metadata.Id);

			Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Scene.MapToolScene.EffectAssetBundles.FX_CreateCharacter, this.gameObject, this.gameObject);
			if (effect == null)
				return true;

			Vector3 spawn_pos = (Vector3)deco.GetWorldPos();
			spawn_pos.z -= const_MastPosLimmit;
			effect.transform.position = spawn_pos;
		}
		else if (MapToolPrepareObj.MapToolObj.MapObject == Type)
		{
			// Scale comes from the preview object and rotation from this transform. The level
			// comes from the user's trap level for ID, not from the preview's level.
			MapObject obj = MapObjectManager.AddMapObject(ID);
			obj.SetPos(pos);
			obj.transform.localScale = GetObject().transform.localScale;

			int trapLevel = UserDataManager.Instance.GetTrapLv(ID);
			obj.CalcLv(trapLevel);

			obj.transform.localRotation = this.transform.localRotation;

			ShipMap map = Scene.MapToolScene.Instance.GetMyShip();

			if (!map.AddObject<MapObject>(obj))
			{
				obj.Destroy();
				return false;
			}

			Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Scene.MapToolScene.EffectAssetBundles.FX_CreateCharacter, this.gameObject, this.gameObject);
			if (effect == null)
				return true;

			Vector3 spawn_pos = (Vector3)obj.GetWorldPos();
			spawn_pos.z -= const_MastPosLimmit;
			effect.transform.position = spawn_pos;
		}
		else if (MapToolPrepareObj.MapToolObj.Character == Type)
		{
			Character chara = null;

			// A user character is refused with message 648 when a character with the same schema
			// id is already on the ship.
			if (0 != UID)
			{
				Data.Card upper = null;

				SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> trainingSlot = null;
				UserDataManager.Instance.TraningSlotDatasByCharacterId.TryGetValue(UID, out trainingSlot);
				if (trainingSlot == null)
				{
					upper = UserDataManager.Instance.GetCharacterData(UID).Data; // 集計時.
				}
				else
				{
					trainingSlot.Data.RefreshCharacterData();
					upper = trainingSlot.Data.TempCharacterData;// 再集計の結果のCard. 
				}
				
				
				List<Character> charaInShip = Scene.MapToolScene.Instance.GetMyShip().GetCharacterInShip();
				foreach (Character c in charaInShip)
				{
					if (c.schemaData.Id == upper.schemadata.Id)
					{
						UI.FadeTextPanel panel = UIManager.Instance.Show<UI.FadeTextPanel>();
						panel.Init(TableDataManager.GetMetadata<Text>(new Text.Key(TextCategory.System, 648)));
						return false;
					}
				}

				if (Scene.MapToolScene.Instance.SceneState == Scene.MapToolScene.SceneStateType.CreateMode ||
				    Scene.MapToolScene.Instance.SceneState == Scene.MapToolScene.SceneStateType.CreateEditMode)
				{
					UI.MapToolCharacterListPanel panel = UIManager.Instance.Get<UI.MapToolCharacterListPanel>();
					panel.Open();
				}

				if (upper != null)
				{
					chara = CharacterManager.Instance.AddCharacter(upper);
				}

				StageEventManager.Instance.RelationTalk_DockYard(chara.metadata.Id);
			}
			else
			{
				// Characters without a UID are built from ID and level with uid 0.
				int uid = 0;
				chara = CharacterManager.Instance.AddCharacter(ID, level, uid, false);
			}

			chara.SetPos(pos);
			
			ShipMap map = Scene.MapToolScene.Instance.GetMyShip();

			if (!map.AddObject<Character>(chara))
			{
				chara.Destroy();
				return false;
			}

			// The preview character is destroyed once the real one is on the ship.
			Object.GetComponent<Character>().Destroy();

			Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Scene.MapToolScene.EffectAssetBundles.FX_CreateCharacter, this.gameObject, this.gameObject);
			if (effect != null)
			{
				Vector3 spawn_pos = (Vector3)chara.GetWorldPos();
				spawn_pos.z -= const_MastPosLimmit;

				effect.transform.position = spawn_pos;
			}

			// The first character placed on a ship with no captain becomes its captain.
			if (Scene.MapToolScene.Instance.GetMyShip().GetCaptainUID() == 0)
			{
				Scene.MapToolScene.Instance.GetMyShip().ChangeCaptain(UID, true);
			}
		}
		else if (MapToolPrepareObj.MapToolObj.BunddleMast == Type)
		{
			if (Scene.MapToolScene.Instance.SceneState == Scene.MapToolScene.SceneStateType.CreateEditMode)
			{
				UI.MapToolYardMastListPanel panel = UIManager.Instance.Get<UI.MapToolYardMastListPanel>();
				panel.Open();
			}

			ShipMap map = Scene.MapToolScene.Instance.GetMyShip();
			map.AddMast(Object.GetComponent<ShipObject>());

			Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Scene.MapToolScene.EffectAssetBundles.FX_MastBuild, this.gameObject, this.gameObject);
			if (effect != null)
			{
				Vector3 spawn_pos = Object.transform.position;
				spawn_pos.z -= const_MastPosLimmit;
				effect.transform.position = spawn_pos;
			}
			Object = null;
		}
		else if (MapToolPrepareObj.MapToolObj.BunddleYard == Type)
		{
			if (Scene.MapToolScene.Instance.SceneState == Scene.MapToolScene.SceneStateType.CreateEditMode)
			{
				UI.MapToolYardMastListPanel panel = UIManager.Instance.Get<UI.MapToolYardMastListPanel>();
				panel.Open();
			}
			
			ShipMap map = Scene.MapToolScene.Instance.GetMyShip();

			if (!Scene.MapToolScene.Instance.YardSky)
			{
				map.AddYard(Object.GetComponent<ShipObject>());
			}
			else
			{
				map.AddSkyYard(Object.GetComponent<ShipObject>());
			}

			Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Scene.MapToolScene.EffectAssetBundles.FX_YardBuild, this.gameObject, this.gameObject);
			if (effect != null)
			{
				Vector3 spawn_pos = Object.transform.position;
				spawn_pos.z -= const_MastPosLimmit;
				effect.transform.position = spawn_pos;
			}
			Object = null;
		}

		// Resets rotation and UID so the next preview starts clean.
		this.transform.localRotation = Quaternion.Euler(0,0,0);
		UID = 0;
		return true;
	}

	/// <summary>
	/// Adopts an existing object, replacing any current preview, and parents it here. Only the
	/// Bunddle types resize the box, using the same rules as PrepareObject. For example, a yard of
	/// length 20 gives a 20×5 box, and a mast of length 30 gives 10×30.
	/// </summary>
	public void BunddleObject(GameObject go, MapToolObj type)
	{
		if (Object != null)
		{
			DeallocObject();
			Object = null;
		}

		Type = type;
		Object = go;
		Object.transform.parent = this.transform;

		ShipObject obj = Object.GetComponent<ShipObject>();

		if (Type == MapToolObj.BunddleYard)
		{
			collider_Box.transform.localScale = new Vector3(obj.GetLength(), const_YardPosLimmit, 1);
			collider_Box.transform.localPosition = obj.GetNaviCenterPos();
		}

		if (Type == MapToolObj.BunddleMast)
		{
			collider_Box.transform.localScale = new Vector3(const_MastPosLimmit, obj.GetLength(), 1);
			collider_Box.transform.localPosition = obj.GetNaviCenterPos();
		}
		
		ArrowScaleSetting();
	}

	/// <summary>
	/// Sets each arrow to the reciprocal of the box scale. Arrows 0 and 1 use x and y in order, and
	/// the rest swap them. A box of (10, 40, 1) gives arrows 0–1 (0.1, 0.025, 1) and the others
	/// (0.025, 0.1, 1).
	/// </summary>
	public void ArrowScaleSetting()
	{
		for (int i = 0; i < Arrows.Length; i++)
		{
			if (i == 0 || i == 1)
			{
				Arrows[i].transform.localScale = new Vector3(1 / collider_Box.transform.localScale.x, 1 / collider_Box.transform.localScale.y, 1 / collider_Box.transform.localScale.z);
			}
			else
			{
				Arrows[i].transform.localScale = new Vector3(1 / collider_Box.transform.localScale.y, 1 / collider_Box.transform.localScale.x, 1 / collider_Box.transform.localScale.z);
			}
		}
	}

	/// <summary>
	/// Builds the preview at the origin, sizes the box around it, then parents it here at local
	/// zero. Any earlier preview is released first.
	/// </summary>
	public void PrepareObject(int id, MapToolObj t, int lv = 1, int uid = 0)
	{
		if (Object != null)
		{
			DeallocObject();
			Object = null;
		}
		
		Vector3 pos = Vector3.zero;

		Type = t;
		ID = id;
		level = lv;
		UID = uid;

		if (MapToolPrepareObj.MapToolObj.Mast == Type)
		{
			ShipObject ship_obj = ShipObject.CreateMastYard(id, pos, Scene.MapToolScene.Instance.ThemaID);

			Object = ship_obj.gameObject;

			// Mast and yard previews are drawn at half alpha.
			SpriteRenderer[] parentSprite = Object.transform.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer child in parentSprite)
			{
				Color color = child.material.GetColor("_Color");
				color.a = 0.5f;
				child.material.SetColor("_Color", color);
			}
			
			collider_Box.transform.localScale = new Vector3(const_MastPosLimmit, ship_obj.GetLength(), 1);
			collider_Box.transform.localPosition = ship_obj.GetNaviCenterPos();
		}
		else if (MapToolPrepareObj.MapToolObj.Yard == Type)
		{
			ShipObject ship_obj = ShipObject.CreateMastYard(id, pos, Scene.MapToolScene.Instance.ThemaID);

			Object = ship_obj.gameObject;
			
			SpriteRenderer[] parentSprite = Object.transform.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer child in parentSprite)
			{
				Color color = child.material.GetColor("_Color");
				color.a = 0.5f;
				child.material.SetColor("_Color", color);
			}

			collider_Box.transform.localScale = new Vector3(ship_obj.GetLength(), const_YardPosLimmit, 1);
			collider_Box.transform.localPosition = ship_obj.GetNaviCenterPos();
		}
		else if (MapToolPrepareObj.MapToolObj.MapObject == Type)
		{
			MapObject obj = MapObjectManager.AddMapObject(id);
			obj.SetPos(pos);
			obj.isMaptool = true;
			obj.CalcLv(lv);

			Object = obj.gameObject;

			// Map objects and decos get a fixed 1.6 square box centred on the object.
			collider_Box.transform.localScale = new Vector3(1.6f, 1.6f, 1);
			collider_Box.transform.localPosition = Vector3.zero;

		}
		else if (MapToolPrepareObj.MapToolObj.Deco == Type)
		{
			DecoObject deco = DecoManager.AddDeco(id);
			deco.SetPos(pos);
			Object = deco.gameObject;

			collider_Box.transform.localScale = new Vector3(1.6f, 1.6f, 1);
			collider_Box.transform.localPosition = Vector3.zero;
		}
		else if (MapToolPrepareObj.MapToolObj.Character == Type)
		{
			Character chara = null;

			if (0 != uid)
			{
				Data.Card upper = null;

				SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> trainingSlot = null;
				UserDataManager.Instance.TraningSlotDatasByCharacterId.TryGetValue(UID, out trainingSlot);
				if (trainingSlot == null)
				{
					upper = UserDataManager.Instance.GetCharacterData(uid).Data; // 集計時.
				}
				else
				{
					trainingSlot.Data.RefreshCharacterData();
					upper = trainingSlot.Data.TempCharacterData;// 再集計の結果のCard. 
				}

				if (upper != null)
				{
					chara = CharacterManager.Instance.AddCharacter(upper);
				}
			}
			else
			{
				// An unknown card id cancels the scene action. Otherwise Type stays Unknown while
				// resources load, and OnLoadAddChar is called right after the load request to
				// build the character.
				Metadata.Card metadata = TableDataManager.GetMetadata<Metadata.Card>(id);
				if (null == metadata)
				{
					Scene.MapToolScene.Instance.Cancel();
					Type = MapToolPrepareObj.MapToolObj.Unknown;
					return;
				}
				Type = MapToolPrepareObj.MapToolObj.Unknown;
				ResourceManagerNew.Instance.Load((object) metadata, true);

				OnLoadAddChar();
				return;
			}
		
			chara.SetPos(pos);
			chara.SetCurTeam(Pirate.Team.Ally);

			Object = chara.gameObject;
			
			chara.isMaptool = true;

			SphereCollider sphere = Object.GetComponent<SphereCollider>();

			// The box is four radii wide and two radii tall, centred on the sphere. A radius of
			// 0.5 gives a 2×1 box.
			collider_Box.transform.localScale = new Vector3(sphere.radius * 4, sphere.radius * 2, 1);
			collider_Box.transform.localPosition = sphere.center;
		}
		
		Object.transform.parent = this.transform;
		Object.transform.localPosition = Vector3.zero;
		
		ArrowScaleSetting();
	}

	/// <summary>
	/// Builds a character without a UID from ID and level. On failure it cancels the scene action
	/// and leaves Type Unknown. On success it restores Type Character and sizes the box like
	/// PrepareObject.
	/// </summary>
	public void OnLoadAddChar()
	{
		int uid = 0;
		Character chara = CharacterManager.Instance.AddCharacter(ID, level, uid, false);
		if (null == chara)
		{
			Scene.MapToolScene.Instance.Cancel();
			Type = MapToolPrepareObj.MapToolObj.Unknown;
			return;
		}
		Type = MapToolPrepareObj.MapToolObj.Character;
		chara.SetPos(Vector3.zero);
		Object = chara.gameObject;
		chara.isMaptool = true;
		
		SphereCollider sphere = Object.GetComponent<SphereCollider>();
		
		collider_Box.transform.localScale = new Vector3(sphere.radius * 4, sphere.radius * 2, 1);
		collider_Box.transform.localPosition = sphere.center;

		Object.transform.parent = this.transform;
		Object.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Recomputes createPossible each frame from the preview's type and position, then tints the
	/// box and arrows.
	/// </summary>
	public void Update ()
	{
		if (MapToolObj.Yard == Type || MapToolObj.BunddleYard == Type)
		{

			ShipObject yard = Object.GetComponent<ShipObject>();
			ShipMap map = Scene.MapToolScene.Instance.GetMyShip();

			// Tests a rectangle of yard length by 5 around the yard's nav centre in world space.
			// For length 20 centred at (100, 50), p1 is (110, 52.5) and p2 is (90, 47.5). Sky mode
			// always allows the yard.
			Vector3 size = new Vector3(yard.GetLength(), const_YardPosLimmit, 0);
			Vector2 p1 = (Vector2)(yard.GetNaviCenterPos() + yard.transform.position + size * 0.5f);
			Vector2 p2 = (Vector2)(yard.GetNaviCenterPos() + yard.transform.position - size * 0.5f);
			
			if (map.IsPossibleYardCreate(yard, p2, p1) || Scene.MapToolScene.Instance.YardSky)
			{
				createPossible = true;
			}
			else
			{
				createPossible = false;
			}
		}
		else if (MapToolObj.Mast == Type)
		{
			ShipObject mast = Object.GetComponent<ShipObject>();
			ShipMap map = Scene.MapToolScene.Instance.GetMyShip();

			// A valid mast snaps this holder to the mast's world position. Otherwise FixPosMast
			// may move the mast and the holder follows, but the spot still counts as invalid this
			// frame.
			if (map.IsPossibleMastCreate(mast, const_MastPosLimmit))
			{
				createPossible = true;
				SetPos((Vector3)mast.GetWorldPos());
			}
			else
			{
				if (map.FixPosMast(mast))
				{
					SetPos((Vector3)mast.GetWorldPos());
				}
				createPossible = false;
			}
		}
		else if (MapToolObj.BunddleMast == Type)
		{
			// A bundled mast is valid only if the mast fits and each child yard passes the yard
			// check with the extra flag set. Only then does it snap.
			createPossible = true;

			ShipObject mast = Object.GetComponent<ShipObject>();
			ShipMap map = Scene.MapToolScene.Instance.GetMyShip();

			if (map.IsPossibleMastCreate(mast, const_MastPosLimmit))
			{
				createPossible = true;
				foreach (ShipObject yard in mast.childYard)
				{
					Vector3 size = new Vector3(yard.GetLength(), const_YardPosLimmit, 0);
					Vector2 p1 = (Vector2)(yard.GetNaviCenterPos() + yard.transform.position + size * 0.5f);
					Vector2 p2 = (Vector2)(yard.GetNaviCenterPos() + yard.transform.position - size * 0.5f);

					if (!map.IsPossibleYardCreate(yard, p2, p1, true))
					{
						createPossible = false;
					}
				}
			}
			else
			{
				createPossible = false;
			}

			if (createPossible)
			{
				SetPos((Vector3)mast.GetWorldPos());
			}
		}
		else if (MapToolObj.MapObject == Type || MapToolObj.Deco == Type)
		{
			ShipMap map = Scene.MapToolScene.Instance.GetMyShip();
			
			MapObject mapobj = Object.GetComponent<MapObject>();

			// Defaults to Bottom when the object has neither component. Sky objects are valid in
			// any empty space; all others must fit within the ship.
			Enums.MapObj.DisposeType dispType = Enums.MapObj.DisposeType.Bottom;

			if (mapobj != null)
			{
				dispType = mapobj.GetDisposeType();
			}
			else
			{
				DecoObject decoobj = Object.GetComponent<DecoObject>();

				if (decoobj != null)
				{
					dispType = decoobj.GetDisposeType();
				}
			}

			if (dispType == Enums.MapObj.DisposeType.Sky &&
				map.IsSpaceEmpty(Object))
			{
				createPossible = true;
			}
			else
			{
				ShipObject ship_obj = null;
				Vector2 pos = new Vector2();
				if (map.IsPossibleObjectInShip(Object, Object.transform.position, ref ship_obj, ref pos))
				{
					createPossible = true;
				}
				else 
				{
					createPossible = false;
				}
			}
		}
		else if (MapToolObj.Character == Type)
		{
			ShipMap map = Scene.MapToolScene.Instance.GetMyShip();
			ShipObject ship_obj = null;
			Vector2 pos = new Vector2();

			if (map.IsPossibleObjectInShip(Object, Object.transform.position, ref ship_obj, ref pos))
			{
				createPossible = true;
			}
			else
			{
				createPossible = false;
			}
		}
		else
		{
			createPossible = true;
		}

		// Green marks a placeable spot and red an invalid one.
		for (int i = 0; i < ColliderColor.Count; ++i)
		{
			if (createPossible)
			{
				ColliderColor[i].SetColor("_Color", Color.green);
			}
			else
			{
				ColliderColor[i].SetColor("_Color", Color.red);
			}
		}
	}

	/// <summary>
	/// Collects the box material first, then one material per arrow. Each of them needs a
	/// SpriteRenderer in its children.
	/// </summary>
	void Start()
	{
		SpriteRenderer boxSprite = collider_Box.GetComponentInChildren<SpriteRenderer>();
		ColliderColor.Add(boxSprite.material);

		foreach (GameObject arrow in Arrows)
		{
			SpriteRenderer arrowSprite = arrow.GetComponentInChildren<SpriteRenderer>();
			ColliderColor.Add(arrowSprite.material);
		}
	}

	/// <summary>
	/// Ship objects only have their children cleared here, while map objects, decos and characters
	/// are destroyed. Object is always nulled.
	/// </summary>
	public void DeallocObject()
	{		
		if (Object == null) return;
		
		if (MapToolObj.Mast == Type || MapToolObj.Yard == Type || MapToolObj.BunddleMast == Type || MapToolObj.BunddleYard == Type)
		{
			ShipObject obj = Object.GetComponent<ShipObject>();
			if (obj != null)
			{
				obj.ClearAllChild();
			}
		}
		else if (MapToolObj.MapObject == Type)
		{
			MapObject obj = Object.GetComponent<MapObject>();
			if (obj != null)
			{
				obj.Destroy();
			}
		}
		else if (MapToolObj.Deco == Type)
		{
			DecoObject obj = Object.GetComponent<DecoObject>();
			if (obj != null)
			{
				obj.Destroy();
			}
		}
		else if (MapToolObj.Character == Type)
		{
			Character obj = Object.GetComponent<Character>();
			if (obj != null)
			{
				obj.Destroy();
			}
		}
		Object = null;
	}
}
