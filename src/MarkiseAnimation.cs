/*
 * Drives a window shutter from its start state. Open plays the open clip once. Closed turns off
 * the child AnimationOffset. OpenAnimated alternates open and close clips at random intervals.
 * Update acts only in the animated case, waiting on closeTime or openTime depending on whether the
 * shutter is open.
 */
using UnityEngine;

public class MarkiseAnimation : MonoBehaviour
{
    public enum WindowState { Open, Closed, OpenAnimated}

    public WindowState windowState = WindowState.Closed;
    public float minimumDelay = 5;
    public float maximumDelay = 9;
    public float minimumTimeOpen = 2;
    public float maximumTimeOpen = 8;
    public float minimumTimeClosed = 1;
    public float maximumTimeClosed = 4;
    
    Animation shutter;
    AnimationOffset windowAnim;
    float openTime, closeTime;
    bool open;
    bool animate;

	void Awake(){
		// Expects a child named WindowshuttersModel02 with an Animation component; if that child
		// is missing, this line throws.
		shutter = gameObject.transform.FindChild("WindowshuttersModel02").GetComponent<Animation>();
        windowAnim = GetComponentInChildren<AnimationOffset>();
        animate = false;
	}

	// Use this for initialization
	void Start ()
    {
        switch(windowState)
        {
            case WindowState.Open:
                shutter.Play("ShutterOpen");
                open = true;
                break;
            case WindowState.Closed:
                    windowAnim.enabled = false;
                    // open matters only when animate is true, so the Open and Closed states never
                    // cycle.
                    open = true;
                break;
            case WindowState.OpenAnimated:
                    // The shutter starts closed and first opens after the initial delay, between 5
                    // and 9 seconds with the defaults.
                    openTime = Time.time + Random.Range(minimumDelay, maximumDelay);
                    open = false;
                    animate = true;
                break;
            default:
                open = true;
                break;
        
        }
        
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (animate)
        {
            if (open)
            {
                if (Time.time >= closeTime)
                {
                    shutter.Play("ShutterClose");
                    open = false;
                    // Schedules reopening after the closed interval, 1 to 4 seconds by default;
                    // the open branch below likewise schedules closing 2 to 8 seconds later.
                    openTime = Time.time + Random.Range(minimumTimeClosed, maximumTimeClosed);
                }
            }
            else if (Time.time >= openTime)
            {
                shutter.Play("ShutterOpen");
                open = true;
                closeTime = Time.time + Random.Range(minimumTimeOpen, maximumTimeOpen);
            }
        }
	}
}
