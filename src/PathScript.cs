/*
 * Shows one path segment on a tile. SetPath activates the object, rotates it about z by angle and
 * picks the turn, straight or end sprite. NULL hides the object and the point marker, and other
 * types keep the current sprite. SetPoint only turns the marker on.
 */
using UnityEngine;

public class PathScript : MonoBehaviour
{
    public Sprite turnSprite, straightSprite, endSprite;
    public GameObject pointObject;
    SpriteRenderer _spriteRend;

    private void Awake()
    {
        _spriteRend = GetComponent<SpriteRenderer>();
    }

    public void SetPath(PathType type, float angle)
    {
        gameObject.SetActive(true);
        transform.rotation = Quaternion.Euler(0, 0, angle);
        if (type == PathType.TURN)
            _spriteRend.sprite = turnSprite;
        else if (type == PathType.STRAIGHT)
            _spriteRend.sprite = straightSprite;
        else if (type == PathType.END)
            _spriteRend.sprite = endSprite;
        else if (type == PathType.NULL)
        {
            gameObject.SetActive(false);
            _spriteRend.sprite = null;
            if (pointObject != null)
                pointObject.SetActive(false);
        }
    }

    public void SetPoint()
    {
        pointObject.SetActive(true);
    }
}
