// Stand-in for 2D Toolkit's sprite and sprite definition.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
}

public class tk2dSpriteDefinition
{
    public Vector2[] uvs;
}
