/*
 * Each entry holds a tween step's delay, target vector, duration and speed. The list keeps a
 * cursor that steps by +1 or -1, so the entries can be walked forwards and back.
 */
using System;
using UnityEngine;

[Serializable]
public class TransformTarget
{
	public float delay;
	public Vector3 target;
	public float duration;
    public float speed;
}

[Serializable]
public class TransformTargetList
{
	public TransformTarget[]	targets = new TransformTarget[0];
	private int					m_index = 0;
	private int					m_increment = 1;
	
	public void ReverseIncrement()
	{
		m_increment *= (-1);
	}
	
	public TransformTarget GetCurrent()
	{
		// Clamping keeps reads in range after Next overshoots; for example, index 3 in a
		// three-entry list reads entry 2.
		return targets[ Mathf.Clamp(m_index, 0, targets.Length-1) ];
	}
	
	public void Reset()
	{
		m_index = 0;
		m_increment = 1;
	}
	
	public void Rewind()
	{
		m_index = (m_increment > 0)?0:targets.Length-1;	
	}
	
	public void Next()
	{
		m_index += m_increment;
	}
	
	public bool isEndOfList()
	{
		if( m_increment > 0 ){
			return (m_index>=targets.Length-1);
		}else{
			return (m_index<=0);
		}
	}
	
	public int GetSize()
	{
		return targets.Length;
	}
	
	public int Increment { get { return m_increment; } }
}
