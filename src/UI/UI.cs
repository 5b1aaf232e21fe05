/*
 * Base class for panels. The defaults are: not stackable, escape allowed only while no stage event
 * is running, and an escape click that does nothing. IsDestroyed is set once by OnDestroy.
 */
using UnityEngine;

namespace UI
{
	[UIManager.UIAtt("UI")]
	public class UI : MonoBehaviour
	{
		public bool IsDestroyed = false;

		public virtual void RefreshUI()
		{		
		}
		
		protected internal virtual void OnDestroy()
		{
			if (IsDestroyed)
			{
				return;
			}

			IsDestroyed = true;
		}
		

		public virtual bool IsStackable()
		{
			return false;
		}

		public virtual bool CanEscape()
		{
			return StageEventManager.Instance.IsRunning == false;
		}		

		public virtual void OnClickEscape()
		{			
		}

		
	}
}
