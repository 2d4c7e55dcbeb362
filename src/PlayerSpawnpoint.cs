/*
 * Registers itself in Instance on Awake and hides all child renderers on Start. SetToPosition
 * copies its position and rotation onto the object passed in.
 */
using UnityEngine;

public class PlayerSpawnpoint : Script {

    public static PlayerSpawnpoint Instance { get; private set; }

    private void Awake() {
        Instance = this;
    }

    private void Start() {
        SetInvisible();
    }

    private void SetInvisible() {
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers) {
            renderer.enabled = false;
        }
    }

    public void SetToPosition(GameObject o) {
        o.transform.position = Transform.position;
        o.transform.rotation = Transform.rotation;
    }
}
