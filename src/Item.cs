using UnityEngine;

/// <summary>
/// Base class for items that can be dropped.
/// </summary>
public abstract class Item : MonoBehaviour
{
    /// <summary>
    /// Each concrete item type must override this with its own drop behaviour.
    /// </summary>
    public abstract void Drop();
}
