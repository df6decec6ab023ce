/*
 * Turns a single-finger drag into a z rotation of the object; input is ignored while Active is
 * false.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchControl : MonoBehaviour
{
    public Vector2 startPos;
    public bool Active;

    public float RotationFactor = 0.7f;


    private void Update()
    {
        if (!Active)
        {
            return;
        }


        if (Input.touchCount > 0)
        {
            Touch finger = Input.GetTouch(0);

            switch (finger.phase)
            {
                case TouchPhase.Began:
                    // Only the first touch is read; the drag is measured from where it began.
                    startPos = finger.position;
                    break;

                case TouchPhase.Ended:
                case TouchPhase.Moved:
                    Rotate(finger.position - startPos);
                    break;
            }
        }
    }

    
    //ROTATE CONTROL
    private void Rotate(Vector2 direction)
    {
        // The angle is set, not added: dragging 100 px right and 50 px up gives 150 * 0.7 = 105
        // degrees, and a new drag starts again from 0 rather than from the previous angle.
        transform.eulerAngles = Vector3.forward * (direction.x + direction.y) * RotationFactor;
    }
}
