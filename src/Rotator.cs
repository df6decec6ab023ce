/*
 * Spins its object around the world origin on RotateDirection at SpawnerRotate degrees per second;
 * the startup call SetRotate(30) gives 30 + 30/5 = 36.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float SpawnerRotate = 0;
    public Vector3 RotateDirection = Vector3.forward;

    private void Start()
    {
        SetRotate(30);
    }

    private void FixedUpdate()
    {
        transform.RotateAround(Vector2.zero, RotateDirection, SpawnerRotate * Time.deltaTime);
    }

    private void SetRotate(int Level)
    {
        SpawnerRotate = Level + (Level / 5);
    }
}
