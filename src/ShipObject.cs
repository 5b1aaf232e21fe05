/*
 * Holds one piece of ship structure as a Unity component: its position, a NaviLine of points, a
 * themed visual instance, and lists of attached yards, characters, map objects and decorations.
 * CreateMastYard takes an instance from ShipObjectPool by config id. ChangeThema then uses that id
 * to pick a themed prefab from MastThemePool and swap it in. The needReconfirm flag is shared by
 * SetNeedReconfirm, ChangeThema (red tint) and ClearAllChild (reset). ClearAllChild hands
 * everything attached back to its pool and recurses into child yards and floor objects.
 */
using UnityEngine;
using System.Collections.Generic;
using Enums;


public class ShipObject : MonoBehaviour
{
    /// <summary>
    /// Starts as Unknown and is changed through SetYardMastType.
    /// </summary>
    public Enums.ShipObj.MastType yardMastType = Enums.ShipObj.MastType.Unknown;
    /// <summary>
    /// When true, ChangeThema tints a newly applied theme translucent red; ClearAllChild sets it
    /// back to false.
    /// </summary>
    bool needReconfirm;
    public NaviLine NaviLine = new NaviLine();
    public List<GameObject> OutSideSprits = new List<GameObject>();
    public GameObject CannonPostion;
    /// <summary>
    /// ClearAllChild recurses into these objects but does not return them to a pool.
    /// </summary>
    public List<ShipObject> FloorShipObj = new List<ShipObject>();
    public List<ShipObject> LadderShipObj = new List<ShipObject>();
    /// <summary>
    /// When non-empty, GetLength measures the X span across these objects' navi points instead of
    /// this object's own line.
    /// </summary>
    public List<ShipObject> CollideShipObj = new List<ShipObject>();
    /// <summary>
    /// Current theme instance, allocated from MastThemePool and parented under this transform; it
    /// goes back to that pool when replaced or cleared.
    /// </summary>
    public GameObject ThemePrefab;
    /// <summary>
    /// Yards attached through Add; ClearAllChild clears each one and returns it to ShipObjectPool.
    /// </summary>
    public List<ShipObject> childYard = new List<ShipObject>();
    public List<Character> childCharcter = new List<Character>();
    public List<MapObject> childMapObj = new List<MapObject>();
    public List<DecoObject> childDeco = new List<DecoObject>();
    /// <summary>
    /// Config row id set by CreateMastYard; ChangeThema switches on it to choose a prefab.
    /// </summary>
    int talbeID = 0;

    public Vector2 GetWorldPos()
    {
        return transform.position;
    }

    public Vector2 GetPos()
    {
        return transform.localPosition;
    }

    public void SetPos(Vector2 pos)
    {
        transform.localPosition = pos;
    }

    public void SetWorldPos(Vector2 pos)
    {
        transform.position = pos;
    }

    public void SetNeedReconfirm(bool b)
    {
        needReconfirm = b;
    }

    public bool GetNeedReconfirm()
    {
        return needReconfirm;
    }

    public float GetLength()
    {
        // Example: colliding objects with point x values -3, 2 and 5 give 5 - (-3) = 8; y and z
        // values play no part.
        if (CollideShipObj.Count != 0)
        {
            // The bounds start beyond the expected coordinate range so the first point replaces
            // both.
            float minRangeX = 999;
            float maxRangeX = -999;

            for (int i = 0; i < CollideShipObj.Count; ++i)
            {
                ShipObject ship = CollideShipObj[i];
                for (int j = 0; j < ship.NaviLine.Navipoints.Count; ++j)
                {
                    Vector3 point = ship.NaviLine.Navipoints[j];
                    maxRangeX = Mathf.Max(maxRangeX, point.x);
                    minRangeX = Mathf.Min(minRangeX, point.x);
                }
            }

            return maxRangeX - minRangeX;
        }


        int Count = NaviLine.Navipoints.Count;

        if ( Count <= 0 )
            return 0;

        return (NaviLine.Navipoints[0] - NaviLine.Navipoints[Count-1]).magnitude;
    }

    public Vector3 GetFirstNaviPoint()
    {
        int Count = NaviLine.Navipoints.Count;

        // An empty line returns Vector3.zero instead of throwing; GetEndNaviPoint and
        // GetNaviCenterPos do the same.
        if ( Count <= 0 )
            return Vector3.zero;

        return NaviLine.Navipoints[0];
    }

    public Vector3 GetEndNaviPoint()
    {
        int Count = NaviLine.Navipoints.Count;

        if( Count <= 0 )
            return Vector3.zero;

        return NaviLine.Navipoints[Count-1];
    }

    public void SetYardMastType(Enums.ShipObj.MastType type)
    {
        yardMastType = type;
    }

    public Vector3 GetNaviCenterPos()
    {
        int Count = NaviLine.Navipoints.Count;

        if ( Count <= 0 )
            return Vector3.zero;
        // Midpoint of the two end points only, e.g. (0,0,0) and (4,2,0) give (2,1,0); points in
        // between are ignored.
        Vector3 dir = (NaviLine.Navipoints[0] + NaviLine.Navipoints[Count-1]) * 0.5f;
        return dir;
    }

    public int GetTableID()
    {
        return talbeID;
    }

    public void SetTableID(int id)
    {
        talbeID = id;
    }

    public static ShipObject CreateMastYard( int id, Vector3 pos, int themaId = 1000 )
    {
        Metadata.MastConfig meta_MastConfig;

        meta_MastConfig = TableDataManager.GetMetadata<Metadata.MastConfig>(id);

        // An unknown id yields null without touching any pool.
        if (meta_MastConfig == null)
        {
            return null;
        }

        Transform trans;
        trans = ShipObjectPool.Instance.Alloc(meta_MastConfig.Prefab);

        ShipObject mast;
        mast = trans.gameObject.GetComponent<ShipObject>();

        // The table id must be set before ChangeThema, because ChangeThema picks the themed prefab
        // from it.
        mast.SetTableID( id );
        mast.transform.localPosition = pos;

        mast.ChangeThema( themaId );


        return mast;
    }

    public void ChangeThema( int id )
    {
        Metadata.MastTheme theme = TableDataManager.GetMetadata<Metadata.MastTheme>( id );
        
        if ( theme == null )
        {
            // A missing theme row falls back to row 1001.
            theme = TableDataManager.GetMetadata<Metadata.MastTheme>( 1001 );
        }


        GameObject obj = null;

        // Ids 1 to 10 map to the mast, yard and flag-yard prefabs; any other id leaves obj null,
        // so the current theme stays as it is.
        switch ( GetTableID() )
        {
        case 1:  obj = theme.Mast_ShortPrefab; break;
        case 2:  obj = theme.Mast_MiddlePrefab; break;
        case 3:  obj = theme.Mast_LargePrefab; break;
        case 4:  obj = theme.Mast_WatchTowerPrefab; break;
        case 5:  obj = theme.Yard_ShortPrefab; break;
        case 6:  obj = theme.Yard_MiddlePrefab; break;
        case 7:  obj = theme.Yard_LargePrefab; break;
        case 8:  obj = theme.FlagYard_ShortPrefab; break;
        case 9:  obj = theme.FlagYard_MiddlePrefab; break;
        case 10: obj = theme.FlagYard_LargePrefab; break;
        default:
        break;
        }

        if ( obj != null )
        {
            // The new instance is allocated before the old one is released, so a failed allocation
            // keeps the existing theme.
            Transform trans = MastThemePool.Instance.Alloc( obj );

            if (trans != null)
            {
                if ( ThemePrefab != null )
                {
                    // The old instance is reset to white before pooling so a reconfirm tint does
                    // not carry over to its next use.
                    ChangeThemeColor( Color.white );
                    MastThemePool.Instance.Dealloc(ThemePrefab, 0);
                }
                
                ThemePrefab = trans.gameObject;
                
                ThemePrefab.transform.parent = transform;
                // Copies the prefab's own local offset, so the instance sits under this object at
                // the same offset the prefab has.
                ThemePrefab.transform.localPosition = obj.transform.localPosition;
                
                if ( needReconfirm )
                {
                    Color color = Color.red;
                    color.r = 1;
                    // Translucent red with alpha 0.4 marks an object that needs reconfirming.
                    color.a = 0.4f;
                    
                    ChangeThemeColor( color );
                }
            }
        }


    }

    void Start()
    {
        // Gives the NaviLine a reference back to the object that owns it.
        NaviLine.Me = this;
    }

    public void ChangeThemeColor(Color c)
    {
        if (ThemePrefab == null)
            return;
        // Tints every sprite under the theme instance, including nested ones; with no theme there
        // is nothing to tint.
        SpriteRenderer[] objs = ThemePrefab.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < objs.Length; ++i)
        {
            objs[i].color = c;
        }
    }

    public void ClearAllChild()
    {
        needReconfirm = false;
        ChangeThemeColor( Color.white );

        // Restores full opacity on each child sprite's material colour and keeps its RGB.
        SpriteRenderer[] objs = transform.GetComponentsInChildren<SpriteRenderer>();  
        for (int i = 0; i < objs.Length; ++i)
        {
            Color tmpColor = objs[i].material.GetColor("_Color");
            tmpColor.a = 1;
            objs[i].material.SetColor("_Color", tmpColor);
        }

        if ( ThemePrefab != null )
        {
            MastThemePool.Instance.Dealloc(ThemePrefab, 0);
            ThemePrefab = null;
        }

        // Each yard is cleared recursively before it goes back to ShipObjectPool, so its own
        // children are released first.
        foreach( ShipObject yard in childYard )
        {
            yard.ClearAllChild();
            ShipObjectPool.Instance.Dealloc(yard.gameObject, 0);
        }

        childYard.Clear();

        foreach( Character target in childCharcter)
        {
            // Characters are destroyed rather than pooled.
            target.Destroy();
        }

        childCharcter.Clear();

        foreach ( MapObject child in childMapObj )
        {
            // Map objects and decorations both go back to ShipPool.
            ShipPool.Instance.Dealloc( child.gameObject, 0 );
        }

        childMapObj.Clear();

        foreach ( DecoObject deco in childDeco )
        {
            ShipPool.Instance.Dealloc( deco.gameObject, 0 );
        }

        childDeco.Clear();

        foreach( ShipObject ship in FloorShipObj )
        {
            ship.ClearAllChild();
        }
    }

    /* Children handling */

    public void Add(ShipObject ship)
    {
        // Duplicate adds are ignored; a newly added yard is reparented under this transform.
        if( childYard.Contains( ship ) )
            return;

        childYard.Add( ship );

        ship.transform.parent = transform;
    }

    public bool Remove(ShipObject ship)
    {
        // Returns false when the yard was never added; only the list changes and the transform
        // parent is left as it is.
        if( false == childYard.Contains( ship ) )
            return false;

        childYard.Remove( ship );
        
        return true;
    }

    public void Add(Character ship)
    {
        // Same rule as the yard overload: no duplicates, and the child is reparented here.
        if ( childCharcter.Contains( ship ) )
            return;

        childCharcter.Add( ship );

        ship.transform.parent = transform;
    }

    public void Remove(Character ship)
    {
        // Unlike the yard overload, this returns nothing, so callers cannot tell whether anything
        // was removed.
        if ( false == childCharcter.Contains( ship ) )
            return ;

        childCharcter.Remove( ship );
    }

    public void Add(MapObject ship)
    {
        if ( childMapObj.Contains( ship ) )
            return;

        childMapObj.Add( ship );
        
        ship.transform.parent = transform;
    }

    public void Remove(MapObject ship)
    {
        if ( false == childMapObj.Contains( ship ) )
            return;

        childMapObj.Remove( ship );
    }

    public void Add(DecoObject ship)
    {
        if ( childDeco.Contains( ship ) )
            return;

        childDeco.Add( ship );

        ship.transform.parent = transform;
    }

    public void Remove(DecoObject ship)
    {
        if ( false == childDeco.Contains( ship ) )
            return;

        childDeco.Remove( ship );
    }
    
}
