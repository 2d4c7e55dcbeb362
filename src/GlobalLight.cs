/*
 * Fades the global shader float "_GlobalLight", four child lights and the background material's
 * alpha toward goals chosen by the current light state. Setting State stores each state's target
 * values and per-light speed factors, resets progression to 1 and marks the object dirty; setting
 * StateProgression also marks it dirty. On each frame while dirty, UpdateFade blends between
 * defaults and targets by StateProgression, steps every value toward that blend, pushes the
 * results through UpdateLight and clears dirty once nothing is left to move. Start must run first,
 * since it finds the lights, background and property ID and records the default intensities.
 */
using UnityEngine;

/// <summary>
/// This script implements a singleton called GlobalLight that controls the intensity of the global shader property "_GlobalLight", and thereby how bright the sprites should be.
/// </summary>
public class GlobalLight : Script
{

#region GlobalLight state fields
    /// <summary>
    /// Blend weight from 0 (defaults) to 1 (the state's full targets); the property setter keeps it
    /// within [0,1].
    /// </summary>
    private float stateProgression;
    private GlobalLight.LightState state;
    /// <summary>
    /// Current background alpha; its target is 1 in Danger and 0 in Normal, and Night leaves the
    /// target unchanged.
    /// </summary>
    private float dangerTransition;
    private float dangerTransitionTarget;

    /// <summary>
    /// Value written to "_GlobalLight"; lightDefault is fixed at 1 and lightTarget is the state's
    /// goal.
    /// </summary>
    private float light;
    private float lightDefault;
    /// <summary>
    /// Units per second for the fade, copied from normalSpeed, dangerSpeed or nightSpeed when the
    /// state changes.
    /// </summary>
    private float speed;
    private float lightTarget;
    private float primaryTargetIntensity;
    private float secondaryTargetIntensity;
    private float tertieryTargetIntensity;
    private float dangerTargetIntensity;

    private int globalLightID;

    /// <summary>
    /// Live intensities that UpdateLight writes to the Light components on every fade step.
    /// </summary>
    private float primaryLightIntensity;
    private float secondaryLightIntensity;
    private float tertieryLightIntensity;
    private float dangerLightIntensity;
    /// <summary>
    /// Intensities read from the scene lights in Start; they are the Normal targets and the
    /// zero-progression end of each blend.
    /// </summary>
    private float primaryLightDefaultIntensity;
    private float secondaryLightDefaultIntensity;
    private float tertieryLightDefaultIntensity;
    private float dangerLightDefaultIntensity;
    /// <summary>
    /// Gap each light had to cover when the state changed. Multiplying it into the step makes every
    /// light finish in about 1/speed seconds: with speed 0.5, gaps of 0.5 and 0.2 move at 0.25 and
    /// 0.1 per second and both arrive after 2 seconds.
    /// </summary>
    private float primaryLightSpeedFactor;
    private float secondaryLightSpeedFactor;
    private float tertieryLightSpeedFactor;
    private float dangerLightSpeedFactor;

    private Light primaryLight;
    private Light secondaryLight;
    private Light tertieryLight;
    private Light dangerLight;

    /// <summary>
    /// Set by any state or progression change; Update does no work while it is false.
    /// </summary>
    private bool dirty;

    /// <summary>
    /// Material of the background cube whose alpha follows dangerTransition.
    /// </summary>
    private Material background;
#endregion

#region Style values in Inspector
    /// <summary>
    /// The intensity of "_GlobalLight" when in the Night state.
    /// </summary>
    public float nightLightValue = 1f;

    /// <summary>
    /// The speed with which "_GlobalLight" transitions to and from the Night state.
    /// </summary>
    public float nightSpeed = 0.5f;

    /// <summary>
    /// The intensity of "_GlobalLight" when in the Danger state.
    /// </summary>
    public float dangerLightValue = 1f;

    /// <summary>
    /// The speed with which "_GlobalLight" transitions to and from the Danger state.
    /// </summary>
    public float dangerSpeed = 0.5f;

    /// <summary>
    /// The speed with which "_GlobalLight" transitions to and from the Normal state.
    /// </summary>
    public float normalSpeed = 0.5f;
#endregion

#region Public properties
    /// <summary>
    /// Controls how far along the current state is.
    /// </summary>
    public float StateProgression {
        get {
            return stateProgression;
        }
        set {
            // Clamping keeps every blend between defaults and targets, and an unchanged value does
            // not restart the fade.
            float v = Mathf.Clamp01(value);
            if (stateProgression != v) {
                stateProgression = v;
                dirty = true;
            }
        }
    }

    /// <summary>
    /// Controls in which state the game is.
    /// </summary>
    public GlobalLight.LightState State {
        get {
            return state;
        }
        set {
            if (state != value) {
                state = value;
                // Danger keeps the three directional lights at their defaults and sends the danger
                // light to 0.7. Night sends all four lights to 0 and the global value to
                // nightLightValue, without touching the background target.
                switch (state) {
                    case GlobalLight.LightState.Normal:
                        lightTarget = 1;
                        primaryTargetIntensity = primaryLightDefaultIntensity;
                        // The speed factor is taken from the live intensity, so a fade that was
                        // interrupted midway still finishes in the same time.
                        primaryLightSpeedFactor = Mathf.Abs(primaryLightIntensity - primaryTargetIntensity);
                        secondaryTargetIntensity = secondaryLightDefaultIntensity;
                        secondaryLightSpeedFactor = Mathf.Abs(secondaryLightIntensity - secondaryTargetIntensity);
                        tertieryTargetIntensity = tertieryLightDefaultIntensity;
                        tertieryLightSpeedFactor = Mathf.Abs(tertieryLightIntensity - tertieryTargetIntensity);
                        dangerTargetIntensity = dangerLightDefaultIntensity;
                        dangerLightSpeedFactor = Mathf.Abs(dangerLightIntensity - dangerTargetIntensity);
                        speed = normalSpeed;
                        dangerTransitionTarget = 0;
                        break;
                    case GlobalLight.LightState.Danger:
                        lightTarget = 1;
                        primaryTargetIntensity = primaryLightDefaultIntensity;
                        primaryLightSpeedFactor = Mathf.Abs(primaryLightIntensity - primaryTargetIntensity);
                        secondaryTargetIntensity = secondaryLightDefaultIntensity;
                        secondaryLightSpeedFactor = Mathf.Abs(secondaryLightIntensity - secondaryTargetIntensity);
                        tertieryTargetIntensity = tertieryLightDefaultIntensity;
                        tertieryLightSpeedFactor = Mathf.Abs(tertieryLightIntensity - tertieryTargetIntensity);
                        dangerTargetIntensity = 0.7f;
                        dangerLightSpeedFactor = Mathf.Abs(dangerLightIntensity - dangerTargetIntensity);
                        speed = dangerSpeed;
                        dangerTransitionTarget = 1;
                        break;
                    case GlobalLight.LightState.Night:
                        lightTarget = nightLightValue;
                        primaryTargetIntensity = 0;
                        primaryLightSpeedFactor = Mathf.Abs(primaryLightIntensity - primaryTargetIntensity);
                        secondaryTargetIntensity = 0;
                        secondaryLightSpeedFactor = Mathf.Abs(secondaryLightIntensity - secondaryTargetIntensity);
                        tertieryTargetIntensity = 0;
                        tertieryLightSpeedFactor = Mathf.Abs(tertieryLightIntensity - tertieryTargetIntensity);
                        dangerTargetIntensity = 0;
                        dangerLightSpeedFactor = Mathf.Abs(dangerLightIntensity - dangerTargetIntensity);
                        speed = nightSpeed;
                        break;
                }
                // A new state always starts at full progression, so the fade heads straight to the
                // new targets.
                stateProgression = 1f;
                dirty = true;
            }
        }
    }
#endregion

#region State enum
    /// <summary>
    /// An enum indicating in what state the GlobalLight currently is.
    /// </summary>
    public enum LightState
    {
        Normal,
        Danger,
        Night
    }

#endregion

#region Monobehaviour methods

    private void Start()
    {
        // Found by path under the main camera, so a camera tagged MainCamera must exist when Start
        // runs.
        background = Camera.main.transform.GetComponentInChild<Renderer>("Background/bg_eye_open/Cube").material;
        dirty = true;
        // Fields are written directly rather than through State, so speed and the speed factors
        // stay 0. Every value already equals its goal, so the first fade step only clears dirty.
        state = GlobalLight.LightState.Normal;
        stateProgression = 1;

        // The ID is cached so later frames avoid a string lookup.
        globalLightID = Shader.PropertyToID("_GlobalLight");

        primaryLight = Transform.GetComponentInChild<Light>("Directional light 1");
        secondaryLight = Transform.GetComponentInChild<Light>("Directional light 2");
        tertieryLight = Transform.GetComponentInChild<Light>("Directional light 3");
        dangerLight = Transform.GetComponentInChild<Light>("Danger Light");

        // The authored scene intensities become the defaults that Normal returns to.
        primaryLightDefaultIntensity = primaryLight.intensity;
        secondaryLightDefaultIntensity = secondaryLight.intensity;
        tertieryLightDefaultIntensity = tertieryLight.intensity;
        dangerLightDefaultIntensity = dangerLight.intensity;

        primaryLightIntensity = primaryLightDefaultIntensity;
        secondaryLightIntensity = secondaryLightDefaultIntensity;
        tertieryLightIntensity = tertieryLightDefaultIntensity;
        dangerLightIntensity = dangerLightDefaultIntensity;

        primaryTargetIntensity = primaryLightDefaultIntensity;
        secondaryTargetIntensity = secondaryLightDefaultIntensity;
        tertieryTargetIntensity = tertieryLightDefaultIntensity;
        dangerTargetIntensity = dangerLightDefaultIntensity;

        lightDefault = 1f;
        lightTarget = lightDefault;
        light = lightDefault;
        dangerTransition = 0f;
        dangerTransitionTarget = dangerTransition;

        // Applies the starting values immediately rather than waiting for the first dirty frame.
        UpdateLight();
    }

    private void UpdateLight()
    {
        // The background colour's alpha is set through ReplaceA from dangerTransition, so the
        // background fades in with the danger state.
        background.color = background.color.ReplaceA(dangerTransition);

        primaryLight.intensity = primaryLightIntensity;
        secondaryLight.intensity = secondaryLightIntensity;
        tertieryLight.intensity = tertieryLightIntensity;
        dangerLight.intensity = dangerLightIntensity;
        Shader.SetGlobalFloat(globalLightID, light);
    }

    private void Update()
    {
        // Clean frames skip rewriting the lights and the shader global.
        if (dirty) {
            UpdateFade();
        }
    }
#endregion

    private void UpdateFade()
    {
        // The global value and the background alpha move at speed units per second; each light
        // also multiplies this by its speed factor.
        float deltaSpeed = speed * Time.deltaTime;

        // In Danger, with target 1 and progression 0.5, Lerp(0,1,0.5) gives 0.5. With target 0 the
        // blend runs from 1 down, so progression 0 means the opposite of the target.
        float dangerTransitionCurrentTarget = Mathf.Lerp(1 - dangerTransitionTarget, dangerTransitionTarget, stateProgression);
        dangerTransition = Mathf.MoveTowards(dangerTransition, dangerTransitionCurrentTarget, deltaSpeed);

        // In Night, with nightLightValue 0.4 and progression 0.5, the goal is Lerp(1,0.4,0.5) =
        // 0.7.
        float lightCurrentTarget = Mathf.Lerp(lightDefault, lightTarget, stateProgression);
        light = Mathf.MoveTowards(light, lightCurrentTarget, deltaSpeed);

        float primaryLightCurrentTarget = Mathf.Lerp(primaryLightDefaultIntensity, primaryTargetIntensity, stateProgression);
        // MoveTowards never overshoots, so a large deltaTime lands each light exactly on its goal.
        primaryLightIntensity = Mathf.MoveTowards(primaryLightIntensity, primaryLightCurrentTarget, deltaSpeed * primaryLightSpeedFactor);
        float secondaryLightCurrentTarget = Mathf.Lerp(secondaryLightDefaultIntensity, secondaryTargetIntensity, stateProgression);
        secondaryLightIntensity = Mathf.MoveTowards(secondaryLightIntensity, secondaryLightCurrentTarget, deltaSpeed * secondaryLightSpeedFactor);
        float tertieryLightCurrentTarget = Mathf.Lerp(tertieryLightDefaultIntensity, tertieryTargetIntensity, stateProgression);
        tertieryLightIntensity = Mathf.MoveTowards(tertieryLightIntensity, tertieryLightCurrentTarget, deltaSpeed * tertieryLightSpeedFactor);
        float dangerLightCurrentTarget = Mathf.Lerp(dangerLightDefaultIntensity, dangerTargetIntensity, stateProgression);
        dangerLightIntensity = Mathf.MoveTowards(dangerLightIntensity, dangerLightCurrentTarget, deltaSpeed * dangerLightSpeedFactor);

        UpdateLight();

        // Stays dirty while any value still differs from its goal. Because MoveTowards lands
        // exactly on its target, exact float comparison ends the fade.
        dirty = dangerTransition != dangerTransitionTarget ||
                light != lightCurrentTarget ||
                primaryLightIntensity != primaryLightCurrentTarget ||
                secondaryLightIntensity != secondaryLightCurrentTarget ||
                tertieryLightIntensity != tertieryLightCurrentTarget ||
                dangerLightIntensity != dangerLightCurrentTarget;
    }
}
