/*
 * Builds and manages one ship layout. The layout is a base hull with its floors and ladders, masts
 * that each own yards, free-standing sky yards, and the characters, map objects and decorations
 * placed on them. A SerialData.Ship, loaded from a bundle or converted from a server Preset,
 * enters through CreateShip. CreateShip tears down the previous layout, swaps the hull, creates
 * contents and masts, then registers every navigation line with the navi stage. Placement casts
 * short vertical segments against each ShipObject's NaviLine and keeps the nearest hit.
 * ShipSerialize and the static converters turn live or serial state back into serial or server
 * form. Helpers also choose the captain, auto-board crew onto free spots and sum crew power from a
 * preset.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Util;
using Metadata;
using Data;
using Card = Data.Card;
using Enums;
using static Enums.Ingame;
using static Enums.MapObj;
using static Enums.Pirate;
using static Enums.ShipObj;
using SerialData;
using Scene;
using CodeStage.AntiCheat.ObscuredTypes;



/// <summary>
/// Scene component driven by FixedUpdate. Its public flags OnFixObj and OnReverse are polled there,
/// and a glide toward destPos runs there as well.
/// </summary>
public class ShipMap : MonoBehaviour
{
    /// <summary>
    /// Vertical offset added above an object before casting 100 units downward, so the probe runs
    /// from 10 above to 90 below. IsPossibleMastCreate also uses it as the minimum x spacing
    /// between masts, half on each side.
    /// </summary>
    const float const_MastPosLimmit = 10.0f;
    const float const_YardPosLimmit = 5.0f;

    [SerializeField]
    private List<GameObject> tempCharPos = new List<GameObject>();

	/// <summary>
	/// Yards owned directly by the ShipMap rather than by a mast. AddSkyYard adds them without any
	/// crossing or overlap check.
	/// </summary>
	public List<ShipObject>	listSkyYard = new List<ShipObject>();
	/// <summary>
	/// Masts accepted by AddMast. Each mast owns a childYard list, and most traversals walk mast,
	/// then its yards.
	/// </summary>
	public List<ShipObject>	listMast 	= new List<ShipObject>();

	/// <summary>
	/// Current hull. It is null after Terminate until ChangeBaseShip installs a new one. GetMaxPos
	/// and GetShipLength return 0 without it, and most other members dereference it directly.
	/// </summary>
	[SerializeField]
	private	ShipObject		shipBase;
	[SerializeField]
	public NaviStage naviStage;
    public CharacterCannon CharacterCannon;
    public GameObject CannonPosition;

	/// <summary>
	/// Team assigned to every character added through AddObject or AddObjectFloor. CreateMapObj
	/// calls ReverseTeam on map objects when this is Enemy. RefreshCaptain never auto-picks a
	/// captain for Enemy.
	/// </summary>
	[SerializeField]
	private Team 			myTeam 		= Team.Enemy;    
	[SerializeField]
	private MapType			mapType;
	[SerializeField]
	private Animator 		animator;



	/// <summary>
	/// Set by SetDestPos and cleared by DestPosUpdate once the ship arrives or has passed destPos
	/// on the x axis.
	/// </summary>
	private bool			isDesireDestPos = false;

	private Vector2			destPos = new Vector2(0, 0);

	/// <summary>
	/// Hull table id. ChangeBaseShip writes it, ShipSerialize saves it as the ship Id, and
	/// DuplicateMaxCheck reads the crew limit through it.
	/// </summary>
	private int				baseShipTable = 2000;
	private int				themaID = 1001;
	private	int				CaptainUID = 1001; // アクセス中の船長情報;
	private int				maptoolVersion;

	/// <summary>
	/// While true, FixPosObj re-snaps every mast on each FixedUpdate.
	/// </summary>
	[SerializeField]
	private	bool			OnFixObj = false;
	/// <summary>
	/// One-shot request. FixedUpdate mirrors the ship once and then clears it.
	/// </summary>
	[SerializeField]
	public	bool			OnReverse = false;


	/// <summary>
	/// Scratch lists reused by FixPosObj and ChangeBaseShip, so that masts and yards are removed
	/// only after the loops over listMast and childYard finish.
	/// </summary>
	private List<ShipObject>	removeMastList = new List<ShipObject>();
	private List<ShipObject>	removeYardList = new List<ShipObject>();

	/// <summary>
	/// Copied from CreateShip. When false, CreateCharacter returns at once for every level of the
	/// layout, so floors and yards get no characters either.
	/// </summary>
	private	bool				isCreateCharacter = false;

	/// <summary>
	/// When nonzero, CreateCharacter uses this level for table-only characters (uid 0) instead of
	/// the serialized level. Region level and rank bonuses are still added.
	/// </summary>
	public int FixedLevel = 0;

    public void SetPos(Vector2 pos)
    {
		transform.localPosition = pos;
    }

	public void SetPos(Vector3 pos)
	{
		transform.localPosition = pos;
	}

    public Vector2 GetPos()
    {
		return transform.localPosition;
    }

	public int GetBaseShipTable() {
		return baseShipTable;
	}

	public void SetMapType(MapType type)
	{
		mapType = type;
	}

	public MapType GetMapType()
	{
		return mapType;
	}
	public float GetMinPos() {
		return shipBase.NaviLine.MinPos;
	}

	public ShipObject	GetBaseShip(){
		return shipBase;
	}
	public float GetMaxPos() {
		if ( shipBase == null ) {
			return 0.0f;
		}
		return shipBase.NaviLine.MaxPos;
	}
	public float GetShipLength() {
		if ( shipBase == null ) {
			return 0.0f;
		}
		return shipBase.GetLength();
	}

	/// <summary>
	/// Returns the navi stage's live list, not a copy. GetCharacterInShip instead collects
	/// characters from the ShipObject child lists.
	/// </summary>
	public List<Character> GetCharactersInShip(){
		return naviStage.charactersInNaviStage;
	}

	/// <summary>
	/// Starts a glide that DestPosUpdate advances each fixed step.
	/// </summary>
	public void SetDestPos(Vector2 pos) {
		destPos = pos;
		isDesireDestPos = true;
	}

	public int GetCaptainUID() {
		return CaptainUID;
	}

	public int GetThemaID() {
		return themaID;
	}

    /// <summary>
    /// Candidate boarding spots, relative to the ShipMap position.
    /// GenerateSmartCharacterBoardingPos fills it, and OnAutoBoarding removes each spot as it uses
    /// it.
    /// </summary>
    [SerializeField]
	private	List<Vector2> possiblePosList = new List<Vector2>();

    /// <summary>
    /// Stored so OnAutoBoarding can read the same preset and character list that
    /// GenerateSmartCharacterBoardingPos received.
    /// </summary>
    private List<Schema.Data.Character> autoboardingCharPosList = new List<Schema.Data.Character>();
    private Schema.Data.Preset shipPreset;

	/// <summary>
	/// Snaps each mast onto the nearest surface below it, among the hull and its floors. The
	/// segment runs from 10 above the mast to 90 below. The hit closest to the segment start wins,
	/// and hits 100 or more away are ignored. A mast at y=2 with a deck at y=-1 lands at y=-1.05.
	/// </summary>
	void FixPosObj() {
		removeMastList.Clear();

        foreach (ShipObject mast in listMast) {
			Vector2 interactionPos = new Vector2();
			Vector2 myPos = mast.GetWorldPos();
			myPos.y += const_MastPosLimmit;
			Vector2 endPos = myPos;
			endPos.y -= 100.0f;

			float minLen = 100.0f;
			ShipObject	nearShip = null;
			Vector3 minPosition = Vector3.zero;


			// interactionPos is reused for every candidate. minPosition holds the winning copy.
			if (shipBase.NaviLine.GetInteraction(myPos, endPos, ref interactionPos)) {
				Vector2 dir	= myPos - interactionPos;
				float length = dir.magnitude;
				if ( minLen > length ) {
					minLen	= 	length;
					minPosition		=	interactionPos;
					nearShip		=	shipBase;
				}
			}

            foreach (ShipObject ship in shipBase.FloorShipObj) {
				if (ship.NaviLine.GetInteraction(myPos, endPos, ref interactionPos)) {
					Vector2 dir	= myPos - interactionPos;
					float length = dir.magnitude;
					if ( minLen > length ) {
						minLen	= 	length;
						minPosition		=	interactionPos;
						nearShip		=	ship;
					}
				}
			}

			if ( nearShip != null ) {
                // Masts sink 0.05 below the deck line. Objects placed by AddObject sit 0.05 above
                // it instead.
                minPosition.y -= 0.05f;
				mast.SetPos((Vector2)minPosition);
            } else {
				// A mast with no surface under it is queued rather than removed here, because
				// RemoveMast changes listMast while the foreach is still running.
				removeMastList.Add(mast);
            }
        }

		for ( int i = 0; i < removeMastList.Count; ++i ) {
			RemoveMast(removeMastList[i]);
		}
    }

	/// <summary>
	/// Moves the ship 0.2 units per fixed step (0.1 × 2) along the normalized direction to destPos.
	/// Arrival is a distance under 0.2, or destPos lying left of the current x. On arrival the quad
	/// tree is rebuilt and every character's home position is reset. The step below still runs on
	/// that same call.
	/// </summary>
	private void DestPosUpdate() {
		if ( isDesireDestPos == false ) {
			return;
		}
		
		Vector2 len = destPos - GetPos();
		// Glides only go rightward. A destination to the left ends the glide on the first update.
		if(len.magnitude < 0.2f || destPos.x < GetPos().x) {
			isDesireDestPos = false;
			if ( NaviManager.Instance != null ) {
				NaviManager.Instance.BuildQuadTree();
				foreach ( Character character in naviStage.charactersInNaviStage ) {
					character.ResetHomePosForced();	
				}
			}
		}


		Vector2 startPos = GetPos();

		Vector2 dir = destPos - GetPos();
		dir.Normalize();
		float fSpeed = 0.1f;

		startPos += dir * fSpeed * 2.0f;

		SetPos(startPos);
	}

	/// <summary>
	/// Tears the layout down so CreateShip can rebuild it. Masts and sky yards have their children
	/// cleared and go back to ShipObjectPool. The navi stage is cleared. Floor children and the
	/// hull's children are cleared, and the hull goes back to ShipPool. Both scales reset to one,
	/// so a mirrored ship starts unmirrored.
	/// </summary>
	public void Terminate()
	{

		EnvironmentManager.RemoveShipMatrial(this);

		transform.localScale = Vector3.one;

		foreach (ShipObject mast in listMast)
		{
			mast.ClearAllChild();
			ShipObjectPool.Instance.Dealloc(mast.gameObject, 0.0f);
		}
		listMast.Clear();
		foreach (ShipObject skyYard in listSkyYard)
		{
			skyYard.ClearAllChild();
			ShipObjectPool.Instance.Dealloc(skyYard.gameObject, 0.0f);
		}
		listSkyYard.Clear();
		
		if (naviStage != null)
		{
			naviStage.ClearAll();
			naviStage.transform.localScale = Vector3.one;
		}

		
		if (shipBase != null)
		{
			foreach (ShipObject floorBase in shipBase.FloorShipObj)
			{
				floorBase.ClearAllChild();
			}
			shipBase.ClearAllChild();

			ShipPool.Instance.Dealloc(shipBase.gameObject, 0.0f);
			// Later code treats a null hull as no ship, for example GetMaxPos.
			shipBase = null;
		}


	}

	/// <summary>
	/// The order is snap masts, then mirror, then glide. Mirroring therefore sees masts already on
	/// their decks.
	/// </summary>
	void FixedUpdate()
	{
		if (OnFixObj == true)
		{
			FixPosObj();
		}

		if ( OnReverse == true ) {
			ShipReverse();
			OnReverse = false;
		}


		DestPosUpdate();
	}

	/// <summary>
	/// Only detaches the mast from listMast. The object stays alive and keeps its yards, unlike
	/// RemoveMast.
	/// </summary>
	public bool RemoveMastInList(ShipObject mast) {
		if (listMast.Contains(mast) == false)
		{
			return false;
		}
		listMast.Remove(mast);
		return	true;
	}

	/// <summary>
	/// Returns false for a mast not in listMast. Otherwise it detaches the mast, clears its
	/// children and returns it to ShipObjectPool.
	/// </summary>
	public bool RemoveMast(ShipObject mast)
	{
		if (listMast.Contains(mast) == false)
		{
			return false;
		}
		listMast.Remove(mast);
		
		mast.ClearAllChild();
		ShipObjectPool.Instance.Dealloc(mast.gameObject, 0.0f);
		
		return true;
	}

    /// <summary>
    /// Runs three checks. First, unless the map tool runs in editor mode, the count of masts and
    /// yards sharing this table id must stay below MastConfig.Count. Second, FixPosMast must find a
    /// surface, and no other mast may stand within mastPosLimmit/2 on either side in x. Third, a
    /// slanted probe through the mast must cross the hull or a floor. With isValidate false, the
    /// FixPosMast call also moves the mast onto that surface.
    /// </summary>
    public bool IsPossibleMastCreate( ShipObject inMast, float mastPosLimmit, bool isValidate = false)
    {
		bool	mastyardPass	=	false;


		bool	bowPass			=	false;
		if ( Scene.MapToolScene.Instance != null && Scene.MapToolScene.RunType == Scene.MapToolScene.ApllicationRunType.EditorMode ) {
			bowPass = true;
		}

		if ( Scene.MapToolScene.Instance != null ) {
			// The map tool's bowCreatePossible flag is forwarded to FixPosMast as its BowPass
			// argument, which is handed on to NaviLine.GetInteraction.
			mastyardPass = Scene.MapToolScene.Instance.bowCreatePossible;
		}


		if ( !bowPass ) {

			int	curUseCount	=	GetMastYardCount( inMast.GetTableID() );

			if ( isValidate ) {
				// When validating a mast already in the layout, it is counted among the existing
				// ones, so one is subtracted. With Count=2 and two placed, validating one gives 1
				// < 2 and passes, while adding a third gives 2 >= 2 and is rejected.
				curUseCount--;
			}



			Metadata.MastConfig metaMast = TableDataManager.GetMetadata<Metadata.MastConfig>(inMast.GetTableID ());

			if (curUseCount >= metaMast.Count) {
				return false;
			}
		}

		if ( FixPosMast(inMast, mastyardPass, isValidate) ) {
			foreach (ShipObject mast in listMast) {
				if ( mast == inMast ) {
					continue;
				}
				// With a limit of 10, masts at x=3 and x=0 conflict because 3 lies inside (-5, 5).
				// Masts at exactly 5 apart do not, because both bounds are strict.
				if ( mast.GetWorldPos().x > inMast.GetWorldPos().x - mastPosLimmit * 0.5f ) {
					if ( mast.GetWorldPos().x < inMast.GetWorldPos().x + mastPosLimmit * 0.5f ) {
						return false;
					}
				}
			}
		} else {
			return false;
		}




		// The slanted probe runs from (x-2, y+10) to (x+2, y-90), so it must cut some hull or
		// floor line near the mast foot.
		Vector2 start = inMast.GetWorldPos();
		start.y += const_MastPosLimmit;
		Vector2 end = start;
		end.y -= 100.0f;
		start.x -= 2.0f;
		end.x += 2.0f;

		bool isCross = false;

		if (shipBase.NaviLine.GetInteraction3LineAll(start, end))
		{
			isCross = true;
		}
		foreach (ShipObject floorBase in shipBase.FloorShipObj)
		{
			if (floorBase.NaviLine.GetInteraction3LineAll(start, end))
			{
				isCross = true;
			}
		}
		if (isCross == false)
		{
			return false;
		}

        return true;
    }

    /// <summary>
    /// Uses the same downward probe as FixPosObj, from 10 above to 90 below, against the hull and
    /// its floors, and returns whether any surface was hit. Without validate, the mast is moved to
    /// 0.05 below the nearest hit in world space. A null mast returns false.
    /// </summary>
    public bool FixPosMast(ShipObject mast, bool BowPass = false, bool validate = false)
    {
        if (mast == null)
            return false;

        Vector2 interactionPos = new Vector2();
        Vector2 myPos = mast.GetWorldPos();
        myPos.y += const_MastPosLimmit;
        Vector2 endPos = myPos;
        endPos.y -= 100.0f;

        float minLen = 100.0f;
        ShipObject nearShip = null;
        Vector3 minPosition = Vector3.zero;

        if (shipBase.NaviLine.GetInteraction(myPos, endPos, ref interactionPos, BowPass)) {
            Vector2 dir = myPos - interactionPos;
            float length = dir.magnitude;
            if (minLen > length) {
                minLen = length;
                minPosition = interactionPos;
                nearShip = shipBase;
            }
        }

        foreach (ShipObject ship in shipBase.FloorShipObj) {
            if (ship.NaviLine.GetInteraction(myPos, endPos, ref interactionPos, BowPass)) {
                Vector2 dir = myPos - interactionPos;
                float length = dir.magnitude;
                if (minLen > length) {
                    minLen = length;
                    minPosition = interactionPos;
                    nearShip = ship;
                }
            }
        }

		if ( nearShip != null ) {
			if ( !validate ) {
                minPosition.y -= 0.05f;
                mast.SetWorldPos((Vector2)minPosition);
			}
		} else {
			return false;
		}
        return true;
    }

	/// <summary>
	/// Rejects a mast that has no surface below it, after first snapping it there. In region PvP
	/// battle or replay, or whenever a map tool scene exists, it also runs IsPossibleMastCreate. In
	/// PvP a failure rejects the mast. In the map tool a failure only marks the mast for
	/// reconfirmation and flags ShipmapNeedChange. An accepted mast is typed Mast, listed, and
	/// reparented under the ShipMap.
	/// </summary>
	public bool AddMast(ShipObject mast)
	{
		if (mast == null)
		{
			return false;
		}

		if ( FixPosMast(mast) == false ) {
			return	false;
		}

		// The previous reconfirm flag is kept and the flag is cleared, so after the check the flag
		// reflects only this placement.
		bool needConform = mast.GetNeedReconfirm();
		mast.SetNeedReconfirm(false);
		if ( (InGameScene.Instance != null &&
		      (InGameScene.Instance.CurMode == GameMode.RegionBattlePVP
		       || InGameScene.Instance.CurMode == GameMode.RegionReplayPVP)) 
			|| MapToolScene.Instance != null ) {
			// The mast is not yet in listMast here. It is therefore counted without the isValidate
			// adjustment, and the spacing loop does not compare it with itself.
			if ( IsPossibleMastCreate(mast, const_MastPosLimmit, false) == false ) {
				if ( InGameScene.Instance != null 
				    && (InGameScene.Instance.CurMode == GameMode.RegionBattlePVP
				        || InGameScene.Instance.CurMode == GameMode.RegionReplayPVP)) {
					return false;
				}
				if ( MapToolScene.Instance != null ) {
					MapToolScene.Instance.ShipmapNeedChange = true;
				}
				mast.SetNeedReconfirm(true);
			}
		}
		// A mast that was flagged before and now passes gets its theme color set back to white.
		// That undoes the red tint CheckValidateShip applies.
		if ( mast.GetNeedReconfirm() != needConform ) {
			if ( mast.GetNeedReconfirm() == false ) {
				mast.ChangeThemeColor(Color.white);
			}
		}


		mast.SetYardMastType(MastType.Mast);
		listMast.Add(mast);
		mast.transform.parent = gameObject.transform;
		
		return true;
	}

	/// <summary>
	/// Validates a yard against a box as wide as the yard and 5 high, centered at its navi center
	/// plus its transform position. A yard of length 8 centered at (10, 3) gives min (6, 0.5) and
	/// max (14, 5.5). PvP and map tool handling match AddMast. The yard is then attached to the
	/// single mast it crosses, or rejected so the caller can return it to the pool.
	/// </summary>
	public bool AddYard(ShipObject yard)
    {

        bool needConform = yard.GetNeedReconfirm();
        yard.SetNeedReconfirm(false);
		if ( (InGameScene.Instance != null &&
		     (InGameScene.Instance.CurMode == GameMode.RegionBattlePVP
		      || InGameScene.Instance.CurMode == GameMode.RegionReplayPVP)) 
			|| MapToolScene.Instance != null ) {
	
			Vector3 yardOffset	= new Vector3(yard.GetLength(), 5.0f, 0.0f);
			Vector2 max			= yard.GetNaviCenterPos()
					+ yard.transform.position + yardOffset * 0.5f;
			Vector2 min			= yard.GetNaviCenterPos()
                + yard.transform.position - yardOffset * 0.5f;
		


			if ( IsPossibleYardCreate(yard, min, max, false) == false ) {
				if ( InGameScene.Instance != null 
				    && (InGameScene.Instance.CurMode == GameMode.RegionBattlePVP
				        || InGameScene.Instance.CurMode == GameMode.RegionReplayPVP)) {
					return false;
				}
				yard.SetNeedReconfirm(true);
				if ( MapToolScene.Instance != null ) {
					MapToolScene.Instance.ShipmapNeedChange = true;
				}
			}
		}
		if ( yard.GetNeedReconfirm() != needConform ) {
			if ( yard.GetNeedReconfirm() == false ) {
				yard.ChangeThemeColor(Color.white);
			}
		}

		// Only the returned mast matters here. A yard that also crosses a ladder still attaches,
		// because result is ignored, and only IsPossibleYardCreate rejects that case.
		bool	result	=	false;
		ShipObject	crossShip = GetYardCrossedMast(yard, ref result);
		if ( crossShip != null  ) {
			yard.SetYardMastType(MastType.Yard);
			crossShip.Add(yard);
			return true;
		}
		return false;

    }

	/// <summary>
	/// Accepts any yard without checks and always returns true. Sky yards are parented to the
	/// ShipMap, not to a mast.
	/// </summary>
	public bool AddSkyYard(ShipObject yard)
	{
		yard.SetYardMastType(MastType.Yard);
		yard.transform.parent = gameObject.transform;
		listSkyYard.Add(yard);
		return true;
	}

	/// <summary>
	/// Casts a horizontal segment across the yard's full length at its world y against each mast's
	/// NaviLine. It returns the mast when exactly one is crossed. On a second crossing it returns
	/// null at once, with result left true. result is set back to false when the same segment also
	/// crosses any hull ladder, so a non-null mast with result false means the yard crosses a
	/// ladder.
	/// </summary>
	public ShipObject GetYardCrossedMast(ShipObject yard, ref bool result) {
		result = false;
		if ( yard == null ) {
			return null;
		}

		float	length	=	yard.GetLength() * 0.5f;

		ShipObject lockMast = null;
		foreach ( ShipObject mast in listMast ) {
			Vector2	interactionPos	= new Vector2();
			
			Vector2 myPos		=	yard.GetWorldPos();
			myPos.x += length;

			Vector2 endPos		=	yard.GetWorldPos();
			endPos.x -= length;
			
			if ( mast.NaviLine.GetInteraction(myPos, endPos, ref interactionPos) ) {
				if ( lockMast != null ) {
					return	null;
				}
				result = true;
				lockMast = mast;
			}
		}

		foreach (ShipObject floorShipObj in shipBase.LadderShipObj)
		{
			Vector2	interactionPos	= new Vector2();
			
			Vector2 myPos		=	yard.GetWorldPos();
			myPos.x += length;
			
			Vector2 endPos		=	yard.GetWorldPos();
			endPos.x -= length;
			
			if ( floorShipObj.NaviLine.GetInteraction(myPos, endPos, ref interactionPos) ) {
				result = false;
			}

		}
		return	lockMast;
	}


    /// <summary>
    /// Runs four checks. First, the same per-table count limit as masts, skipped in map tool editor
    /// mode. Second, unless passCrossed, the yard must cross exactly one mast and no ladder. Third,
    /// the min–max box must not touch any other mast yard, any floor, or the hull. Fourth, the box
    /// must stay inside the hull's x extent plus 5 units on each side. Sky yards are not part of
    /// the overlap check.
    /// </summary>
    public bool IsPossibleYardCreate( ShipObject inYard,
                                Vector2 min, Vector2 max, bool passCrossed = false, bool isValidate = false)
    {
		bool	bowPass		=	false;


		if ( Scene.MapToolScene.Instance != null && Scene.MapToolScene.RunType == Scene.MapToolScene.ApllicationRunType.EditorMode ) {
			bowPass = true;
		}


		if ( !bowPass ) {
            int tableId = inYard.GetTableID();
            int curUseCount	= GetMastYardCount(tableId);
			Metadata.MastConfig metaMast = TableDataManager.GetMetadata<Metadata.MastConfig>(inYard.GetTableID ());
			if ( isValidate ) {
				curUseCount--;
			}


			if (curUseCount >= metaMast.Count)
			{


				return false;
			}
		}

		if ( passCrossed == false ) {
			bool result = false;
			if( GetYardCrossedMast(inYard, ref result) == null ) {
				return false;
			}
			
			if ( result == false ) {
				return false;
			}
		}
		foreach (ShipObject mast in listMast)
        {
			// The yard being validated is skipped, so it does not collide with itself.
			foreach ( ShipObject yard in mast.childYard ) {
				if ( yard == inYard ) {
					continue;
				}
				if ( yard.NaviLine.GetInteraction3Line(min, max) ) {
					return false;
				}
			}
		}
		foreach (ShipObject floorBase in shipBase.FloorShipObj)
		{
			if (floorBase.NaviLine.GetInteraction3Line(min, max) == true)
			{
				return false;
			}

		}
		if ( shipBase.NaviLine.GetInteraction3Line(min, max) )
		{
			return false;
		}

		
		float	shipLimitLength	=	5.0f;
		float	shipMapLength	=	shipBase.GetLength();

		Vector3	shipMapPos		=	shipBase.GetWorldPos();
		
		
		// For a hull centered at x=0 with length 40, the allowed range is [-25, 25]. A box with
		// min.x = -26 is rejected.
		if ( shipMapPos.x - (shipMapLength * 0.5f + shipLimitLength) > min.x ) {
			return false;
		}
		if ( shipMapPos.x + (shipMapLength * 0.5f + shipLimitLength) < max.x ) {
			return false;
		}

        return true;
    }

	/// <summary>
	/// Places an object on one given ShipObject only. ObjectsToNewShip uses it so contents land on
	/// the matching surface of the new hull. In a scene holding a GameObject named MapToolScene,
	/// the object gets a copy of the editor collider box. Sky objects attach without snapping.
	/// Otherwise the object is snapped 0.05 above the first surface under its position, from 10
	/// above to 90 below.
	/// </summary>
	public bool AddObjectFloor<T>(T obj, ShipObject ship)
		where T : ObjInterface
	{

		// The map tool is detected by looking up a GameObject by name. Other members use
		// MapToolScene.Instance for the same test.
		if ( GameObject.Find("MapToolScene") != null ) {
			obj.isMaptool = true;

			obj.boxCollider_Maptool	= Instantiate(Scene.MapToolScene.Instance.charColliderBox);
			obj.boxCollider_Maptool.SetObject(obj.gameObject);
			obj.boxCollider_Maptool.transform.parent = obj.transform;
			obj.boxCollider_Maptool.transform.localPosition = Vector3.zero;
		}

		Character c = obj.GetComponent<Character>();
		if ( c != null ) {
			c.SetCurTeam(myTeam);
		}

		if (obj.GetDisposeType() == DisposeType.Sky)
		{
			AddObjectInShip<T>(obj, ship);
			return true;
		}
		Vector2 interactionPos	= new Vector2();
		
		Vector2 myPos			= obj.GetPos();
		myPos.y += const_MastPosLimmit;
		
		Vector2 endPos			= myPos;
		endPos.y -= 100.0f;
		
		float			length			=	100.0f;
		ShipObject		nearShip		=	null;
		Vector2			returnPos		=	new Vector2();

			
		if ( ship.NaviLine.GetInteraction(myPos, endPos, ref interactionPos) == true ) {
			Vector2 dir			=	myPos - interactionPos;
			float	tempLength	= 	dir.magnitude;
			if ( length > tempLength ) {
				length	= 	tempLength;
				returnPos		=	interactionPos;
				nearShip		=	ship;
			}
		}
		
		if ( nearShip != null ) {
			AddObjectInShip<T>(obj, nearShip);
			// Objects rest 0.05 above the surface, the opposite sign from mast snapping.
			returnPos.y	+= 0.05f;
			obj.SetWorldPos(returnPos);
			return true;
		}
		return	false;
		

		
	}

	/// <summary>
	/// Finds the nearest surface along the segment among mast yards, sky yards, the hull and its
	/// floors. Masts themselves are not candidates. Because the comparison is strict, a tie keeps
	/// the candidate found first, so yards win over the hull at equal distance. parent and outPos
	/// are written only on a hit, so callers pass parent in as null to detect a miss.
	/// </summary>
	void InteractionMyShip(Vector2 startPos, Vector2 endPos, ref ShipObject parent, ref Vector2 outPos) {
		Vector2	interPos	= new Vector2();
		float	minLength	=	100.0f;

		for ( int i = 0; i < listMast.Count; i++ ) {
			ShipObject mast	=	listMast[i];
		
			for ( int j = 0; j < mast.childYard.Count; j++ ) {
				ShipObject	yard = mast.childYard[j];
				if ( yard.NaviLine.GetInteraction(startPos, endPos, ref interPos) )
				{
					Vector2 dir			=	startPos - interPos;
					float	tempLength	= 	dir.magnitude;
					if ( minLength > tempLength ) {
						minLength	= 	tempLength;
						outPos		=	interPos;
						parent		=	yard;
					}
				}
            }
        }


		for ( int i = 0; i < listSkyYard.Count; i++ )
		{
			ShipObject yard = listSkyYard[i];
			if (yard.NaviLine.GetInteraction(startPos, endPos, ref interPos))
			{
				Vector2 dir = startPos - interPos;
				float tempLength = dir.magnitude;
				if (minLength > tempLength)
				{
					minLength = tempLength;
					outPos = interPos;
					parent = yard;
				}
			}
		}

		if ( shipBase.NaviLine.GetInteraction(startPos, endPos, ref interPos) )
		{
			Vector2 dir			=	startPos - interPos;
			float	tempLength	= 	dir.magnitude;
			if ( minLength > tempLength ) {
				minLength	= 	tempLength;
				outPos		=	interPos;
				parent		=	shipBase;
			}
		}
		for ( int i = 0; i < shipBase.FloorShipObj.Count; ++i )
		{
			ShipObject floorShip = shipBase.FloorShipObj[i];
			
			if (floorShip.NaviLine.GetInteraction(startPos, endPos, ref interPos))
			{
				Vector2 dir = startPos - interPos;
				float tempLength = dir.magnitude;
				if (minLength > tempLength)
				{
					minLength = tempLength;
					outPos = interPos;
					parent = floorShip;
				}
			}
		}
    }
	
	/// <summary>
	/// In map tool mode the object is registered in the ShipObject's child lists, by each component
	/// it carries. Outside the map tool the ship argument is not used. The object is parented under
	/// naviStage and registered there as a character or as a generic object.
	/// </summary>
	private void AddObjectInShip<T>(T obj, ShipObject ship) where T : ObjInterface
	{
		if ( obj.isMaptool == true ) {
			MapObject	tempMapObject	=	obj.GetComponent<MapObject>();
			if ( tempMapObject != null ) {
				ship.Add(tempMapObject);
			}

			Character tempChar = obj.GetComponent<Character>();
			if ( tempChar != null ) {
				ship.Add(tempChar);
			}

			DecoObject	tempDeco	=	obj.GetComponent<DecoObject>();
			if ( tempDeco != null ) {
				ship.Add(tempDeco);
			}
			
			return;
		}

		obj.transform.parent = naviStage.transform;

		
		Character tempChar1 = obj.GetComponent<Character>();
		if ( tempChar1 != null ) {
			naviStage.AddCharacterInNaviStage(tempChar1);
			return;
		}
		else {
			naviStage.AddObjectInNaviStage(obj);
		}
	}



    /// <summary>
    /// Places an object on whichever surface of the whole layout lies just under it. Map tool setup
    /// and team assignment match AddObjectFloor. Sky objects attach to the hull without snapping.
    /// Other objects use GetInteractionObjectInShip's short probe, so an object at y=3 lands only
    /// on a surface between y=2.0 and y=3.4, placed 0.05 above it. It returns false when nothing is
    /// found.
    /// </summary>
    public bool AddObject<T> (T obj) where T : ObjInterface
    {
		if ( GameObject.Find("MapToolScene") != null ) {
			obj.isMaptool = true;

			obj.boxCollider_Maptool	= Instantiate(Scene.MapToolScene.Instance.charColliderBox);
			obj.boxCollider_Maptool.SetObject(obj.gameObject);
			obj.boxCollider_Maptool.transform.parent = obj.transform;
			obj.boxCollider_Maptool.transform.localPosition = Vector3.zero;
		}

		Character c = obj.GetComponent<Character>();
		if ( c != null ) {
			c.SetCurTeam(myTeam);
		}

		if (obj.GetDisposeType() == DisposeType.Sky)
		{
			AddObjectInShip<T>(obj, shipBase);
			return true;
		}
		ShipObject nearShip		=	null;
		Vector2 outPos = new Vector2();
		if (GetInteractionObjectInShip(obj.GetWorldPos(), ref nearShip, ref outPos))
		{
			AddObjectInShip<T>(obj, nearShip);
			outPos.y += 0.05f;
			obj.SetWorldPos(outPos);
			return true;
		}

		return false;
    }
	/// <summary>
	/// Tests whether go is far enough from its neighbours. The neighbours are the cannon position
	/// plus the characters and map objects of either the whole layout, when parent is null, or that
	/// one parent. Decorations are not considered. Two characters block each other inside an open
	/// box of ±2.5 in x and ±1.5 in y. Any pair blocks under a distance of 1.5. Characters at (0,0)
	/// and (2,1) are blocked by the box even though they are 2.24 apart. The map tool's
	/// ObjectOverlap setting accepts everything.
	/// </summary>
	public bool IsSpaceEmpty(GameObject go, ShipObject parent = null)
	{
		if ( MapToolScene.Instance != null && MapToolScene.Instance.ObjectOverlap ) {
			return	true;
		}


		List<GameObject>	gameObjects	=	new List<GameObject>();
		gameObjects.Add(CannonPosition);
		if ( parent == null ) {
			foreach ( Character character in shipBase.childCharcter ) {
				gameObjects.Add ( character.gameObject );
			}
			foreach ( MapObject mapObj in shipBase.childMapObj ) {
				gameObjects.Add (mapObj.gameObject);
			}
			foreach ( ShipObject mast in listMast ) {
				foreach ( ShipObject yard in mast.childYard ) {
					foreach ( Character character in yard.childCharcter ) {
						gameObjects.Add (character.gameObject);
					}
					foreach ( MapObject mapObj in yard.childMapObj ) {
						gameObjects.Add ( mapObj.gameObject );
					}
				}
			}
			foreach ( ShipObject skyYard in listSkyYard )
			{
				foreach (Character character in skyYard.childCharcter)
				{
					gameObjects.Add(character.gameObject);
				}
				foreach (MapObject mapObj in skyYard.childMapObj)
				{
					gameObjects.Add(mapObj.gameObject);
				}
			}
			foreach ( ShipObject floorshipObj in shipBase.FloorShipObj )
			{
				foreach (Character character in floorshipObj.childCharcter)
				{
					gameObjects.Add(character.gameObject);
				}
				foreach (MapObject mapObj in floorshipObj.childMapObj)
				{
					gameObjects.Add(mapObj.gameObject);
				}
			}


		}
		else {
			foreach ( Character character in parent.childCharcter ) {
				gameObjects.Add ( character.gameObject );
			}
			foreach ( MapObject mapObj in parent.childMapObj ) {
				gameObjects.Add ( mapObj.gameObject );
			}
		}
		bool isCharacter = false;
		if ( go.GetComponent<Character>() != null ) {
			isCharacter = true;
		}
		foreach ( GameObject checkObj in gameObjects ) {
			// go may already be in the list, since it can be a child of the parent being searched,
			// so it is skipped.
			if ( go == checkObj ) {
				continue;
			}

            Vector2 pos0 = go.transform.position;
            Vector2 pos1 = checkObj.transform.position;

            if (isCharacter && checkObj.GetComponent<Character>() != null) {
                if (pos0.x - 2.5f < pos1.x && pos0.x + 2.5f > pos1.x)
                {
                    if (pos0.y - 1.5f < pos1.y && pos0.y + 1.5f > pos1.y)
                    {
                        return false;
                    }
                }
            }

			Vector2 length = pos0 - pos1;
			if ( length.magnitude < 1.5f ) {
				return	false;
			}

        }

		return true;
	}

	/// <summary>
	/// Finds the surface first and then checks only that surface's occupants. IsSpaceEmpty measures
	/// from go's current transform position, not from pos or outPos.
	/// </summary>
	public bool IsPossibleObjectInShip(GameObject go, Vector3 pos, ref ShipObject parent, ref Vector2 outPos) {
		bool result	= GetInteractionObjectInShip(pos, ref parent, ref outPos);
		if ( result == false ) {
			return	result;
		}
		return IsSpaceEmpty(go, parent);



	}
	/// <summary>
	/// Probes from 0.4 above pos down to 1.0 below it. It returns true and fills parent and outPos
	/// when any yard, sky yard, hull or floor line is crossed. The caller must pass parent in as
	/// null, because a miss leaves it untouched.
	/// </summary>
	public bool GetInteractionObjectInShip(Vector3 pos, ref ShipObject parent, ref Vector2 outPos) {

		Vector2 start = pos;
		start.y += 0.4f; // Collider 이전신의 leg를 피하기 위해 0.4f 넣음
		Vector2 end = pos;
		end.y -= 1.0f;

		InteractionMyShip(start, end, ref parent, ref outPos);
		if ( parent != null ) {
			return true;
		}



		return false;

	}


	/// <summary>
	/// Recreates the old ship's contents on the new hull at the same world positions. Anything that
	/// finds no deck is destroyed. If a character cannot be rebuilt, it is skipped and the copy
	/// goes on with the rest.
	/// </summary>
	void ObjectsToNewShip(ShipObject oldShip, ShipObject newShip)
	{
		foreach (Character c in oldShip.childCharcter)
        {
			int tableId			    = c.metadata.Id;

            int lv = c.Data.Level;
            int uid = 0;
            if (c.schemaData != null)
            {
                uid = c.schemaData.UID;
            }

			Vector2 pos = c.GetWorldPos();
            Character character = null;
            // A character with a user uid is rebuilt from the user's card data, and one with uid 0
            // from its table id and level. A uid with no user data leaves character null, and that
            // character is skipped.
            if ( uid != 0 )
            {
                SchemaDataMatch<Schema.Data.Character, Data.Card> cardData = UserDataManager.Instance.GetCharacterData(uid);
                if (cardData != null)
                {
                    character = CharacterManager.Instance.AddCharacter(cardData.Data);
                }
            }
            else
            {
                character = CharacterManager.Instance.AddCharacter(tableId, lv);
            }

            if (character == null)
            {
                continue;
            }

			character.SetPos(pos);
			// Placement targets only newShip. A character with no surface there under its old
			// position is destroyed.
			if(AddObjectFloor(character, newShip) == false) {
				character.Destroy();
			}
		}
		foreach (MapObject m in oldShip.childMapObj)
		{
			int tableId	= m.Metadata.Id;
			Vector2 pos = m.GetWorldPos();
            int lv = m.GetLv();
			MapObject mapObject = MapObjectManager.AddMapObject(m.Metadata);
			mapObject.SetPos(pos);
            // The old map object's level is reapplied to the new instance.
            mapObject.CalcLv(lv);

			if(AddObjectFloor(mapObject, newShip) == false) {
				mapObject.Destroy();
			}
		}
		foreach ( DecoObject deco in oldShip.childDeco ) {
			int tableId	= deco.Metadata.Id;
			Vector2 pos = deco.GetWorldPos();
			DecoObject decoObject = DecoManager.AddDeco(deco.Metadata);
			decoObject.SetPos(pos);
			
			if(AddObjectFloor(decoObject, newShip) == false) {
				decoObject.Destroy();
			}
		}

	}

	/// <summary>
	/// All work runs synchronously before the single yield break, so the checker reports done on
	/// the first MoveNext.
	/// </summary>
	public IEnumerator CoroutineLoadShipMap(string name, CoroutineChecker checker) {

		CreateShip(LoadShipMap(name));
		checker.IsDone = true;
		yield break;
	}


	/// <summary>
	/// Adds one character per frame, waiting for the end of each frame. posList is indexed in step
	/// with characters, so it must hold at least as many entries. Every created character is
	/// deactivated and appended to outChracterList. checker.IsDone stays false until the loop ends.
	/// </summary>
	private IEnumerator Coroutine_AddCharacter(CoroutineChecker checker, List<Card> characters,
	                               List<Vector2> posList, List<Character> outChracterList) {


		checker.IsDone = false;
		for ( int i = 0; i < characters.Count; ++i ) {

			Character character	=	CharacterManager.Instance.AddCharacter(characters[i]);

			character.SetPos(posList[i]);

			if ( AddObject(character) == false ) {
				character.Destroy();
			}			
			character.gameObject.SetActive(false);

			outChracterList.Add ( character );
			yield return new WaitForEndOfFrame();
		}
		checker.IsDone = true;
	}

	/// <summary>
	/// Rebuilds navigation from the current layout. The hull and masts are registered for
	/// environment materials. The navi stage is cleared, given collision lines from the hull's
	/// CollideShipObj, and given the hull, floors, ladders, masts with their yards, and sky yards.
	/// It is then rebuilt and registered with NaviManager. Clearing first lets the method run again
	/// without duplicate entries.
	/// </summary>
	public void NaviStageSetting() {
		EnvironmentManager.AddShipMatrial(shipBase);
		foreach (ShipObject mast in listMast)
		{
			EnvironmentManager.AddShipMatrial(mast);
		}
		naviStage.ClearCollisionLine();
		naviStage.ClearShipObject();

		foreach (ShipObject floorBase in shipBase.CollideShipObj)
		{
			naviStage.AddCollisionLine(floorBase.NaviLine);
		}
		naviStage.AddShipObject(shipBase);
		foreach (ShipObject floorBase in shipBase.FloorShipObj)
		{
			naviStage.AddShipObject(floorBase);
		}
		foreach (ShipObject floorBase in shipBase.LadderShipObj)
		{
			naviStage.AddShipObject(floorBase);
		}
		foreach (ShipObject mast in listMast)
		{
			naviStage.AddShipObject(mast);
			foreach (ShipObject yard in mast.childYard)
			{
				naviStage.AddShipObject(yard);
			}
		}
		foreach (ShipObject temp in listSkyYard)
		{
			naviStage.AddShipObject(temp);
		}


		naviStage.NaviStageSetting();

		NaviManager.Instance.AddNaviStage(naviStage);
	}

	/// <summary>
	/// Mirrors the ship on x by negating its scale. The position is zeroed while the work runs and
	/// restored at the end. World positions are captured after the navi stage is rebuilt and before
	/// naviStage gets the same x sign. They are written back afterwards, so characters and objects
	/// stay where they were while each object's own x scale and z rotation are mirrored. A rotation
	/// of 30° becomes 330°.
	/// </summary>
	public void ShipReverse()
	{
		Vector3 backup = transform.localPosition;
		transform.localScale = new Vector3(-(transform.localScale.x), 1.0f, 1.0f);
		transform.localPosition = Vector3.zero;
		naviStage.NaviStageSetting();
		List<Vector3> charPos = new List<Vector3>();
		foreach(Character c in naviStage.charactersInNaviStage) {
			charPos.Add(c.GetWorldPos());
		}

		List<Vector3> objPos = new List<Vector3>();
		foreach(ObjInterface c in naviStage.objectsInNaviStage) {
			objPos.Add(c.GetWorldPos());
		}
		naviStage.transform.localScale = new Vector3(transform.localScale.x, 1.0f, 1.0f);

		int i = 0;
		// The restore loops index charPos and objPos in the same order as the capture loops, so
		// both navi stage lists must not change in between.
		foreach(Character c in naviStage.charactersInNaviStage) {
			c.ResetHomePos();
			c.SetWorldPos((Vector2)charPos[i]);
			c.SetFlip(true);
			i++;
		}

		i = 0;
		foreach(ObjInterface c in naviStage.objectsInNaviStage) {
			c.SetWorldPos((Vector2)objPos[i]);
			Vector3 temp = c.transform.localScale;
			temp.x *= -1;
			c.transform.localScale = temp;
			i++;
			float angle = 360 - (c.transform.eulerAngles.z);
			c.transform.localRotation = Quaternion.Euler(0, 0, angle);
		}

		transform.localPosition = backup;
	}


	/// <summary>
	/// Auto-captain is on by default. CreateShip passes false so a loaded captain is not replaced.
	/// </summary>
	public void ChangeCaptain(int uid, bool isAutoCaptain = true) {
		CaptainUID = uid;
		RefreshCaptain(-1, isAutoCaptain);
	}

	/// <summary>
	/// Marks the character whose UID equals CaptainUID. It uses the navi stage's characters when
	/// there is a stage, otherwise the global character list. If deleteUID matches the captain,
	/// CaptainUID becomes -1 and nobody matches. CaptainUID 0 clears every mark. With isAutoCaptain
	/// set, no captain found and a non-enemy team, the first character in the list becomes captain,
	/// and this also happens for 0 and -1.
	/// </summary>
	public void RefreshCaptain(int deleteUID = -1, bool isAutoCaptain = true) {
		List<Character> characters = CharacterManager.Instance.CharacterList;
		if ( naviStage != null ) {
			characters = naviStage.charactersInNaviStage;
		}
		if ( deleteUID != -1 ) {
			if ( CaptainUID == deleteUID ) {
				CaptainUID = -1;
			}
		}
		bool isCaptainSetting = false;
		foreach ( Character character in characters ) {
			if ( character == null ) {
				continue;
			}
			if ( CaptainUID == 0)
			{
				character.guage.SetCaptain(false);
				continue;
			}
			if ( character.GetUID() == CaptainUID ) {
				isCaptainSetting = true;
				character.guage.SetCaptain(true);
			}
			else {
				character.guage.SetCaptain(false);
			}
		}
		if ( isAutoCaptain == true && isCaptainSetting == false ) { // AI가 아니면서 Captain아 아닐경우
			if ( myTeam != Team.Enemy ) {
				if ( characters.Count > 0 ) {
					CaptainUID = characters[0].GetUID();
					characters[0].guage.SetCaptain(true);
				}
			}
		}
	}

	/// <summary>
	/// Stores the id even when it is 0, but 0 skips repainting. Only masts, their yards and sky
	/// yards are repainted here, not the hull.
	/// </summary>
	public void ChangeTheme(int Id) {
		themaID = Id;
		if (themaID == 0) {
			return ;
		}

		foreach (ShipObject mast in listMast)
        {
			mast.ChangeThema(Id);
			foreach (ShipObject yard in mast.childYard)
            {
				yard.ChangeThema(Id);
            }
        }
		foreach (ShipObject yard in listSkyYard)
		{
			yard.ChangeThema(Id);
		}
	}



    /// <summary>
    /// Swaps the hull for the given ship table. The id is stored even when no metadata exists, and
    /// then the old hull stays. The new hull takes the table theme, loads its bundle if needed, and
    /// inherits the old hull's position and contents. The cannon marker follows the new hull. Masts
    /// are then re-snapped and revalidated with isValidate. Failing yards are detached and pooled
    /// first, then failing masts are removed, and survivors are whitened.
    /// </summary>
    public void ChangeBaseShip(int tableID)
    {
		baseShipTable = tableID;
		Metadata.Ship shipTable = TableDataManager.GetMetadata<Metadata.Ship>(tableID);
		if ( shipTable == null ) {
			return;
		}

		ChangeTheme(shipTable.Theme);
		if ( shipTable.PrefabShip == null ) {
			shipTable.LoadAssetbundle(1);
		}

		Transform tempTransform = Instantiate(shipTable.PrefabShip).transform;
		ShipObject	newShip = tempTransform.gameObject.GetComponent<ShipObject>();

		// The position is set before parenting. Assigning transform.parent keeps the world
		// position, so a fresh hull sits at world (0, -4, 0).
		newShip.transform.position = new Vector3(0.0f, -4.0f, 0.0f);
		newShip.transform.parent = gameObject.transform;


		if ( shipBase != null ) {
			newShip.transform.position = shipBase.transform.position;
			ObjectsToNewShip(shipBase, newShip);


			// Floors are paired by index up to the smaller count. With 3 old floors and 2 new
			// ones, the contents of floors 0 and 1 are copied and floor 2's are dropped when the
			// old hull is cleared.
			int oldShipCount	=	shipBase.FloorShipObj.Count;
			int newShipCount	=	newShip.FloorShipObj.Count;
			for ( int i = 0; i < oldShipCount; ++i ) {
				if ( i >= newShipCount ) {
					break;
				}

				ObjectsToNewShip(shipBase.FloorShipObj[i], newShip.FloorShipObj[i]);
			}
			shipBase.ClearAllChild();
			ShipPool.Instance.Dealloc(shipBase.gameObject, 0.0f);
		}
		

		shipBase = newShip;	
		if (shipBase.CannonPostion != null)
		{
			if (CannonPosition != null)
			{
				CannonPosition.transform.position = shipBase.CannonPostion.transform.position;
			}
		}

		// Masts are re-snapped onto the new hull before validation. A mast with no surface is
		// removed here already.
		FixPosObj();

		removeMastList.Clear();
		removeYardList.Clear();

		foreach (ShipObject mast in listMast)
		{
			if (IsPossibleMastCreate(mast, const_MastPosLimmit, true) == false)
			{
				removeMastList.Add(mast);
			}
			else
			{
				mast.ChangeThemeColor(Color.white);
				foreach (ShipObject yard in mast.childYard)
				{
					Vector3 yardOffset = new Vector3(yard.GetLength(), 5.0f, 0.0f);
					Vector2 max = yard.GetNaviCenterPos() + yard.transform.position + yardOffset * 0.5f;
					Vector2 min = yard.GetNaviCenterPos() + yard.transform.position - yardOffset * 0.5f;
					if (IsPossibleYardCreate(yard, min, max, false, true) == false)
					{
						removeYardList.Add(yard);
					}
					else
					{
						yard.ChangeThemeColor(Color.white);
					}
				}
			}
		}

		// Yards go first, so they are detached from masts that are still in listMast before any of
		// those masts is removed.
		for (int i = 0; i < removeYardList.Count; ++i)
		{
			removeYardList[i].ClearAllChild();
			RemoveYard(removeYardList[i]);
			ShipObjectPool.Instance.Dealloc(removeYardList[i].gameObject, 0.0f);
		}
		for ( int i = 0; i < removeMastList.Count; ++i ) {
			RemoveMast(removeMastList[i]);
		}
    }

    /// <summary>
    /// Validates every mast and its yards in place, without moving them, because isValidate makes
    /// FixPosMast only test. Each failure is tinted translucent red, at alpha 0.4, and makes the
    /// result false. Passing items keep their current color. Sky yards are not checked.
    /// </summary>
    public bool CheckValidateShip()
    {
		bool isOK = true;

		Color c = Color.red;
		c.r = 1.0f;
		c.a = 0.4f;


		

		foreach (ShipObject mast in listMast)
        {
			if (IsPossibleMastCreate(mast, const_MastPosLimmit, true) == false)
			{
				isOK = false;
				mast.ChangeThemeColor(c);
			}

			foreach (ShipObject yard in mast.childYard)
            {
				Vector3 yardOffset = new Vector3(yard.GetLength(), 5.0f, 0.0f);
				Vector2 max = yard.GetNaviCenterPos()
					+ yard.transform.position + yardOffset * 0.5f;
				Vector2 min = yard.GetNaviCenterPos()
					+ yard.transform.position - yardOffset * 0.5f;
				if (IsPossibleYardCreate( yard, min, max, false, true ) == false)
				{
					yard.ChangeThemeColor(c);
					isOK = false;
				}
            }
        }
		
		return	isOK;
        
    }
	/// <summary>
	/// Searches the masts' yards first and then the sky yards. It only detaches the yard, so the
	/// caller clears and pools it.
	/// </summary>
	public bool RemoveYard(ShipObject yard)
	{
		foreach (ShipObject mast in listMast)
		{

			if (mast.Remove(yard))
			{
				return true;
			}
		}
		if (listSkyYard.Remove(yard) == true)
		{
			return true;
		}

		return	false;
	}
	/// <summary>
	/// Calls Remove on the hull, every floor, every mast yard and every sky yard, without checking
	/// which one holds the character.
	/// </summary>
	public void RemoveCharacter(Character c) {
		shipBase.Remove(c);
		foreach (ShipObject floor in shipBase.FloorShipObj)
		{
			floor.Remove(c);
		}
		foreach (ShipObject mast in listMast)
		{
			foreach (ShipObject yard in mast.childYard) {
				yard.Remove(c);
			}
		}
		foreach (ShipObject temp in listSkyYard)
		{
			temp.Remove(c);
		}
	}

	public void RemoveMapObject(MapObject m) {
		shipBase.Remove(m);
		foreach (ShipObject floor in shipBase.FloorShipObj)
		{
			floor.Remove(m);
		}
		foreach (ShipObject mast in listMast) {
			foreach (ShipObject yard in mast.childYard) {
				yard.Remove(m);
			}
		}
		foreach (ShipObject temp in listSkyYard)
		{
			temp.Remove(m);
		}
	}

	public void RemoveDeco(DecoObject m)
	{
		shipBase.Remove(m);
        foreach (ShipObject floor in shipBase.FloorShipObj)
        {
			floor.Remove(m);
        }
		foreach (ShipObject mast in listMast) {
			foreach (ShipObject yard in mast.childYard) {
				yard.Remove(m);
			}
		}
		foreach (ShipObject temp in listSkyYard)
		{
			temp.Remove(m);
		}
		// The boarding deco count for the table id is decremented once per call, whichever
		// container held the decoration.
		UserDataManager.Instance.DecBoardingDecoCount( m.Metadata.Id );
	}
	/// <summary>
	/// Masts and yards share one count per table id. Masts, yards under masts and sky yards with
	/// that id all count toward the MastConfig.Count limit.
	/// </summary>
	public int GetMastYardCount(int tableId) {
		int count = 0;
		foreach (ShipObject mast in listMast) {
			if ( mast.GetTableID() == tableId ) {
				count++;
			}
			foreach (ShipObject yard in mast.childYard) {
				if ( yard.GetTableID() == tableId ) {
					count++;
				}
			}
		}

		foreach ( ShipObject skyYard in listSkyYard )
		{
			if (skyYard.GetTableID() == tableId)
			{
				count++;
			}
		}

		return	count;
	}

    /// <summary>
    /// Flattens map objects from the ShipObject child lists in a fixed order: hull, floors, mast
    /// yards, then sky yards. A mast's own childMapObj is not included.
    /// </summary>
    public List<MapObject> GetObjectInShip() {
        List<MapObject> list = new List<MapObject>();
        foreach (MapObject obj in shipBase.childMapObj) {
            list.Add(obj);
        }

        foreach (ShipObject floor in shipBase.FloorShipObj)
        {
            foreach (MapObject obj in floor.childMapObj)
            {
                list.Add(obj);
            }
        }

        foreach (ShipObject mast in listMast) {
            foreach (ShipObject yard in mast.childYard) {
                foreach (MapObject obj in yard.childMapObj) {
                    list.Add(obj);
                }
            }
        }
		foreach (ShipObject skyYard in listSkyYard)
		{
			foreach (MapObject obj in skyYard.childMapObj)
			{
				list.Add(obj);
			}
		}


        return list;
        
    }
    /// <summary>
    /// Uses the same traversal as GetObjectInShip, so it reads ShipObject child lists, not the navi
    /// stage list that GetCharactersInShip returns.
    /// </summary>
    public List<Character> GetCharacterInShip() {
        List<Character> list = new List<Character>();
        foreach (Character obj in shipBase.childCharcter) {
            list.Add(obj);
        }
        foreach (ShipObject floor in shipBase.FloorShipObj)
        {
            foreach (Character obj in floor.childCharcter)
            {
                list.Add(obj);
            }
        }

        foreach (ShipObject mast in listMast) {
            foreach (ShipObject yard in mast.childYard) {
                foreach (Character obj in yard.childCharcter) {
                    list.Add(obj);
                }
            }
        }
		foreach (ShipObject skyYard in listSkyYard)
		{
			foreach (Character obj in skyYard.childCharcter)
			{
				list.Add(obj);
			}
		}
        return list;
    }

    /// <summary>
    /// Spawns a copy of the bad sound, at pitch 2 when score is below 5, and plays the
    /// ShipDance_Right state at the given speed. A score of 5 or more makes every character rush,
    /// and less makes them cry.
    /// </summary>
    public void DanceLeft(float speed, int score = 10)
    {
        AudioSource objectAudio = Instantiate(InGameScene.Instance.sound_Bad);
        objectAudio.gameObject.SetActive(true);

        if (score < 5)
        {
            objectAudio.GetComponent<AudioSource>().pitch = 2.0f;
        }


        animator.PlayInFixedTime("ShipDance_Right");
        animator.speed = speed;

        foreach ( Character character in naviStage.charactersInNaviStage ) {
            if (score >= 5)
            {
                character.PlaySameAnimation("StayAction_Rush", false, 1.0f);     
            }
            else
            {
                character.PlaySameAnimation("StayAction_Cry", false, 1.0f);
            }
        }
    }

    /// <summary>
    /// Works like DanceLeft, but with the good sound, the ShipDance_Left state and a hooray
    /// reaction at a score of 5 or more.
    /// </summary>
    public void DanceRight(float speed, int score = 10)
    {
        AudioSource objectAudio = Instantiate(InGameScene.Instance.sound_Good);
        objectAudio.gameObject.SetActive(true);

        if (score < 5)
        {
            objectAudio.GetComponent<AudioSource>().pitch = 2.0f;
        }


        animator.PlayInFixedTime("ShipDance_Left");
        animator.speed = speed;
        foreach ( Character character in naviStage.charactersInNaviStage ) {
            if (score >= 5)
            {
                character.PlaySameAnimation("StayAction_Horay", false, 1.0f);     
            }
            else
            {
                character.PlaySameAnimation("StayAction_Cry", false, 1.0f);
            }
        }
    }
    /// <summary>
    /// Turns off object colliders first, then every character's added collider. Entries without one
    /// are skipped.
    /// </summary>
    public void DisableAllColliders()
    {

		DisableAllObjectColliders();
        for (int i = 0; i < naviStage.charactersInNaviStage.Count; ++i)
        {
            if (naviStage.charactersInNaviStage[i].AddedCollider == null)
                continue;

            naviStage.charactersInNaviStage[i].AddedCollider.enabled = false;
        }
    }


	public void DisableAllObjectColliders()
	{
		for (int i = 0; i < naviStage.objectsInNaviStage.Count; ++i)
		{
			if (naviStage.objectsInNaviStage[i].AddedCollider == null)
				continue;
			
			naviStage.objectsInNaviStage[i].AddedCollider.enabled = false;
		}
	}
    public void SetFixedLevel(int level)
    {
        FixedLevel = level;
    }

    public void DuplicateMaxCheck()
	{

		// 중복 캐릭터 제거
		List<Character> characters = naviStage.charactersInNaviStage;
		int charCount = characters.Count;
		for (int i = 0; i < charCount; i++)
		{
			for (int j = i + 1; j < charCount; j++)
			{
                // Only the earlier character of each matching pair is killed, so the last of each
                // id survives. For ids [5, 7, 5], index 0 dies and indexes 1 and 2 stay.
                if (characters[i].metadata.Id == characters[j].metadata.Id)
				{ // 캐릭터가 중복
					characters[i].Dead();
				}
			}
		}

		// 선원 제한 숫자 넘어 가면 자르기
		Metadata.Ship shipMeta = TableDataManager.GetMetadata<Metadata.Ship>(baseShipTable);
		if(shipMeta == null)
			return;
		
		// The excess is cut from the front of the list. With a limit of 6 and 8 characters,
		// indexes 0 and 1 are killed.
		if(shipMeta.PiratesLimit < naviStage.charactersInNaviStage.Count) {
			int overCharCount = naviStage.charactersInNaviStage.Count - shipMeta.PiratesLimit;
			for(int i = 0; i < overCharCount; ++i)
				characters[i].Dead();
		}
	}


	/// <summary>
	/// Rebuilds the layout from serial data. A null ship or Id 0 leaves the current layout
	/// untouched. The hull comes first, because masts snap onto it, and masts come before their
	/// yards, which must cross them. Contents are placed by position through AddObject, not by
	/// which floor or yard listed them. The loaded theme overrides the hull table's theme, and the
	/// captain is set without auto-pick. Navigation is built only outside the map tool.
	/// </summary>
	public void CreateShip(SerialData.Ship ship, bool isCreateCharacter = true)
    {
		if ( ship == null )
			return;
		if ( ship.Id == 0 )
			return;

		this.isCreateCharacter	=	isCreateCharacter;

		SetPos(Vector2.zero);
		Terminate();
		mapType = ship.mapType;
        ChangeBaseShip(ship.Id);
        CreateMapObj(ship.MapObjs);
		CreateDeco(ship.DecoObjs);
        CreateFloor(ship.Floors);
        CreateMast(ship.Masts);
		if ( ship.SkyYards != null ) {
			CreateYardTemp(ship.SkyYards, true);
		}
        CreateCharacter(ship.Characters);
        FixPosObj();

        ChangeTheme(ship.Theme);
        ChangeCaptain(ship.CaptainUID, false);
		if ( GameObject.Find("MapToolScene") == null ) {
			NaviStageSetting();
		}
	}
	/// <summary>
	/// Builds each character and places it through AddObject, destroying it when no surface is
	/// found. For a uid, PvP save data is tried first and then user data, unless a training slot
	/// exists inside the map tool. If both fail, map tool client mode skips the character, and
	/// otherwise it is built from its table with region bonuses. Table-only characters get level
	/// FixedLevel or lv, plus the region level and rank bonuses. Level 3 with a bonus of 2 gives
	/// level 5.
	/// </summary>
	public void CreateCharacter(List<SerialData.Ship.ShipChracter> characters)
    {
		if ( isCreateCharacter == false ) {
			return;
		}
        foreach (SerialData.Ship.ShipChracter character in characters)
        {
			

			Character c = null;
			if ( character.uid != 0) {
				Card card = null;
				SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> traningSlot = null;
				UserDataManager.Instance.TraningSlotDatasByCharacterId.TryGetValue (character.uid, out traningSlot);
				if ( traningSlot == null || MapToolScene.Instance == null ) {
					
					Schema.Data.Character scheme = GlobalSave.Instance.GetPvpCharacterData( character.uid );
					if ( scheme != null ) {
						card = new Card();
						card.Init(scheme, null);
					}

                    if (card == null)
                    {
                        SchemaDataMatch<Schema.Data.Character, Data.Card> cardData = UserDataManager.Instance.GetCharacterData(character.uid);
                        if (cardData != null)
                        {
                            card = cardData.Data;
                        }
                    }


					if ( card == null ) {
						if ( MapToolScene.Instance != null && MapToolScene.RunType == MapToolScene.ApllicationRunType.ClientMode) {
							continue;
						}
						c = CharacterManager.Instance.AddCharacter(character.tableID, character.lv+GlobalSave.Instance.RegionEnemyLvPlus,
								GlobalSave.Instance.RegionEnemyRankPlus);
					}
				}
				else {
					// Inside the map tool a character in a training slot uses the slot's refreshed
					// temporary card instead of saved data.
					traningSlot.Data.RefreshCharacterData();
					card = traningSlot.Data.TempCharacterData;
				}
				if ( card != null ) {
					c = CharacterManager.Instance.AddCharacter(card);
				}
			
			}
			else {
                int monsterLv = 0;
                if (FixedLevel == 0)
                {
                    monsterLv = character.lv;
                }
                else
                {
                    monsterLv = FixedLevel;
                }
				c = CharacterManager.Instance.AddCharacter(character.tableID, 
						monsterLv+GlobalSave.Instance.RegionEnemyLvPlus, GlobalSave.Instance.RegionEnemyRankPlus);
			}
			if ( c != null ) {
				c.SetPos(new Vector2(character.posx, character.posy));
				if ( AddObject(c) == false ) {
					c.Destroy();
				}
			}
        }
	}

	/// <summary>
	/// Creates map objects that have table data. OpenLv 0 objects are skipped in region PvP battle
	/// or replay and in map tool client mode. Rotation, mirroring and number come from the data.
	/// Enemy ships reverse the object's team, and levels below 1 keep the table default. In map
	/// tool editor mode, objects with OpenLv 1 or higher are drawn at half alpha.
	/// </summary>
	public void CreateMapObj(List<SerialData.Ship.ShipMapObj> mapObjects)
    {
        foreach (SerialData.Ship.ShipMapObj mapObject in mapObjects)
        {
			Metadata.MapObject taleData = TableDataManager.GetMetadata<Metadata.MapObject>(mapObject.tableID);
			if ( taleData == null ) {
				continue;
			}
			if (taleData.OpenLv == 0 ) {
				if (InGameScene.Instance != null 
				    && ( InGameScene.Instance.CurMode == GameMode.RegionBattlePVP
				         || InGameScene.Instance.CurMode == GameMode.RegionReplayPVP )) {
					continue;
				}
				if ( MapToolScene.Instance != null && MapToolScene.RunType == MapToolScene.ApllicationRunType.ClientMode) {
					continue;
				}

			}
            MapObject m = MapObjectManager.AddMapObject(taleData);
			m.SetPos(new Vector2(mapObject.posx, mapObject.posy));
            m.SetMapObjNumber( mapObject.num );
			m.transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, mapObject.rot);
			if ( mapObject.reverse ) {
				m.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
			}
			if ( myTeam == Team.Enemy ) {
				m.ReverseTeam();
			}
            if (mapObject.lv >= 1)
            {
                m.CalcLv(mapObject.lv);
            }


			if ( AddObject(m) == false ) {
				m.Destroy();
			}
			if ( taleData.OpenLv >= 1 ) {
				if ( MapToolScene.Instance != null  
				    && MapToolScene.RunType == MapToolScene.ApllicationRunType.EditorMode) {
					m.spineCharcter.SetAlpha(0.5f);
				}
			}
        }
	}

	/// <summary>
	/// A null list creates nothing. Each decoration is placed by position and destroyed when no
	/// surface is found.
	/// </summary>
	public void CreateDeco(List<SerialData.Ship.ShipDeco> decos)
    {
		if ( decos == null ) {
			return;
		}
		foreach (SerialData.Ship.ShipDeco deco in decos)
        {
			DecoObject m = DecoManager.AddDeco(deco.tableID);

			m.SetPos(new Vector2(deco.posx, deco.posy));
			if ( AddObject(m) == false ) {
				m.Destroy();
			}
		}
	}


	/// <summary>
	/// Floor entries only group contents. The floors themselves come from the hull prefab, and
	/// AddObject places each item on whatever surface lies under its position.
	/// </summary>
	public void CreateFloor(List<SerialData.Ship.ShipFloor> floors)
    {
        foreach (SerialData.Ship.ShipFloor floor in floors)
        {
            CreateCharacter(floor.Characters);
            CreateMapObj(floor.MapObjs);
			CreateDeco(floor.DecoObjs);
        }
    }
	/// <summary>
	/// A mast that fails AddMast goes back to the pool. Its yards are still created, and they
	/// attach only if they cross some other mast.
	/// </summary>
	public void CreateMast(List<SerialData.Ship.ShipMast> masts)
    {
        foreach (SerialData.Ship.ShipMast mast in masts)
        {
			ShipObject m = ShipObject.CreateMastYard(mast.talbeID, new Vector2(mast.posx, mast.posy), 1000);
            if (m != null && AddMast(m) == false)
                ShipObjectPool.Instance.Dealloc(m.gameObject, 0.0f);

            CreateYardTemp(mast.Yards);
		}
	}
	/// <summary>
	/// When one yard fails to attach, it and its contents are skipped, and the remaining yards are
	/// still created.
	/// </summary>
	public void CreateYardTemp(List<SerialData.Ship.ShipYard> yards, bool isSkyYard = false)
    {
        foreach (SerialData.Ship.ShipYard yard in yards)
        {
			// When CreateMastYard returns null, the loop still goes on to create the yard's
			// characters, map objects and decorations.
			ShipObject m = ShipObject.CreateMastYard(yard.yardTableID, new Vector2(yard.posx, yard.posy), 1000);
            if (m != null)
            {
                if (isSkyYard == false)
                {
                    if (AddYard(m) == false)
                    {
                        ShipObjectPool.Instance.Dealloc(m.gameObject, 0.0f);
                        continue;
                    }
                }
                else
                {
                    AddSkyYard(m);
                }
            }

            CreateCharacter(yard.Characters);
            CreateMapObj(yard.MapObjs);
			CreateDeco(yard.DecoObjs);
        }

	}


	/// <summary>
	/// Deserializes a SerialData.Ship from the map bundle by file name.
	/// </summary>
	public static SerialData.Ship LoadShipMap(string shipFileName)
    {
		return ResourceManagerNew.Instance.Deserailize<SerialData.Ship>("data_map.unity3d", shipFileName );
	}

    /// <summary>
    /// Rejects a candidate spot that is closer than 1.5 units to the cannon marker, or to any
    /// preset character on the top level, on floors or on mast yards. Sky yard characters are not
    /// checked. The cannon's local position is compared with the hit point, which the caller
    /// computes with the ShipMap at the origin.
    /// </summary>
    private bool NearCharacterCheck(Vector2 outPos, Schema.Data.Preset ship)
    {
        float checkLen = 1.5f;

        Vector2 cannonPos = CannonPosition.transform.localPosition;
        Vector2 dir = cannonPos - outPos;
		float dist = dir.magnitude;
        if (dist < checkLen)
        {
            return false;
        }

        foreach (Schema.Data.Preset.ShipChracter chr in ship.Characters)
        {
            Vector2 chrPos = new Vector2(chr.posx, chr.posy);
            Vector2 dir1 = chrPos - outPos;
            float dist1 = dir1.magnitude;
            if (dist1 < checkLen)
            {
                return false;
            }
        }

        foreach (Schema.Data.Preset.ShipFloor floor in ship.Floors)
        {
            foreach (Schema.Data.Preset.ShipChracter chr in floor.Characters)
            {
                Vector2 chrPos = new Vector2(chr.posx, chr.posy);
                Vector2 dir1 = chrPos - outPos;
                float dist1 = dir1.magnitude;
                if (dist1 < checkLen)
                {
                    return false;
                }
            }
        }

        foreach (Schema.Data.Preset.ShipMast mast in ship.Masts)
        {
            foreach (Schema.Data.Preset.ShipYard yard in mast.Yards)
            {
                foreach (Schema.Data.Preset.ShipChracter chr in yard.Characters)
                {
                    Vector2 chrPos = new Vector2(chr.posx, chr.posy);
                    Vector2 dir1 = chrPos - outPos;
                    float dist1 = dir1.magnitude;
                    if (dist1 < checkLen)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }    


        /// <summary>
        /// Sweeps vertical probes from y-100 to y+100 every 3.5 units across ±40% of the object's
        /// length, centered on the ShipMap's x. Length 20 gives probes at x = -8, -4.5, -1, 2.5 and
        /// 6. Each hit that passes NearCharacterCheck is stored relative to the ShipMap position.
        /// </summary>
        public void SmartCharacterInShipObject(ref List<Vector2> posList, ShipObject shipObj, Schema.Data.Preset ship)
    {
        float characterSize = 3.5f;
        
        float len = shipObj.GetLength() * 0.4f;
        
        for(float x = -len;x < len;x += characterSize)
        {
            Vector3 posS = new Vector3(x,-100.0f,0) + transform.position;
            Vector3 posE = new Vector3(x, 100.0f, 0) + transform.position;
            
            Vector2 outPos = new Vector2();
            
            if (shipObj.NaviLine.GetInteraction(posS, posE, ref outPos))
            {
                // 선원제안
                if (false == NearCharacterCheck(outPos, ship))
                    continue;

                Vector2 tempPos = new Vector2();
                tempPos.x = outPos.x - transform.position.x;
                tempPos.y = outPos.y - transform.position.y;
                posList.Add(tempPos);

            }
        }
    }

    /// <summary>
    /// Collects boarding spots from the hull, floors and mast yards, with scale and position reset
    /// so the probes run in unmirrored origin space, and restores both afterwards. It returns false
    /// for a missing ship table or when the boarded count already reaches PiratesLimit. Otherwise
    /// it boards the given characters and returns true.
    /// </summary>
    public bool GenerateSmartCharacterBoardingPos(ref Schema.Data.Preset ship, List<Schema.Data.Character> charList)
    {
        shipPreset = ship;
        autoboardingCharPosList = charList;

        Vector3 tempscale = transform.localScale;
        transform.localScale = Vector3.one;
        Vector3 temppos = transform.localPosition;
        transform.localPosition = Vector3.zero;
       

        if (null == ship)
            return false;

		Metadata.Ship shipTable = TableDataManager.GetMetadata<Metadata.Ship>( ship.Id );
        if ( shipTable == null ) {
            return false;
        }



        possiblePosList.Clear();
        SmartCharacterInShipObject(ref possiblePosList, GetBaseShip(), ship);
        foreach(ShipObject floor in GetBaseShip().FloorShipObj)
        {
            SmartCharacterInShipObject(ref possiblePosList, floor, ship);
        }

        foreach (ShipObject mast in listMast)
        {
            foreach(ShipObject yard in mast.childYard) {
                SmartCharacterInShipObject(ref possiblePosList, yard, ship);
            }
        }

        transform.localScale = tempscale;
        transform.localPosition = temppos;


        if (shipTable.PiratesLimit <= UserDataManager.Instance.BoardingCharacterDatas.Count)
            return false;

        OnAutoBoarding();

        return true;
    }

    /// <summary>
    /// Gives each character a random unused spot until the boarded count plus the new ones reaches
    /// PiratesLimit, or no spots remain. With a limit of 10 and 8 already boarded, two are added.
    /// Each used spot is removed, so no two characters share one. It then sends a save message
    /// carrying ShipDeployData for the selected preset slot.
    /// </summary>
    public void OnAutoBoarding()
    {
		Metadata.Ship shipTable = TableDataManager.GetMetadata<Metadata.Ship>( shipPreset.Id );

        int count = 0;
        // create new Data
        foreach (Schema.Data.Character chr in autoboardingCharPosList)
        {
			if (shipTable.PiratesLimit <= UserDataManager.Instance.BoardingCharacterDatas.Count + count)
                break;

            int listCount = possiblePosList.Count;

            if (listCount <= 0)
                break;

            // The upper bound of the integer Range is exclusive, so the index always falls inside
            // possiblePosList.
            int posIndex = UnityEngine.Random.Range(0, listCount);

            Schema.Data.Preset.ShipChracter ret = new Schema.Data.Preset.ShipChracter();
            ret.uid = chr.UID;
            ret.posx = possiblePosList[posIndex].x;
            ret.posy = possiblePosList[posIndex].y + 0.2f; // y축 조정(탐정이 선착 맞음)
            ret.tableID = chr.Id;

            shipPreset.Characters.Add(ret);
            ++count;

            possiblePosList.Remove(possiblePosList[posIndex]);
        }


        Message.Module.Port.SaveShip message   =   new Message.Module.Port.SaveShip();
        message.Preset = UserDataManager.Instance.ShipDeployData;
        message.Preset.Slot   =   UserDataManager.Instance.SelectedPresetSlot;
        message.SelectSlot =   UserDataManager.Instance.SelectedPresetSlot;

		Galrolio.Network.Write<Message.Module.Port.SaveShip>( message, true );
        
    }


    /// <summary>
    /// Uses the same sweep as SmartCharacterInShipObject but every 1.5 units, with no proximity
    /// filter, and keeps world coordinates. Length 10 gives probes at x = -4, -2.5, -1, 0.5, 2 and
    /// 3.5.
    /// </summary>
    private void SmartSpaceInShipObject(ref List<Vector2> posList, ShipObject shipObj)
    {        
        float charSize = 1.5f;
        float len      = shipObj.GetLength() * 0.4f;

        for (float x = -len; x < len; x += charSize)
        {
            var posS = new Vector3(x, -100.0f, 0) + transform.position;
            var posE = new Vector3(x, 100.0f, 0)   + transform.position;

            var outPos = new Vector2();

            if (shipObj.NaviLine.GetInteraction(posS, posE, ref outPos))
            {
                Vector2 tempPos = new Vector2();
                tempPos.x = outPos.x;
                tempPos.y = outPos.y;
                posList.Add(tempPos);
            }
        }
    }


    /// <summary>
    /// Returns the free-space grid over the hull, floors and mast yards, using the ShipMap's
    /// current transform without resetting it.
    /// </summary>
    public List<Vector2> SmartSpaceShipPos()
    {
        var posList = new List<Vector2>();
         posList.Clear();


        SmartSpaceInShipObject(ref posList, GetBaseShip());

        foreach (ShipObject floor in GetBaseShip().FloorShipObj)
        {
			SmartSpaceInShipObject(ref posList, floor);
        }

        foreach (ShipObject mast in listMast)
        {
            foreach (ShipObject yard in mast.childYard)
            {
				SmartSpaceInShipObject(ref posList, yard);
            }
        }

        return posList;
    }

	/// <summary>
	/// Converts a server preset into serial data. The map type is always Battle. Characters with
	/// uid 0 are dropped by ConvertCharacterToSerial, and a missing sky yard list becomes an empty
	/// one.
	/// </summary>
	public static SerialData.Ship ConvertShipServerToSerialData( Schema.Data.Preset serverData ) {
		SerialData.Ship data = new SerialData.Ship();

		data.Id					= serverData.Id;
		data.Theme				= serverData.Theme;
		data.CaptainUID			= serverData.CaptainUID;
		data.mapType			= MapType.Battle;
		
		ConvertCharacterToSerial(serverData.Characters,	ref data.Characters);
		ConvertMapObjectToSerial(serverData.MapObjs,	ref data.MapObjs);
		ConvertDecoToSerial		(serverData.ShipDecos,	ref data.DecoObjs);
		ConvertFloorToSerial	(serverData.Floors,		ref data.Floors);
		ConvertMastToSerial		(serverData.Masts,		ref data.Masts);

        ConvertYardToSerial(serverData.SkyYards, ref data.SkyYards);
		

		return data;
	}
    
    static void ConvertYardToSerial(List<Schema.Data.Preset.ShipYard> serverYard, ref List<SerialData.Ship.ShipYard> serialYard)
    {
        // A null input is treated as empty, so the output list is never null.
        if (serverYard == null)
            serverYard = new List<Schema.Data.Preset.ShipYard>();

        serialYard = new List<SerialData.Ship.ShipYard>();
        foreach (Schema.Data.Preset.ShipYard serialData in serverYard)
        {
            SerialData.Ship.ShipYard shipYard = new SerialData.Ship.ShipYard();
            shipYard.yardTableID		= serialData.yardTableID;
            shipYard.posx				= serialData.posx;
            shipYard.posy				= serialData.posy;

            ConvertCharacterToSerial(serialData.Characters,		ref shipYard.Characters);
            ConvertMapObjectToSerial(serialData.MapObjs,		ref shipYard.MapObjs);
            ConvertDecoToSerial     (serialData.ShipDecos,   ref shipYard.DecoObjs);

            serialYard.Add(shipYard);
        }
    }

    static void ConvertMastToSerial(List<Schema.Data.Preset.ShipMast> serverMast, ref List<SerialData.Ship.ShipMast> serialMast)
    {
        serialMast = new List<SerialData.Ship.ShipMast>();
        foreach (Schema.Data.Preset.ShipMast serialData in serverMast)
        {
            SerialData.Ship.ShipMast mast = new SerialData.Ship.ShipMast();
            mast.talbeID			=	serialData.talbeID;
            mast.posx				=	serialData.posx;
            mast.posy				=	serialData.posy;

            ConvertYardToSerial(serialData.Yards, ref mast.Yards);
            serialMast.Add(mast);
        }
    }

    static void ConvertFloorToSerial(List<Schema.Data.Preset.ShipFloor> serverFloor, ref List<SerialData.Ship.ShipFloor> serialFloor)
    {
        serialFloor = new List<SerialData.Ship.ShipFloor>();
        foreach (Schema.Data.Preset.ShipFloor serialData in serverFloor)
        {
            SerialData.Ship.ShipFloor floor = new SerialData.Ship.ShipFloor();

            ConvertCharacterToSerial(serialData.Characters,	ref floor.Characters);
            ConvertMapObjectToSerial(serialData.MapObjs,	ref floor.MapObjs);
            ConvertDecoToSerial     (serialData.ShipDecos,  ref floor.DecoObjs);
            serialFloor.Add(floor);
        }
    }

    static void ConvertCharacterToSerial(List<Schema.Data.Preset.ShipChracter> serverCharacter, ref List<SerialData.Ship.ShipChracter> serialCharacter)
    {
        serialCharacter = new List<SerialData.Ship.ShipChracter>();
        foreach (Schema.Data.Preset.ShipChracter serialData in serverCharacter)
        {
            // Only characters with a user uid are carried into serial form.
            if ( serialData.uid == 0 ) {
                continue;
            }

            SerialData.Ship.ShipChracter character	= new SerialData.Ship.ShipChracter();
            character.lv			= serialData.lv;
            character.posx			= serialData.posx;
            character.posy			= serialData.posy;
            character.tableID		= serialData.tableID;
            character.uid			= serialData.uid;
            serialCharacter.Add(character);
        }
    }

    static void ConvertMapObjectToSerial(List<Schema.Data.Preset.ShipMapObj> serverMapObject, ref List<SerialData.Ship.ShipMapObj> serialMapObject)
    {
        serialMapObject = new List<SerialData.Ship.ShipMapObj>();
        foreach (Schema.Data.Preset.ShipMapObj serialData in serverMapObject)
        {
            SerialData.Ship.ShipMapObj mapObj = new SerialData.Ship.ShipMapObj();
            mapObj.posx				= serialData.posx;
            mapObj.posy				= serialData.posy;
            mapObj.rot				= serialData.rot;
            mapObj.reverse			= serialData.reverse;
            mapObj.tableID			= serialData.tableID;
            mapObj.num              = serialData.num;
            mapObj.lv               = serialData.lv;
            serialMapObject.Add(mapObj);
        }
    }

	static void ConvertDecoToSerial(List<Schema.Data.Preset.ShipDeco> serverDeco, ref List<SerialData.Ship.ShipDeco> serialDeco)
	{
		serialDeco = new List<SerialData.Ship.ShipDeco>();
		foreach (Schema.Data.Preset.ShipDeco serialData in serverDeco)
		{
			SerialData.Ship.ShipDeco mapObj = new SerialData.Ship.ShipDeco();
			mapObj.posx				= serialData.posx;
			mapObj.posy				= serialData.posy;
			mapObj.tableID			= serialData.table;
			serialDeco.Add(mapObj);
		}
	}



	/// <summary>
	/// Converts serial data into a server preset. The converters append into the lists the new
	/// Preset already holds. The map type is not carried over. AllCharacters is rebuilt from user
	/// data at the end.
	/// </summary>
	public static Schema.Data.Preset ConvertShipSerialDataToServer( SerialData.Ship serialData ) {
		Schema.Data.Preset data = new Schema.Data.Preset();

		data.Id					= serialData.Id;
		data.Theme				= serialData.Theme;
		data.CaptainUID			= serialData.CaptainUID;
		
		ConvertCharacterToServer(serialData.Characters,	data.Characters);
		ConvertMapObjectToServer(serialData.MapObjs,	data.MapObjs);
		ConvertDecoToServer     (serialData.DecoObjs,   data.ShipDecos);
		ConvertFloorToServer(serialData.Floors,			data.Floors);
		ConvertMastToServer(serialData.Masts,			data.Masts);

        ConvertYardToServer(serialData.SkyYards, data.SkyYards);

		SettingAllCharacter(data);
		return	 data;
	}
	/// <summary>
	/// Fills AllCharacters with the user's schema data for every character on the top level,
	/// floors, mast yards and sky yards. UIDs without user data, including 0, are skipped.
	/// </summary>
	private static void SettingAllCharacter(Schema.Data.Preset preset) {
		preset.AllCharacters.Clear();
        foreach (Schema.Data.Preset.ShipChracter character in preset.Characters)
        {
            SchemaDataMatch<Schema.Data.Character, Data.Card> findData = UserDataManager.Instance.GetCharacterData(character.uid);
			if ( findData == null ) {
				continue;
			}
			preset.AllCharacters.Add(findData.SchemaData);
		}
		foreach (Schema.Data.Preset.ShipFloor floor in preset.Floors)
        {
			foreach (Schema.Data.Preset.ShipChracter character in floor.Characters)
            {
                SchemaDataMatch<Schema.Data.Character, Data.Card> findData = UserDataManager.Instance.GetCharacterData(character.uid);
				if ( findData == null ) {
					continue;
				}
				preset.AllCharacters.Add(findData.SchemaData);
			}
			
		}
		foreach (Schema.Data.Preset.ShipMast mast in preset.Masts)
        {
			foreach (Schema.Data.Preset.ShipYard yard in mast.Yards)
            {
				foreach (Schema.Data.Preset.ShipChracter character in yard.Characters)
                {
                    SchemaDataMatch<Schema.Data.Character, Data.Card> findData = UserDataManager.Instance.GetCharacterData(character.uid);
					if ( findData == null ) {
						continue;
					}
					preset.AllCharacters.Add(findData.SchemaData);
				}
				
			}
		}
        foreach (Schema.Data.Preset.ShipYard yard in preset.SkyYards)
        {
            foreach (Schema.Data.Preset.ShipChracter character in yard.Characters)
            {
                SchemaDataMatch<Schema.Data.Character, Data.Card> findData = UserDataManager.Instance.GetCharacterData(character.uid);
                if ( findData == null ) {
                    continue;
                }
                preset.AllCharacters.Add(findData.SchemaData);
            }

        }
	}

    static void ConvertYardToServer(List<SerialData.Ship.ShipYard> serialYard, List<Schema.Data.Preset.ShipYard> serverYard)
    {
        // A null input is treated as empty, and nothing is appended.
        if (serialYard == null)
            serialYard = new List<SerialData.Ship.ShipYard>();

        foreach (SerialData.Ship.ShipYard serialData in serialYard)
        {
            Schema.Data.Preset.ShipYard shipYard = new Schema.Data.Preset.ShipYard();
            shipYard.yardTableID		= serialData.yardTableID;
            shipYard.posx				= serialData.posx;
            shipYard.posy				= serialData.posy;
            
            ConvertCharacterToServer(serialData.Characters ,	shipYard.Characters);
            ConvertMapObjectToServer(serialData.MapObjs,	shipYard.MapObjs);
            ConvertDecoToServer     (serialData.DecoObjs,   shipYard.ShipDecos);
            serverYard.Add(shipYard);
        }
    }

    static void ConvertMastToServer(List<SerialData.Ship.ShipMast> serialMast, List<Schema.Data.Preset.ShipMast> serverMast)
    {
        foreach(SerialData.Ship.ShipMast serialData in serialMast)
        {
            Schema.Data.Preset.ShipMast mast = new Schema.Data.Preset.ShipMast();
            mast.talbeID			=	serialData.talbeID;
            mast.posx				=	serialData.posx;
            mast.posy				=	serialData.posy;

            ConvertYardToServer(serialData.Yards, mast.Yards);

            serverMast.Add(mast);
        }
    }

    static void ConvertFloorToServer(List<SerialData.Ship.ShipFloor> serialFloor, List<Schema.Data.Preset.ShipFloor> serverFloor)
    {
        foreach (SerialData.Ship.ShipFloor serialData in serialFloor)
        {
            Schema.Data.Preset.ShipFloor floor = new Schema.Data.Preset.ShipFloor();

            ConvertCharacterToServer(serialData.Characters, floor.Characters);
            ConvertMapObjectToServer(serialData.MapObjs, floor.MapObjs);
            ConvertDecoToServer     (serialData.DecoObjs, floor.ShipDecos);
            serverFloor.Add(floor);
        }
    }

    static void ConvertCharacterToServer(List<SerialData.Ship.ShipChracter> serialCharacter, List<Schema.Data.Preset.ShipChracter> serverCharacter)
    {
        // Unlike ConvertCharacterToSerial, this keeps characters with uid 0.
        foreach (SerialData.Ship.ShipChracter serialData in serialCharacter)
        {
            Schema.Data.Preset.ShipChracter character = new Schema.Data.Preset.ShipChracter();
            character.lv			= serialData.lv;
            character.posx			= serialData.posx;
            character.posy			= serialData.posy;
            character.tableID		= serialData.tableID;
            character.uid			= serialData.uid;
            serverCharacter.Add(character);
        }
    }

    static void ConvertMapObjectToServer(List<SerialData.Ship.ShipMapObj> serialMapObject, List<Schema.Data.Preset.ShipMapObj> serverMapObject)
    {
        foreach (SerialData.Ship.ShipMapObj serialData in serialMapObject)
        {
            Schema.Data.Preset.ShipMapObj mapObj = new Schema.Data.Preset.ShipMapObj();
            mapObj.posx				= serialData.posx;
            mapObj.posy				= serialData.posy;
            mapObj.tableID			= serialData.tableID;
            mapObj.num              = serialData.num;
            mapObj.rot				= serialData.rot;
            mapObj.reverse			= serialData.reverse;
            // The level comes from the user's current trap level for the table id, not from the
            // serialized lv.
            int lv = UserDataManager.Instance.GetTrapLv(mapObj.tableID);
            mapObj.lv = lv;
            serverMapObject.Add(mapObj);
        }
    }

	static void ConvertDecoToServer(List<SerialData.Ship.ShipDeco> serialDeco, List<Schema.Data.Preset.ShipDeco> serverDeco)
	{
		if ( serialDeco == null ) {
			return;
		}
		foreach (SerialData.Ship.ShipDeco serialData in serialDeco)
		{
			Schema.Data.Preset.ShipDeco mapObj = new Schema.Data.Preset.ShipDeco();
			mapObj.posx				= serialData.posx;
			mapObj.posy				= serialData.posy;
			mapObj.table			= serialData.tableID;
			serverDeco.Add(mapObj);
		}
	}




	/// <summary>
	/// Captures the live layout: hull table id, theme, map type and captain. Contents come from the
	/// ShipObject child lists at their world positions, in order: hull contents, floors in hull
	/// order, masts with their yards, then sky yards.
	/// </summary>
	public SerialData.Ship ShipSerialize()
	{
		SerialData.Ship data = new SerialData.Ship();

		data.Id					= baseShipTable;
		data.Theme				= themaID;
		data.mapType			= mapType;
        data.CaptainUID			= CaptainUID;

        SaveCharacter(ref data.Characters, shipBase);
        SaveMapObj(ref data.MapObjs, shipBase);
		SaveDeco(ref data.DecoObjs, shipBase);
		
        SaveFloor(ref data.Floors);
		SaveMast(ref data.Masts);

        SaveYard(ref data.SkyYards, ref listSkyYard);

		return data;
	}
	public void SaveShipMap(string name)
    {
		SerialData.Ship data = ShipSerialize();		

        // The file is written beneath Application.dataPath as name plus ".txt".
        string filePath = Application.dataPath + "/BundleResources/Data/Map/" + name + ".txt";
        BinaryFile.Save(filePath, data);
    }

	/// <summary>
	/// Serializes the live layout and then converts it, so map object levels come from the user's
	/// trap levels.
	/// </summary>
	public Schema.Data.Preset SaveShipNetwork()
	{
		SerialData.Ship data = ShipSerialize();

		
		Schema.Data.Preset p = ConvertShipSerialDataToServer( data );
		return p;
	}

	/// <summary>
	/// uid stays at its default when the character has no schema data. The level comes from the
	/// character's Data.
	/// </summary>
	private void SaveCharacter(ref List<SerialData.Ship.ShipChracter> serialDatas, ShipObject ship) {
		serialDatas = new List<SerialData.Ship.ShipChracter>();
		
		foreach (Character c in ship.childCharcter)
        {
			SerialData.Ship.ShipChracter character = new SerialData.Ship.ShipChracter();
			character.tableID = c.metadata.Id;
			Vector2 pos = c.GetWorldPos();
			character.posx = pos.x;
			character.posy = pos.y;
			if (c.schemaData != null)
			{
				character.uid = c.schemaData.UID;
			}
            character.lv = c.Data.Level;
			serialDatas.Add(character);
		}
	}

	private void SaveMapObj(ref List<SerialData.Ship.ShipMapObj> serialDatas, ShipObject ship) {
        serialDatas = new List<SerialData.Ship.ShipMapObj>();

		foreach (MapObject m in ship.childMapObj)
        {
			SerialData.Ship.ShipMapObj mapObject = new SerialData.Ship.ShipMapObj();
			mapObject.tableID = m.Metadata.Id;
			Vector2 pos = m.GetWorldPos();
			mapObject.posx = pos.x;
			mapObject.posy = pos.y;
            mapObject.num = m.GetMapObjNumber();
            mapObject.rot = m.transform.localRotation.eulerAngles.z;
            mapObject.reverse = false;
            // A negative local x scale is saved as reverse, matching how CreateMapObj applies
            // reverse with a scale of -1.
            if (m.transform.localScale.x < 0.0f)
            {
                mapObject.reverse = true;
            }

			serialDatas.Add(mapObject);
		}
	}

	private void SaveDeco(ref List<SerialData.Ship.ShipDeco> serialDatas, ShipObject ship)
	{
		serialDatas	=	new List<SerialData.Ship.ShipDeco> ();
		foreach ( DecoObject d in ship.childDeco )
		{
			SerialData.Ship.ShipDeco	deco = new SerialData.Ship.ShipDeco();
			deco.tableID	=	d.Metadata.Id;
			Vector2 pos		=	d.GetWorldPos();
			deco.posx		=	pos.x;
			deco.posy		=	pos.y;
			serialDatas.Add(deco);
		}
		
	}

	private void SaveFloor(ref List<SerialData.Ship.ShipFloor> serialDatas) 
	{
		serialDatas = new List<SerialData.Ship.ShipFloor>();
        foreach (ShipObject floor in shipBase.FloorShipObj)
        {
			SerialData.Ship.ShipFloor	saveFloor	=	new SerialData.Ship.ShipFloor();
			SaveCharacter(ref saveFloor.Characters, floor);
			SaveMapObj(ref saveFloor.MapObjs, floor);
			SaveDeco(ref saveFloor.DecoObjs, floor);

			serialDatas.Add(saveFloor);
		}
	}
	private void SaveMast(ref List<SerialData.Ship.ShipMast> serialDatas) {
		serialDatas = new List<SerialData.Ship.ShipMast>();
		int mastCount	= listMast.Count;
		foreach ( ShipObject mast in listMast ) {
			SerialData.Ship.ShipMast	saveMast	=	new SerialData.Ship.ShipMast();
			saveMast.talbeID		=	mast.GetTableID();
			Vector2 pos				=	mast.GetWorldPos ();
			saveMast.posx			=	pos.x;
			saveMast.posy			=	pos.y;

			SaveYard(ref saveMast.Yards, ref mast.childYard);

			serialDatas.Add(saveMast);
		
		}
	}
	private void SaveYard(ref List<SerialData.Ship.ShipYard> serialDatas, ref List<ShipObject> Yards)
    {
        serialDatas = new List<SerialData.Ship.ShipYard>();
		foreach (ShipObject yard in Yards)
        {
            SerialData.Ship.ShipYard saveYard  =   new SerialData.Ship.ShipYard();

			saveYard.yardTableID		=	yard.GetTableID();
			Vector2 pos					=	yard.GetWorldPos();
			saveYard.posx				=	pos.x;
			saveYard.posy				=	pos.y;

			SaveCharacter(ref saveYard.Characters, yard);
			SaveMapObj(ref saveYard.MapObjs, yard);
			SaveDeco(ref saveYard.DecoObjs, yard);

			serialDatas.Add(saveYard);
			
		}
    }

	/// <summary>
	/// Adds each character's display attack and HP into the caller's Atk and Def without resetting
	/// them first. It returns the card with the largest attack plus HP across the top level, floors
	/// and mast yards, and sky yards are not included. Ties keep the earlier card. Cards with
	/// attack 100 and HP 200 and with attack 150 and HP 120 give sums of 300 and 270, so the first
	/// stays on top, with Atk = 250 and Def = 320.
	/// </summary>
	public static Card GetAtkDefSumNTopCharacterShip(Schema.Data.Preset serverData, ref float Atk, ref float Def) {

		Card result		=	null;
		Card temp		=	null;


		temp	=	GetAtkDefCharacter(serverData.Characters, ref Atk, ref Def);
		result	=	temp;
		
		temp	=	GetAtkDefFloor(serverData.Floors, ref Atk, ref Def);
		if ( result == null ) {
			result = temp;
		}
		else {
			if ( temp != null ) {
				if ( (temp.GetDisplayAttack() + temp.GetDisplayHP()) > 
				    (result.GetDisplayAttack() + result.GetDisplayHP()) ) {
					result = temp;
				}
			}
			
		}

		temp	=	GetAtkDefMast(serverData.Masts, ref Atk, ref Def);
		if ( result == null ) {
			result = temp;
		}
		else {
			if ( temp != null ) {
				if ( (temp.GetDisplayAttack() + temp.GetDisplayHP()) > 
				    (result.GetDisplayAttack() + result.GetDisplayHP()) ) {
					result = temp;
				}
			}
			
		}
		return	result;
	}

	/// <summary>
	/// Entries with tableID 0 are skipped. Cards are generated from table id and level, so
	/// characters with and without a uid both count. A null card is ignored.
	/// </summary>
	private static Card GetAtkDefCharacter(List<Schema.Data.Preset.ShipChracter> serverCharacter, 
	                                       ref float Atk, ref float Def) {
		Card result = null;
		foreach (Schema.Data.Preset.ShipChracter serialData in serverCharacter)
		{
			if ( serialData.tableID == 0 ) {
				continue;
			}
			Card temp	=	Card.GenerateDataWithSchemaData(serialData.tableID, serialData.lv, 0);
			if ( temp == null ) {
				continue;
			}

			Atk	+=	temp.GetDisplayAttack();
			Def += 	temp.GetDisplayHP();


			if ( result == null || temp.GetDisplayAttack() + temp.GetDisplayHP () > result.GetDisplayAttack() + result.GetDisplayHP() ) {
				result	=	temp;
			}



		}
		return	result;
	}
	
	/// <summary>
	/// Each floor contributes its strongest card, and the strongest of those is returned. The sums
	/// are added through GetAtkDefCharacter.
	/// </summary>
	private static Card GetAtkDefFloor(List<Schema.Data.Preset.ShipFloor> serverFloor, ref float Atk, ref float Def) {
		Card result = null;
		foreach (Schema.Data.Preset.ShipFloor serialData in serverFloor)
		{
			Card temp	=	GetAtkDefCharacter(serialData.Characters, ref Atk, ref Def);
			if ( temp == null ) {
				continue;
			}

			if ( result == null || temp.GetDisplayAttack() + temp.GetDisplayHP () > result.GetDisplayAttack() + result.GetDisplayHP() ) {
				result	=	temp;
			}
			
		}
		return	result;
		
	}

	/// <summary>
	/// Delegates to GetAtkDefYard for each mast and keeps the strongest card any mast yields.
	/// </summary>
	private static Card GetAtkDefMast(List<Schema.Data.Preset.ShipMast> serverMast, 
	                                  ref float Atk, ref float Def) {
		
		Card result = null;
		foreach (Schema.Data.Preset.ShipMast serialData in serverMast)
		{

			Card temp	=	GetAtkDefYard(serialData.Yards, ref Atk, ref Def);
			if ( temp == null ) {
				continue;
			}

			if ( result == null || temp.GetDisplayAttack() + temp.GetDisplayHP () > result.GetDisplayAttack() + result.GetDisplayHP() ) {
				result	=	temp;
			}

		}
		return	result;
	}

	/// <summary>
	/// Each yard's characters go through GetAtkDefCharacter, and the yard with the highest attack
	/// plus HP wins.
	/// </summary>
	private static Card GetAtkDefYard(List<Schema.Data.Preset.ShipYard> serverYard, ref float Atk, ref float Def) {
		
		Card result = null;
		foreach (Schema.Data.Preset.ShipYard serialData in serverYard)
		{
			Card temp	=	GetAtkDefCharacter(serialData.Characters, ref Atk, ref Def);
			if ( temp == null ) {
				continue;
			}

			
			if ( result == null || temp.GetDisplayAttack() + temp.GetDisplayHP () > result.GetDisplayAttack() + result.GetDisplayHP() ) {
				result	=	temp;
			}
		}
		return	result;
		
	}



}
