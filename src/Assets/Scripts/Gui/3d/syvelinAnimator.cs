/*
 * Advances a position animator once per frame from Unity's Update loop.
 */
using UnityEngine;

public class syvelinAnimator : MonoBehaviour {
	private syvelinAnimatorPosition m_animator = new syvelinAnimatorPosition();

	public syvelinIAnimatorPosition syvelinIAnimatorPosition {
		get { return m_animator; }
	}

	private void Awake() {
	}

	private void Start() {
	}

	private void Update() {
		m_animator.Update();
	}
}
