/*
 * Holds one sample of a recorded ghost: the car's position and rotation at that moment.
 */
using UnityEngine;

public class CarRecordData
{
    public Vector3 position;
    public Quaternion rotation;

    public CarRecordData(Vector3 position, Quaternion rotation)
    {
        this.position = position;
        this.rotation = rotation;
    }
}
