/*
 * Marks a rail end in the editor with a cube of edge length size, green for Start and red for End,
 * plus a five-unit line along the point's forward direction.
 */
using UnityEngine;

public class TrainStartEndPoint : Script
{
    public enum EndPoint
    {
        Start,
        End
    }

    public EndPoint endpoint;
    public float size = 15f;

    private void OnDrawGizmos()
    {
        switch (endpoint)
        {
            case EndPoint.Start:
                Gizmos.color = Color.green;
                break;
            case EndPoint.End:
                Gizmos.color = Color.red;
                break;
        }

        Gizmos.DrawCube(Transform.position, new Vector3(size, size, size));
        Debug.DrawLine(Transform.position, Transform.position + Transform.forward * 5);
    }
}
