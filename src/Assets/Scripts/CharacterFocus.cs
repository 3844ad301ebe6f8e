/*
 * Keeps a list of FocusGetter candidates added and removed by other code and picks one as the
 * current focus. Selection reruns whenever the list changes and on each physics step while the
 * character is movable and moving or turning. A candidate counts only if a level linecast from the
 * character to its focus point is clear of path blockers or first hits the candidate's own
 * collider; among those the smallest angle wins, ties going to the nearer one. m_currFocusIndex is
 * -1 when nothing qualifies.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(CharacterMove))]
[RequireComponent(typeof(Collider))]
public class CharacterFocus : MonoBehaviour
{
	private CharacterMove m_charMove;

	private List<FocusGetter> m_listFocusGetter = new List<FocusGetter>();
	private int m_currFocusIndex = -1;
	
	private void Start()
	{
		m_charMove = GetComponent<CharacterMove>();
	}
	
	private void FixedUpdate()
	{
		if (m_listFocusGetter.Count > 0 &&
		    m_charMove.movable)
		{
			if (m_charMove.IsMoving ||
		    	m_charMove.IsTurning)
			{
				// A standing character keeps its focus until the list changes.
				SetCurrentFocus();
			}
		}
	}
	
	public FocusGetter GetCurrentFocus()
	{
		if (m_listFocusGetter.Count > 0 &&
		    m_currFocusIndex >= 0)
		{
			return m_listFocusGetter[m_currFocusIndex];
		}
		
		return null;
	}
	
	public void AddToList(FocusGetter focusGetter)
	{
		m_listFocusGetter.Add(focusGetter);
		
		SetCurrentFocus();
	}
	
	public void RemoveFromList(FocusGetter focusGetter)
	{
		// Only the first match is removed, since AddToList accepts duplicates.
		int removedIndex = m_listFocusGetter.IndexOf(focusGetter);
		
		if (removedIndex >= 0)
		{
			m_listFocusGetter.RemoveAt(removedIndex);
			
			// Removing the focused entry forces a new selection; removing an earlier one shifts
			// the index down so it still names the same object.
			if (m_currFocusIndex == removedIndex)
			{
				m_currFocusIndex = -1;
				SetCurrentFocus();
			}
			else if (m_currFocusIndex > removedIndex)
			{
				m_currFocusIndex--;
			}
		}
	}

	private void SetCurrentFocus()
	{
		// While the character cannot move the previous focus is kept as is.
		if (!m_charMove.movable)
		{
			return;
		}

		m_currFocusIndex = -1;
		if (m_listFocusGetter.Count == 1)
		{
			Vector3 startPt = transform.position;
			startPt.y = m_listFocusGetter[0].FocusPoint.y;
			if (TestLineCastHit(startPt, m_listFocusGetter[0].FocusPoint, m_listFocusGetter[0].FocusCollider))
			{
				m_currFocusIndex = 0;
			}
		}
		else if (m_listFocusGetter.Count > 1)
		{
			// Candidate 0 starts as best; if the current best is blocked, the role passes to the
			// next index, or to -1 past the end, before later entries are compared.
			m_currFocusIndex = 0;
			for (int i = 0; i < m_listFocusGetter.Count; i++)
			{
				Vector3 startPt = transform.position;
				startPt.y = m_listFocusGetter[i].FocusPoint.y;
				if (TestLineCastHit(startPt, m_listFocusGetter[i].FocusPoint, m_listFocusGetter[i].FocusCollider))
				{
					if (m_listFocusGetter[i].AngleFromCharacter < m_listFocusGetter[m_currFocusIndex].AngleFromCharacter ||
						(m_listFocusGetter[i].AngleFromCharacter == m_listFocusGetter[m_currFocusIndex].AngleFromCharacter &&
					    m_listFocusGetter[i].DistanceFromCharacter < m_listFocusGetter[m_currFocusIndex].DistanceFromCharacter))
					{
						m_currFocusIndex = i;
					}
				}
				else if (m_currFocusIndex == i)
				{
					m_currFocusIndex++;
					if (m_currFocusIndex >= m_listFocusGetter.Count)
					{
						m_currFocusIndex = -1;
					}
				}
			}
		}
	}

	private bool TestLineCastHit(Vector3 startPt, Vector3 testPt, Collider requiredCollider)
	{
		RaycastHit hit;

		// Visible means the linecast hits nothing on the path-blocker layer or its first hit is
		// the required collider.
		bool result = Physics.Linecast(startPt, testPt, out hit, Settings.LAYERMASK_PATHBLOCKER);
		if (!result ||
		    (result &&
		    requiredCollider == hit.collider))
		{
			return true;
		}
		
		return false;
	}
}
