using UnityEngine;

/// <summary>
/// Base of the level monsters. Update keeps _isActive true while the monster stands inside the main
/// camera's view, so sounds and effects play only for monsters the player can see.
/// </summary>
public abstract class BaseMonster : MonoBehaviour
{
    public bool IsDie;
    protected bool _isActive;

    protected virtual void Update()
    {
        Camera camera = Camera.main;
        if (camera == null)
        {
            _isActive = false;
            return;
        }
        // Half extents of the orthographic view, for example size 5 on a 16:9 screen gives 8.9 by 5.
        float halfHeight = camera.orthographicSize;
        float halfWidth = halfHeight * Screen.width / Screen.height;
        Vector3 offset = transform.position - camera.transform.position;
        _isActive = Mathf.Abs(offset.x) <= halfWidth && Mathf.Abs(offset.y) <= halfHeight;
    }

    public virtual void Die()
    {
        IsDie = true;
    }

    public abstract void Reset();
}
