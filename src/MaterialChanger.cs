/*
 * Cycles the object's renderer through the materials array, moving to the next material when a
 * first touch begins or the A key is pressed and wrapping to index 0 after the last one. It also
 * draws the current material's name on screen.
 */
using UnityEngine;

public class MaterialChanger : MonoBehaviour
{
    public Material[] materials;

    private int index;

    private void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                index = (index + 1)%materials.Length;
                gameObject.GetComponent<Renderer>().sharedMaterial = materials[index];
            }
        }

        if (Input.GetKeyDown(KeyCode.A))
        {
            index = (index + 1)%materials.Length;
            gameObject.GetComponent<Renderer>().sharedMaterial = materials[index];
        }
    }

    private void OnGUI()
    {
        GUI.Label(
            new Rect(10, 10, 150, 100),
            gameObject.GetComponent<Renderer>().sharedMaterial.name
            );
    }
}
