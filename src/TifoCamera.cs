/*
 * Runs a scripted camera sequence on an orthographic camera as a state machine that Update
 * advances once per frame. StartZoom starts it from None. The camera zooms in to targetSize, waits
 * waitTimeInner, and sweeps to -xBound, then to xBound, then back to x 0. It then zooms back to
 * the size captured in Start and returns to None. SnowEffect plays the Snow particles separately.
 */
using UnityEngine;

public class TifoCamera : MonoBehaviour {

	public float waitTimeStart;
	public float waitTimeInner;
	public float targetSize;
	public float zoomSpeed;
	public float xBound;
	public float sweepSpeed;

	public float cameraSizeTablet;
	public float xBoundTablet;
	public float snowYTablet;

	private Camera sceneCamera;
	
	private enum State
	{
		None, WaitStart, ZoomIn, WaitInner, SweepLeftBefore, SweepRight, SweepLeftAfter, ZoomOut
	}
	
	private State state;
	private float initialSize;
	private float timer;

	private void Start()
	{
		sceneCamera = GetComponent<Camera> ();

		if (ScreenSizeManager.IsTablet ()) {
			sceneCamera.orthographicSize = cameraSizeTablet;
			xBound = xBoundTablet;

			var snow = FindSnowGO();
			var snowPos = snow.transform.position;
			snowPos.y = snowYTablet;
			snow.transform.position = snowPos;
		}

		// This is captured after the tablet override so that zooming out returns to the tablet
		// size.
		initialSize = sceneCamera.orthographicSize;
		state = State.None;
		timer = 0;
	}

	private GameObject FindSnowGO()
	{
		return GameObject.Find ("Snow");
	}

	public void SnowEffect()
	{
		if (TutorialManager.IsButtonDisabled ())
			return;

		AudioManager.PlayButtonSound ();
		
		var snow = FindSnowGO().GetComponentInChildren<ParticleSystem> ();
		// A press while the snow is already playing changes nothing.
		if (!snow.isPlaying) {
			snow.Play ();
			snow.playbackSpeed = TifoView.GetAnimSpeed ();
		}
	}

	public void StartZoom()
	{
		if (TutorialManager.IsButtonDisabled ())
			return;

		AudioManager.PlayButtonSound ();

		// A press during a running sequence still plays the sound but does not restart the
		// sequence.
		if (state == State.None) {
			state = State.ZoomIn;
		}
	}

	private void Wait(float waitTime)
	{
		timer = Mathf.MoveTowards (timer, waitTime, Time.deltaTime);
		// An exact comparison works because MoveTowards lands on the target itself; for example,
		// 1.98 moving towards 2 with a delta of 0.03 gives 2.
		if (timer.Equals (waitTime)) {
			timer = 0;	
			state = state == State.WaitStart ? State.ZoomIn : State.SweepLeftBefore;			
		}
	}
	
	private void Zoom(float targetSize)
	{
		var step = zoomSpeed * Time.deltaTime;
		sceneCamera.orthographicSize = Mathf.MoveTowards (sceneCamera.orthographicSize, targetSize, step);
		if (sceneCamera.orthographicSize.Equals (targetSize)) {
			// ZoomIn ends in WaitInner, while ZoomOut ends in None so StartZoom can run again.
			state = state == State.ZoomIn ? State.WaitInner : State.None;			
		}
	}

	private void Sweep(float xBound)
	{
		var step = sweepSpeed * Time.deltaTime;
		var targetPos = sceneCamera.transform.position;
		// Only x is moved, so the camera's y and z are kept.
		targetPos.x = xBound;
		sceneCamera.transform.position = Vector3.MoveTowards (sceneCamera.transform.position, targetPos, step);

		if (sceneCamera.transform.position == targetPos) {
			switch (state) {
			case State.SweepLeftBefore:
				state = State.SweepRight;
				break;
			case State.SweepRight:
				state = State.SweepLeftAfter;
				break;
			case State.SweepLeftAfter:
				state = State.ZoomOut;
				break;
			}
		}
	}

	private void Update()
	{
		switch (state) 
		{
		case State.WaitStart:
			Wait(waitTimeStart); break;
		case State.ZoomIn:
			Zoom(targetSize); break;
		case State.WaitInner:
			Wait(waitTimeInner); break;
		case State.SweepLeftBefore:
			Sweep(-xBound); break;
		case State.SweepRight:
			Sweep(xBound); break;
		case State.SweepLeftAfter:
			Sweep(0); break;
		case State.ZoomOut:
			Zoom(initialSize); break;
		}
	}
}
