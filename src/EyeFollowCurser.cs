/*
 * Drives an eye object through a small state machine. Animation clips open and close the eye, and
 * between them the eye turns each frame toward a smoothed, clamped target taken from the
 * gyroscope's gravity or the mouse position. Start plays the opening clip, and the public
 * OpenEnded and ClosingEnded methods move it to the tracking and closed states.
 */
using UnityEngine;

public class EyeFollowCurser : Script {

    //Use this to determine the center of the eye
    Vector3 eyeCenter = new Vector3(0, 1.32220077f, -2.45090747f);
    /// <summary>
    /// Starting look target; it persists between frames and each tracking frame blends it toward a
    /// new goal.
    /// </summary>
    Vector3 target = new Vector3(0, 1.2f, -13);

    public enum MainMenuStates {
        EyeClosed, RecordAnimationOpen, ScriptAnimation, RecordAnimationClose
    }
    MainMenuStates currentState;
    public void SetState (MainMenuStates state) {
        currentState = state;

    }
    Camera cachedMainCamera;
    void Start () {
        cachedMainCamera = Camera.main;
        SetState(MainMenuStates.RecordAnimationOpen);

        // The gyroscope is turned on only where it is supported; tracking also checks the
        // controller mode before using it.
        if (SystemInfo.supportsGyroscope) {
            Input.gyro.enabled = true;
        }

    }

    void Update () {
        HandleEyeState();
    }

    void HandleEyeState () {
        switch(currentState) {
            case MainMenuStates.EyeClosed:
                Animation.Stop();
                break;
            case MainMenuStates.RecordAnimationOpen:
                if(!Animation.IsPlaying("OpenEyeSphere")) {
                    Animation.Play("OpenEyeSphere");
                }
                break;
            case MainMenuStates.ScriptAnimation:
                Vector3 vectorFromCenter;
                // Gravity-based aiming needs both an enabled gyroscope and Gyro control mode;
                // otherwise the mouse is used.
                if(Input.gyro.enabled && ControllerHandler.Instance.ControlMode == ControllerHandler.ControlType.Gyro) {
                    vectorFromCenter = GyroscopeVector();
                } else {
                    // Input.mousePosition has z 0, so the converted point is pushed 5 units along
                    // world forward before the offset from eyeCenter is taken.
                    Vector3 mousePositionInWorldSpace = cachedMainCamera.ScreenToWorldPoint(Input.mousePosition) + Vector3.forward * 5f;
                    vectorFromCenter = mousePositionInWorldSpace - eyeCenter;
                }

                if(currentState == MainMenuStates.ScriptAnimation) {

                    // Moves the target 6% of the way toward the new goal each frame, which smooths
                    // the motion but ties its speed to frame rate.
                    target = Vector3.Slerp(target, Transform.position + vectorFromCenter, 0.06f);
                    target = ClampEye(target);

                    Transform.LookAt(target);
                }

                break;
            case MainMenuStates.RecordAnimationClose:
                if (!Animation.IsPlaying("CloseEyeSphere")){
                    Animation.Play("CloseEyeSphere");
                }
                break;
        }
    }

    /// <summary>
    /// Scales gravity's x and y by -11 and 2.9, flips y and fixes z at -11. Gravity (0.5,-0.5)
    /// gives (-5.5,-1.45), so the result is (-5.5,1.45,-11).
    /// </summary>
    Vector3 GyroscopeVector() {
        Vector2 mobileOut = new Vector2(-11, 2.9f);
        Vector2 otherVector = Vector2.Scale((Input.gyro.gravity).XY(), mobileOut);
        otherVector.y = -otherVector.y;
        return new Vector3(otherVector.x, otherVector.y, -11);
    }

    /// <summary>
    /// For example, (12,-3,5) becomes (10,-1,5); z always passes through unchanged.
    /// </summary>
    Vector3 ClampEye(Vector3 v) {

        // Left and right clamp
        float x = v.x;
        if(v.x > 10) {
            x = 10;
        } else if(v.x < -10) {
            x = -10;
        }

        // Up and down clamp
        float y = v.y;
        if(v.y > 3.4f) {
            y = 3.4f;
        } else if(v.y < -1.0f) {
            y = -1.0f;
        }

        return new Vector3(x, y, v.z);
    }

    /// <summary>
    /// Nothing in this class calls this or ClosingEnded; they exist so outside code can switch to
    /// tracking and to the closed state.
    /// </summary>
    public void OpenEnded () {
        SetState(MainMenuStates.ScriptAnimation);
    }

    public void ClosingEnded () {
        SetState(MainMenuStates.EyeClosed);
    }
}
