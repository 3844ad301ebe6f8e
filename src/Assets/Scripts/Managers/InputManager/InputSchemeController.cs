/*
 * Turns the Horizontal and Vertical input axes into digital direction keys with the same pressed,
 * held and released states as keyboard keys, while other keys fall back to the base KeyCode
 * mapping. Direction keys never consult that mapping. UpdateGetAxis advances the per-direction
 * flags and must run once per frame before any query, because the queries only read the flags.
 * Positive Vertical is reported as Down and negative Vertical as Up.
 */
using UnityEngine;

public class InputSchemeController : InputScheme
{
	private bool m_bIsKey_L;
	private bool m_bIsKey_R;
	private bool m_bIsKey_U;
	private bool m_bIsKey_D;

	private bool m_bIsKeyUp_L;
	private bool m_bIsKeyUp_R;
	private bool m_bIsKeyUp_U;
	private bool m_bIsKeyUp_D;

	private bool m_bIsKeyDown_L;
	private bool m_bIsKeyDown_R;
	private bool m_bIsKeyDown_U;
	private bool m_bIsKeyDown_D;

	/// <summary>
	/// Axis threshold, 0.6 unless the constructor supplies one. The same value serves both signs,
	/// so an axis at -0.6 already counts as Left or Up.
	/// </summary>
	private float m_axisMax = 0.6f;
	public InputSchemeController()
	{
		
	}

	public InputSchemeController(float axisMax)
	{
		m_axisMax = axisMax;
	}

	public override bool IsKey(InputKey key)
	{
		if (IsDirectionKey(key))
		{
			return CheckDirectionIsKey(key);
		}
		return base.IsKey(key);
	}

	public override bool IsKeyUp(InputKey key)
	{
		if (IsDirectionKey(key))
		{
			return CheckDirectionIsKeyUp(key);
		}
		return base.IsKeyUp(key);
	}

	public override bool IsKeyDown(InputKey key)
	{
		if (IsDirectionKey(key))
		{
			return CheckDirectionIsKeyDown(key);
		}
		return base.IsKeyDown(key);
	}

	/// <summary>
	/// Each direction moves through pressed (for one call), then held, then released (for one call)
	/// as the axis crosses the threshold. Example with threshold 0.6 and Horizontal 0.7, 0.7, 0.7,
	/// 0.2, 0.2 on five calls: Right is down, held, held, up, then nothing. IsKey is false on the
	/// pressed call itself.
	/// </summary>
	public void UpdateGetAxis()
	{
		// Released flags must last exactly one call, so they are cleared before any axis is read.
		m_bIsKeyUp_R = false;
		m_bIsKeyUp_L = false;
		m_bIsKeyUp_D = false;
		m_bIsKeyUp_U = false;

		// the axis counts as "on" once it reaches the threshold.
		if (Input.GetAxis("Horizontal") >= m_axisMax)
		{
			if (m_bIsKeyDown_R)
			{
				m_bIsKey_R = true;
				m_bIsKeyDown_R = false;
			}
			else if (!m_bIsKey_R)
			{
				m_bIsKeyDown_R = true;
			}
		}
		else if(m_bIsKeyDown_R || m_bIsKey_R)
		{
			m_bIsKeyUp_R = true;
			m_bIsKeyDown_R = m_bIsKey_R = false;
		}

		if (Input.GetAxis("Horizontal") <= -m_axisMax)
		{
			if (m_bIsKeyDown_L)
			{
				m_bIsKey_L = true;
				m_bIsKeyDown_L = false;
			}
			else if (!m_bIsKey_L)
			{
				m_bIsKeyDown_L = true;
			}
		}
		else if (m_bIsKeyDown_L || m_bIsKey_L)
		{
			m_bIsKeyUp_L = true;
			m_bIsKeyDown_L = m_bIsKey_L = false;
		}

		if (Input.GetAxis("Vertical") >= m_axisMax)
		{
			if (m_bIsKeyDown_D)
			{
				m_bIsKey_D = true;
				m_bIsKeyDown_D = false;
			}
			else if (!m_bIsKey_D)
			{
				m_bIsKeyDown_D = true;
			}
		}
		else if (m_bIsKeyDown_D || m_bIsKey_D)
		{
			m_bIsKeyUp_D = true;
			m_bIsKeyDown_D = m_bIsKey_D = false;
		}

		if (Input.GetAxis("Vertical") <= -m_axisMax)
		{
			if (m_bIsKeyDown_U)
			{
				m_bIsKey_U = true;
				m_bIsKeyDown_U = false;
			}
			else if (!m_bIsKey_U)
			{
				m_bIsKeyDown_U = true;
			}
		}
		else if (m_bIsKeyDown_U || m_bIsKey_U)
		{
			m_bIsKeyUp_U = true;
			m_bIsKeyDown_U = m_bIsKey_U = false;
		}
	}

	private bool CheckDirectionIsKey(InputKey key)
	{
		if (key == InputKey.Up && m_bIsKey_U) return true;
		if (key == InputKey.Down && m_bIsKey_D) return true;
		if (key == InputKey.Left && m_bIsKey_L) return true;
		if (key == InputKey.Right && m_bIsKey_R) return true;

		return false;
	}

	private bool CheckDirectionIsKeyUp(InputKey key)
	{
		if (key == InputKey.Up && m_bIsKeyUp_U) return true;
		if (key == InputKey.Down && m_bIsKeyUp_D) return true;
		if (key == InputKey.Left && m_bIsKeyUp_L) return true;
		if (key == InputKey.Right && m_bIsKeyUp_R) return true;

		return false;
	}

	private bool CheckDirectionIsKeyDown(InputKey key)
	{
		if (key == InputKey.Up && m_bIsKeyDown_U) return true;
		if (key == InputKey.Down && m_bIsKeyDown_D) return true;
		if (key == InputKey.Left && m_bIsKeyDown_L) return true;
		if (key == InputKey.Right && m_bIsKeyDown_R) return true;

		return false;
	}

	private bool IsDirectionKey(InputKey key)
	{
		return (key == InputKey.Up || key == InputKey.Down || key == InputKey.Left || key == InputKey.Right);
	}
}
