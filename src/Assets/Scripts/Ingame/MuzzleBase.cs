/*
 * Empty base component whose virtual Awake and Update muzzle subclasses override.
 */
using UnityEngine;

public class MuzzleBase : MonoBehaviour
{
    protected virtual void Awake()
    {

    }

    protected virtual void Update()
    {

    }
}
