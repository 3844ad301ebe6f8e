/*
 * Menu navigation over a list of GUIMenuOption items linked by their above, below, left and right
 * references. It keeps one selected option and moves the selection on directional input, skipping
 * locked options. On Accept it fires the option-entered actions for the selected option. Visual
 * state changes go to every GUIMenuOptionBase component on the option's object, and input handling
 * stops once a MessageStartFadeout arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIMenuOptionControl : GUIScreen {
	public int m_defaultSelectionIndex;
	public List<GUIMenuOption> m_menuOptions = new List<GUIMenuOption>();
	private GUIMenuOption m_selectedOption;
	/// <summary>
	/// Starts as a no-op, so entering an option is valid with no listeners.
	/// </summary>
	private System.Action<GameObject> m_optionEntered = (obj)=>{};

	/// <summary>
	/// Makes OnScreenStart apply the default selection only on the first start after creation, or
	/// after ResetFirstLoadFlag.
	/// </summary>
	private bool m_bFirstLoad = true;
	/// <summary>
	/// Cleared by OnFadeOut; nothing in this class sets it back to true.
	/// </summary>
	private bool m_bInputEnabled = true;

	private void OnEnable () {
		Messenger.Listen(typeof(MessageStartFadeout), OnFadeOut);
	}
	
	private void OnDisable () {
		Messenger.Remove(typeof(MessageStartFadeout), OnFadeOut);
	}

	public void ResetFirstLoadFlag() {
		m_bFirstLoad = true;
	}
	
	public void AddOnOptionEnteredAction(System.Action<GameObject> action) {
		m_optionEntered += action;
	}
	
	public void RemoveOnOptionEnteredAction(System.Action<GameObject> action) {
		m_optionEntered -= action;
	}
	
	public override void OnScreenStart () {
		base.OnScreenStart ();
		
		// base.OnScreenStart runs before this check, so start actions still fire for an empty
		// menu.
		if (m_menuOptions.Count == 0) { return; }
		
		if(m_bFirstLoad) {
			m_bFirstLoad = false;
			SetToDefaultSelection();
		}
	}
	
	public void SetToDefaultSelection() {
		// Snaps every option to its disabled or normal look without tweening, so no old highlight
		// remains before the default is applied.
		for(int i = 0; i < m_menuOptions.Count; i++) {
			if(m_menuOptions[i].locked) {
				SetDisabled(m_menuOptions[i].gameObject, false);
			}
			else {
				SetNormal(m_menuOptions[i].gameObject, false);
			}
		}
		
		// m_defaultSelectionIndex must be below m_menuOptions.Count. A negative value keeps the
		// current selection, which is then re-highlighted if there is one.
		if (m_defaultSelectionIndex >= 0) {
			m_selectedOption = m_menuOptions[m_defaultSelectionIndex];
		}
		if (m_selectedOption != null) {
			SetSelected(m_selectedOption.gameObject, false);
		}
	}
	
	public override void UpdateInput() {
		// With no selected option, or after a fade-out, navigation and Accept are skipped, but
		// registered input actions still run through base.UpdateInput.
		if(m_selectedOption != null && m_bInputEnabled) {
			GUIMenuOption newSelected = null;
			// Only one direction is handled per frame, checked in the order Up, Down, Left, Right,
			// and only when the current option has a neighbour that way.
			if(m_selectedOption.m_above != null && MgrInput.Instance.GetInputDown(InputKey.Up)) {
				newSelected = m_selectedOption.m_above;
				// Locked options are skipped by continuing in the same direction. The walk stops
				// at a null link, which leaves no move, or when it comes back round to the current
				// option in a cycle.
				while (newSelected != null && newSelected.locked) {
					newSelected = newSelected.m_above;
					if (newSelected == m_selectedOption) {
						break;
					}	
				}
				// The move sound plays whenever a direction was taken, even if the walk ended at
				// null and the selection stays put.
				MgrGUI.Instance.PlayAudioMove();
			}
			else if(m_selectedOption.m_below != null && MgrInput.Instance.GetInputDown(InputKey.Down)) {
				newSelected = m_selectedOption.m_below;
				while (newSelected != null && newSelected.locked) {
					newSelected = newSelected.m_below;
					if (newSelected == m_selectedOption) {
						break;
					}	
				}
				MgrGUI.Instance.PlayAudioMove();
			}
			else if(m_selectedOption.m_left != null && MgrInput.Instance.GetInputDown(InputKey.Left)) {
				newSelected = m_selectedOption.m_left;
				while (newSelected != null && newSelected.locked) {
					newSelected = newSelected.m_left;
					if (newSelected == m_selectedOption) {
						break;
					}	
				}
				MgrGUI.Instance.PlayAudioMove();
			}
			else if(m_selectedOption.m_right != null && MgrInput.Instance.GetInputDown(InputKey.Right)) {
				newSelected = m_selectedOption.m_right;
				while (newSelected != null && newSelected.locked) {
					newSelected = newSelected.m_right;
					if (newSelected == m_selectedOption) {
						break;
					}	
				}
				MgrGUI.Instance.PlayAudioMove();
			}
			if(newSelected != null) {
				MenuTransit(newSelected);
			}
			
			// Accept is checked after navigation, so an option reached this frame can be entered
			// in the same frame. Accept is ignored while a ScreenFadeTransition under MgrGUI is
			// fading.
			if(MgrInput.Instance.GetInputDown(InputKey.GUI_Accept)) {
				ScreenFadeTransition t = MgrGUI.Instance.GetComponentInChildren<ScreenFadeTransition>();
				if(t == null || (t != null && !t.IsFading)) {
					MenuEntered();
				}
			}
		}
		
		// Registered input actions run last, so a settings screen's own Accept handling (going
		// back) follows the option-entered actions fired above.
		base.UpdateInput ();
	}
	
	/// <summary>
	/// Tweens the previous selection back to normal; selectedIndex must be a valid index into
	/// m_menuOptions.
	/// </summary>
	public void SetSelectedByIndex(int selectedIndex) {
		if(m_selectedOption != null) {
			SetNormal(m_selectedOption.gameObject);
		}
		m_selectedOption = m_menuOptions[selectedIndex];
		SetSelected(m_selectedOption.gameObject);
	}

	private void MenuTransit(GUIMenuOption newSelectedOption) {
		SetNormal(m_selectedOption.gameObject);
		m_selectedOption = newSelectedOption;
		SetSelected(m_selectedOption.gameObject);
	}
	
	private void MenuEntered() {
		// A locked option cannot be entered and gets no visual change, callback or sound.
		if(!m_selectedOption.locked) {
			SetEntered(m_selectedOption.gameObject);
			m_optionEntered(m_selectedOption.gameObject);
			MgrGUI.Instance.PlayAudioSelect();
		}
	}


	// UTILITIES //////////////////////////////////////////////////

	private void SetNormal (GameObject optionObj) {
		SetNormal(optionObj, true);
	}

	private void SetNormal (GameObject optionObj, bool bUseTween) {
		// Every GUIMenuOptionBase on the object receives the state, so colour, scale and
		// visibility components can be combined on one option. The one-argument overloads tween.
		var colourComps = optionObj.GetComponents<GUIMenuOptionBase>();
		foreach(var c in colourComps) {
			c.SetNormal(bUseTween);
		}
	}
	
	private void SetSelected (GameObject optionObj) {
		SetSelected(optionObj, true);
	}

	private void SetSelected (GameObject optionObj, bool bUseTween) {
		var colourComps = optionObj.GetComponents<GUIMenuOptionBase>();
		foreach(var c in colourComps) {
			c.SetSelected(bUseTween);
		}
	}
	
	private void SetDisabled (GameObject optionObj) {
		SetDisabled(optionObj, true);
	}
	
	private void SetDisabled (GameObject optionObj, bool bUseTween) {
		var colourComps = optionObj.GetComponents<GUIMenuOptionBase>();
		foreach(var c in colourComps) {
			c.SetDisabled(bUseTween);
		}
	}
	
	private void SetEntered (GameObject optionObj) {
		SetEntered(optionObj, true);
	}
	
	private void SetEntered (GameObject optionObj, bool bUseTween) {
		var comps = optionObj.GetComponents<GUIMenuOptionBase>();
		foreach(var c in comps) {
			c.SetEntered(bUseTween);
		}
	}
	
	private void OnFadeOut(Message msg) {
		m_bInputEnabled = false;
	}
}
