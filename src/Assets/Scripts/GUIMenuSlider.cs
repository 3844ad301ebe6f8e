/*
 * A GUIScreen whose value moves in steps of m_increment within 0 to 1. A press of Up/Right or
 * Down/Left changes the value once and starts a coroutine. Once the key has been held for half a
 * second, the coroutine repeats the change every frame until release. Each change is reported
 * through the value-update actions, and registered input actions run after the slider has moved.
 */
using UnityEngine;
using System.Collections;

public class GUIMenuSlider : GUIScreen {
	
	public float m_increment = 0.1f;
	public float m_sliderValue;
	private bool m_bHolding = false;
	private float m_holdTimer = 0;
	
    /// <summary>
    /// Starts as a no-op, so invoking it is valid when no listeners are registered.
    /// </summary>
    private System.Action<float> m_onValueUpdate = (float val)=>{};

	public void SetIncrement (float increment) {
		m_increment = increment;
	}
	
	public override void UpdateInput ()
	{
		// Up and Right both increase and Down and Left both decrease; if both kinds are pressed in
		// one frame, Up/Right wins.
		if (MgrInput.Instance.GetInputDown(InputKey.Up) || MgrInput.Instance.GetInputDown(InputKey.Right)) {
			Increase();
			StartCoroutine(IncreaseLoop());
		}
		else if (MgrInput.Instance.GetInputDown(InputKey.Down) || MgrInput.Instance.GetInputDown(InputKey.Left)) {
			Decrease();
			StartCoroutine(DecreaseLoop());
		}
		
		base.UpdateInput ();
	}
	

    public void AddOnValueUpdateAction(System.Action<float> action)
    {
        m_onValueUpdate += action;
    }

    public void RemoveOnValueUpdateAction(System.Action<float> action)
    {
        m_onValueUpdate -= action;
    }
	
	private IEnumerator IncreaseLoop() {
		while (MgrInput.Instance.GetInput(InputKey.Up) || MgrInput.Instance.GetInput(InputKey.Right)) {
			// Both loops share m_holdTimer and reset it to 0 on release, so each new hold waits
			// the full 0.5 s again.
			if (m_holdTimer < 0.5f) {
				m_holdTimer += Time.deltaTime;
			}
			else {
				Increase ();
			}
			yield return null;
		}
		m_holdTimer = 0;
	}
	
	private IEnumerator DecreaseLoop() {
		while (MgrInput.Instance.GetInput(InputKey.Down) || MgrInput.Instance.GetInput(InputKey.Left)) {
			if (m_holdTimer < 0.5f) {
				m_holdTimer += Time.deltaTime;
			}
			else {
				Decrease ();
			}
			yield return null;
		}
		m_holdTimer = 0;
	}
	
	private void Decrease () {
		m_sliderValue -= m_increment;
		if (m_sliderValue < 0) {
			m_sliderValue = 0;
		}
		m_onValueUpdate(m_sliderValue);
	}
	
	private void Increase () {
		m_sliderValue += m_increment;
		// With value 0.95 and increment 0.1, the sum 1.05 is clamped to 1.
		if (m_sliderValue > 1) {
			m_sliderValue = 1;
		}
		m_onValueUpdate(m_sliderValue);
	}
}
