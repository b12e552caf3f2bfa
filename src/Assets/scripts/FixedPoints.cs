/*
 * Holds each lane's spawn transform and the matching end transform, indexed by lane number.
 */
using UnityEngine;

public class FixedPoints : MonoBehaviour
{
    public Transform[] points;
    public Transform[] endpoints;
}
