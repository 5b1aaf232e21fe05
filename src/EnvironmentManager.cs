/*
 * Swaps the scene background among serialized prefabs, keeps lists of near and far materials,
 * holds the current wave information, and drives the alpha of a fade sprite. LoadBackGroundPrefab
 * destroys the previous background and instantiates the new one as a child of this object. The
 * name-based overload first removes the old sprites' materials from the lists. FixedUpdate fades
 * the sprite in toward 0.7 alpha while FadeTime is positive, and fades it back out once FadeTime
 * has run down.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnvironmentManager : MonoBehaviour 
{
	public static EnvironmentManager Instance = null;

	[SerializeField]
	GameObject FreebgPrefab;
	[SerializeField]
	GameObject FogbgPrefab;
	[SerializeField]
	GameObject SunnyPrefab;
	[SerializeField]
	GameObject SunSetPrefab;
	[SerializeField]
	GameObject ColosseumPrefab;
	[SerializeField]
	GameObject GroundPrefab;

	/// <summary>
	/// The background instance currently parented under this object; each load destroys it and
	/// replaces it.
	/// </summary>
	GameObject curBackground = null;

	WaveOptimize curWaveInformation;
	[SerializeField]
	Color EnvColor = Color.white;
	[SerializeField]
	Color EnvColor_Far = Color.white;
	[SerializeField]
	SpriteRenderer Fade = null;
	/// <summary>
	/// SetFadeTime sets this value, and FixedUpdate lowers it by 0.04 per step; a value of 0.4
	/// keeps the fade-in going for about ten fixed steps.
	/// </summary>
	float FadeTime=0;

	public List<Material> MaterialList = new List<Material>();
	public List<Material> MaterialList_Far = new List<Material>();

	public EnvironmentManager()
	{
		Instance = this;
	}

	public void SetDeisreEnvColor(Color desire)
	{
	}

	// Use this for initialization
	void Start () 
	{

	}

	public void Clear()
	{
		MaterialList.Clear();
		MaterialList_Far.Clear();
	}

	public void SetCurWave(WaveOptimize wave)
	{
		curWaveInformation = wave;
	}
	
	public WaveOptimize GetWaveInfotmation()
	{
		return curWaveInformation;
	}

	public void SetCurBackGround(GameObject go)
	{
		curBackground = go;
		MaterialSetting();
	}

	public GameObject GetCurBackGround()
	{
		return curBackground;
	}

	public void MaterialSetting()
	{
	}

	public void LoadBackGroundPrefab(GameObject go)
	{
		// A null prefab falls back to the name-based load with an empty name, which matches no
		// case and picks Sunny or Sunset.
		if( go == null )
		{
			LoadBackGroundPrefab( string.Empty );
			return;
		}
		if( curBackground != null )
		{
			Destroy(curBackground);
		}
		curBackground = Instantiate(go) as GameObject;
		curBackground.transform.parent = this.transform;
		MaterialSetting();
	}

	public void LoadBackGroundPrefab(string prefabName)
	{
		if( curBackground != null )
		{
			// Sprites that carry a FarColor component have their material removed from the far
			// list; all other sprites are removed from the near list.
			SpriteRenderer[] childSprites = curBackground.transform.GetComponentsInChildren<SpriteRenderer> ();
			
			foreach( SpriteRenderer thisSprite in childSprites )
			{
				if( thisSprite.gameObject.GetComponent<FarColor>() != null )
				{
					RemoveMaterial (thisSprite.material, true);
				}
				else
				{
					RemoveMaterial (thisSprite.material, false);
				}
			}
			
			Destroy(curBackground);

		}

		// The name must match one of five fixed strings exactly; any other name, including empty,
		// goes to the random branch.
		if( prefabName.CompareTo("Fog") == 0 )
		{
			curBackground = Instantiate(FogbgPrefab) as GameObject;
		}
		else if( prefabName.CompareTo("Free") == 0 )
		{
			curBackground = Instantiate(FreebgPrefab) as GameObject;
		}
		else if( prefabName.CompareTo("Sunset") == 0 )
		{
			curBackground = Instantiate(SunSetPrefab) as GameObject;
		}
		else if( prefabName.CompareTo("Colosseum") == 0 )
		{
			curBackground = Instantiate(ColosseumPrefab) as GameObject;
		}
		else if( prefabName.CompareTo("Ground") == 0 )
		{
			curBackground = Instantiate(GroundPrefab) as GameObject;
		}
		else
		{
			// Values below 50 give the sunny prefab, and every other value gives the sunset
			// prefab.
			if( Util.Random.IRange(0,100) < 50)
				curBackground = Instantiate(SunnyPrefab) as GameObject;
			else
				curBackground = Instantiate(SunSetPrefab) as GameObject;
		}

		curBackground.transform.parent = this.transform;
		MaterialSetting();
	}


	public static void AddShipMatrial(ShipObject ship)
	{
		if( Instance == null )
		{
			return;
		}


	}
	
	public static void RemoveShipMatrial(ShipMap ship)
	{
		if( Instance == null )
		{
			return;
		}



	}


	public void SetFadeTime(float f)
	{
		FadeTime = f;
	}

	/// <summary>
	/// Running in FixedUpdate ties the fade speed to the fixed physics step rather than to the
	/// frame rate.
	/// </summary>
	void FixedUpdate()
	{
		if(Fade != null)
		{
			if(FadeTime > 0)
			{
				FadeTime-= 0.04f;
				// Alpha rises only while below 0.7, so starting from 0 it stops after 18 steps at
				// about 0.72.
				if(Fade.color.a < 0.7f)
				{
					Color c = Fade.color;
					c.a += 0.04f;
					Fade.color = c;
				}
			}
			else
			{
				if(Fade.color.a > 0)
				{
					Color c = Fade.color;
					c.a -= 0.04f;
					Fade.color = c;
				}
			}
		}
	}

	public void AddMaterial(Material m, bool IsFar = false)
	{
		
		// IsFar selects which list is used, and a material already present is ignored, so each
		// material appears at most once per list.
		if( IsFar == true)
		{
			if( MaterialList_Far.Contains( m ) )
				return;
			
			MaterialList_Far.Add( m );
		}else
		{
			if( MaterialList.Contains( m ))
				return;
			
			MaterialList.Add( m );
		}
	}
	
	public void RemoveMaterial(Material m, bool IsFar = false)
	{
		// Removing a material that the chosen list does not hold is a silent no-op.
		if( IsFar == true)
		{
			if( !MaterialList_Far.Contains( m ) )
				return;
			
			MaterialList_Far.Remove( m );
		}else
		{
			if( !MaterialList.Contains( m ))
				return;
			
			MaterialList.Remove( m );
		}
	}




	public static void S_AddMaterial(Material m, bool IsFar = false)
	{
		if( Instance == null )
			return;
	}


	public static void S_RemoveMaterial(Material m, bool IsFar = false)
	{
		if( Instance == null )
			return;
	}
}
