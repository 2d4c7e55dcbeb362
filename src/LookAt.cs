using UnityEngine;

public class LookAt : Script
{
    public float rotationSpeed = 180;
    public Transform target;

    // Use this for initialization
    private void Start()
    {
        Transform.rotation = Quaternion.identity;
    }

    // Update is called once per frame
    private void Update()
    {
        // Don't rotate when time is stopped, as it causes trouble with the new 2D GUI provided (in Unity 4.6)
        if (Time.timeScale < float.Epsilon)
        {
            return;
        }

        var targetRotation = Quaternion.LookRotation(target.position - Transform.position);
        Transform.rotation = Quaternion.RotateTowards(Transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
    }
}
