/*
 * Describes an axis-aligned rectangle by its center, width and height, plus two colors kept
 * alongside it for drawing handles. The setters store values without checks. The edge properties
 * are computed on every read from the center and the half sizes, so changing Width, Height or
 * CenterPosition moves the edges at once. Top lies above Bottom because Top adds half the height
 * to the center's y.
 */
using System;
using UnityEngine;

[Serializable]
public class SpawnAreaData
{
    [SerializeField]
    private float m_height = 10.0f;

    [SerializeField]
    private float m_width = 10.0f;

    [SerializeField]
    private Color m_handles_rect_face_color = Color.white;

    [SerializeField]
    private Color m_handles_rect_outline_color = Color.magenta;

    [SerializeField]
    private Vector2 m_center_position = MathHelper.VECTOR2_ZERO;

    public float Height
    {
        get
        {
            return m_height;
        }

        set
        {
            m_height = value;
        }
    }

    public float Width
    {
        get
        {
            return m_width;
        }
        
        set
        {
            m_width = value;
        }
    }

    public Color HandlesRectFaceColor
    {
        get
        {
            return m_handles_rect_face_color;
        }

        set
        {
            m_handles_rect_face_color = value;
        }
    }

    public Color HandlesRectOutlineColor
    {
        get
        {
            return m_handles_rect_outline_color;
        }

        set
        {
            m_handles_rect_outline_color = value;
        }
    }

    public Vector2 CenterPosition
    {
        get
        {
            return m_center_position;
        }

        set
        {
            m_center_position = value;
        }
    }

    public float HeightFromCenter
    {
        get
        {
            return Height * 0.5f;
        }
    }

    public float WidthFromCenter
    {
        get
        {
            return Width * 0.5f;
        }
    }

    /// <summary>
    /// With the default width of 10 and a center of (2, 0), WidthFromCenter is 5, so Left is -3 and
    /// Right is 7.
    /// </summary>
    public float Left
    {
        get
        {
            return CenterPosition.x - WidthFromCenter;
        }
    }

    public float Right
    {
        get
        {
            return CenterPosition.x + WidthFromCenter;
        }
    }

    public float Top
    {
        get
        {
            return CenterPosition.y + HeightFromCenter;
        }
    }

    public float Bottom
    {
        get
        {
            return CenterPosition.y - HeightFromCenter;
        }
    }
}
