using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.Communication
{
	/// <summary>
	/// One tab of the communication panel: its buttons on the button row and the states (lists)
	/// they open. Created by the panel with Activator and kept until RemoveTap.
	/// </summary>
	public class Tap
	{
		protected CommunicationPanel mainPanel;

		List<Button> buttons = new List<Button>();
		List<State> states = new List<State>();
		State curState;

		public virtual Metadata.Text GetTapName()
		{
			return null;
		}

		public virtual void Init(CommunicationPanel mainPanel)
		{
			this.mainPanel = mainPanel;
		}

		public virtual void OnClickButton(Button button)
		{
		}

		public virtual void OnScrollChanged(State state, Vector3 value)
		{
		}

		public virtual void OnClickSerch(State state)
		{
		}

		protected Button CreateButton(int tableIndex, bool isEnable, bool fixBtnEnable, Tap tap)
		{
			var button = mainPanel.CreateButton();
			button.Init(tableIndex, isEnable, fixBtnEnable, tap);
			buttons.Add(button);
			return button;
		}

		/// <summary>
		/// Creates the state on first use, hides the one shown before and greys every button but
		/// the one that opened it. onOpen runs on every opening.
		/// </summary>
		protected void TryOpenState(Button button, ref State state, int size, Action onOpen)
		{
			if (state == null)
			{
				state = mainPanel.CreateState(this, size);
				states.Add(state);
			}

			if (curState != null && curState != state)
			{
				curState.gameObject.SetActive(false);
			}
			curState = state;
			curState.gameObject.SetActive(true);

			for (int i = 0; i < buttons.Count; ++i)
			{
				buttons[i].SetBtnEnable(buttons[i] == button);
			}

			if (onOpen != null)
			{
				onOpen();
			}
		}

		public void TryOpenTap()
		{
			for (int i = 0; i < buttons.Count; ++i)
			{
				buttons[i].gameObject.SetActive(true);
			}
			if (curState != null)
			{
				curState.gameObject.SetActive(true);
			}
		}

		public void Close()
		{
			for (int i = 0; i < buttons.Count; ++i)
			{
				buttons[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < states.Count; ++i)
			{
				states[i].gameObject.SetActive(false);
			}
		}

		public void Remove()
		{
			for (int i = 0; i < buttons.Count; ++i)
			{
				GameObject.Destroy(buttons[i].gameObject);
			}
			for (int i = 0; i < states.Count; ++i)
			{
				GameObject.Destroy(states[i].gameObject);
			}
			buttons.Clear();
			states.Clear();
			curState = null;
		}
	}
}
