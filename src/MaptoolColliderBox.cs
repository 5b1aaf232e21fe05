/*
 * Shows or hides a box sprite over one map tool object depending on the scene state. It is shown
 * in edit mode, and in the create modes only when the object's kind matches the kind being
 * created. Character objects also get an extra marker sprite.
 */
using System;

using UnityEngine;
using Scene;
using Data;
using UI;
public class MaptoolColliderBox : MonoBehaviour
{
	private GameObject									Object                                              = null;
	
	[SerializeField]
	private SpriteRenderer                              spreite;
	
	[SerializeField]
	private SpriteRenderer                              spreite_Character;
	
	/// <summary>
	/// Stays MapObject for any object without a Character component.
	/// </summary>
	private MapToolPrepareObj.MapToolObj	type					= MapToolPrepareObj.MapToolObj.MapObject;

	/// <summary>
	/// Hides the marker first, then shows it again only for characters.
	/// </summary>
	public void SetObject(GameObject obj)
	{
		Object = obj;
		spreite_Character.gameObject.SetActive(false);
		Character c = obj.GetComponent<Character>();
		if (c != null)
		{
			type = MapToolPrepareObj.MapToolObj.Character;
			spreite_Character.gameObject.SetActive(true);
		}
	}

	void Update()
	{
		Scene.MapToolScene scene = Scene.MapToolScene.Instance;
		if (scene == null)
			return;
		
		bool isEnable = false;
		if (scene.SceneState == Scene.MapToolScene.SceneStateType.EditMode)
		{
			isEnable = true;
		}
		if (scene.SceneState == Scene.MapToolScene.SceneStateType.CreateEditMode ||
			scene.SceneState == Scene.MapToolScene.SceneStateType.CreateMode)
		{
			if (scene.curCreateType == MapToolScene.CreateType.Character && type == MapToolPrepareObj.MapToolObj.Character)
			{
				isEnable = true;
			}
			else if (scene.curCreateType == MapToolScene.CreateType.MapObject && type == MapToolPrepareObj.MapToolObj.MapObject)
			{
				isEnable = true;
			}
			else if (scene.curCreateType == MapToolScene.CreateType.Deco && type == MapToolPrepareObj.MapToolObj.Deco)
			{
				isEnable = true;
			}
		}

		// Shown boxes get a raised alpha and hidden ones zero alpha. The character marker follows
		// the same state.
		if (isEnable)
		{
			Color color = spreite.color;
			color.a = 255f;
			spreite.color = color;
			if (type == MapToolPrepareObj.MapToolObj.Character)
			{
				spreite_Character.gameObject.SetActive(true);
			}
		}
		else
		{
			Color color = spreite.color;
			color.a = 0;
			spreite.color = color;
			if (type == MapToolPrepareObj.MapToolObj.Character)
			{
				spreite_Character.gameObject.SetActive(false);
			}
		}
	}
}
