/*
 * Material slot that passes clicks to its evolution panel and holds a borrowed selection marker
 * while selected. OnDeselect hides that marker and hands it back so the panel can return it to its
 * pool.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;
using Galrolio;
using Schema;

namespace UI
{
	public class PirateEvolutionSlot_New : UICoinSlot
	{
		public bool IsSelected = false;
		private PirateEvolutionPanel_New panel;

		public Util.SyncPosition selecter;

		public void SetPanel(PirateEvolutionPanel_New panel)
		{
			this.panel = panel;
		}

		public void OnClickSlot()
		{
			if(panel == null)
			{
				return;
			}

			panel.OnSelectCoin(this);
		}

		public void OnSelect(Util.SyncPosition selecter)
		{
			IsSelected = true;
			selecter.gameObject.SetActive(true);
			this.selecter = selecter;
			selecter.Init(gameObject, false);
		}

		public Util.SyncPosition OnDeselect()
		{
			IsSelected = false;
			Util.SyncPosition selecter = this.selecter;
			this.selecter.gameObject.SetActive(false);
			this.selecter = null;
			return selecter;
		}
	}
}
