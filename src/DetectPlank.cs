using UnityEngine;

public class DetectPlank : MonoBehaviour
{
  public EntityMovement movement;

  public void OnTriggerEnter(Collider col)
  {
    //if touching plank, won't be affected by invisible walls
    if(col.tag == "IgnoreWalls")
      movement.affectedByInvisibleWalls = false;
  }

  public void OnTriggerStay(Collider col)
  {
    //if touching plank, won't be affected by invisible walls
    //This is important, because we switch between multiple collider-gameobjects, stay is to ensure that we have made the change
    if(col.tag == "IgnoreWalls")
      movement.affectedByInvisibleWalls = false;
  }

  public void OnTriggerExit(Collider col)
  {
    //when no longer touching plank, will be affected by invisible walls as normal
    if(col.tag == "IgnoreWalls")
      movement.affectedByInvisibleWalls = true;
  }

  public void UpdateRotation(Vector3 direction)
  {
    transform.rotation = Quaternion.LookRotation(direction);
  }
}
