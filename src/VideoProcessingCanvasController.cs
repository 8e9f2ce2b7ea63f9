/*
 * Shows a processing screen whose loading circle spins while it is open, and raises the static
 * OnCanvasClosed event after hiding itself.
 */
using UnityEngine;
using UnityEngine.UI;

//handles the behaviour of the Video Processing screen
public class VideoProcessingCanvasController : MonoBehaviour {

	//delegate for events
	public delegate void OnCanvasClosedDelegate();
	public static event OnCanvasClosedDelegate OnCanvasClosed;

	//reference to the loading circle image
	[SerializeField]
	private RectTransform loadingCircleImageRectTransform;
    //speed of the rotating animation
    [SerializeField]
    float loadingCircleImageRotatingSpeed;

    //is this canvas started to show
    bool isStarted;

    //the direction the circle will rotate
    float rotatingDirection = -1f;

	void Update()
	{
        // Rotation is in degrees scaled by frame time, so speed is degrees per second; the -1
        // direction turns the circle clockwise, e.g. a speed of 180 gives half a turn per second.
        if(isStarted)
            loadingCircleImageRectTransform.Rotate(Vector3.forward, Time.deltaTime * this.rotatingDirection * loadingCircleImageRotatingSpeed);
	}

	//show this canvas
	public void ShowCanvas()
	{
		this.gameObject.SetActive(true);
        isStarted = true;
	}
		
    //called when close button is tapped
	public void CloseCanvas()
	{
        isStarted = false;
		HideCanvas();
	}

	//hide the canvas
	void HideCanvas()
	{
		this.gameObject.SetActive(false);

		//trigger the event
		if (OnCanvasClosed != null)
			OnCanvasClosed();
	}
		
}
