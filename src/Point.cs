using System;
using UnityEngine;

/// <summary>
/// A tile coordinate on the grid. A tile (x, y) stands at the world position (x, 0, y); y grows upwards on the
/// screen, so DIRECTION_UP is (0, 1).
/// </summary>
[Serializable]
public class Point
{
    public int x;
    public int y;

    public static Point DIRECTION_UP
    {
        get { return new Point(0, 1); }
    }

    public static Point DIRECTION_RIGHT
    {
        get { return new Point(1, 0); }
    }

    public static Point DIRECTION_DOWN
    {
        get { return new Point(0, -1); }
    }

    public static Point DIRECTION_LEFT
    {
        get { return new Point(-1, 0); }
    }

    public Point()
    {
    }

    public Point(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// The tile under a world position: x from its x, y from its z.
    /// </summary>
    public Point(Vector3 position)
    {
        this.x = Mathf.RoundToInt(position.x);
        this.y = Mathf.RoundToInt(position.z);
    }

    public Point(Point other)
    {
        this.x = other.x;
        this.y = other.y;
    }

    /// <summary>
    /// Euclidean distance between the two tiles.
    /// </summary>
    public float VectorDistance(Point other)
    {
        float dx = other.x - this.x;
        float dy = other.y - this.y;
        return Mathf.Sqrt(dx * dx + dy * dy);
    }

    /// <summary>
    /// Turns this into a unit step: each coordinate becomes -1, 0 or 1.
    /// </summary>
    public void Normalize()
    {
        this.x = Math.Sign(this.x);
        this.y = Math.Sign(this.y);
    }

    public static Point operator +(Point a, Point b)
    {
        return new Point(a.x + b.x, a.y + b.y);
    }

    public static Point operator -(Point a, Point b)
    {
        return new Point(a.x - b.x, a.y - b.y);
    }

    public static Point operator -(Point a)
    {
        return new Point(-a.x, -a.y);
    }

    public static Point operator *(Point a, int factor)
    {
        return new Point(a.x * factor, a.y * factor);
    }

    public static bool operator ==(Point a, Point b)
    {
        if (ReferenceEquals(a, b))
        {
            return true;
        }
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
        {
            return false;
        }
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Point a, Point b)
    {
        return !(a == b);
    }

    /// <summary>
    /// The world position of the tile.
    /// </summary>
    public static implicit operator Vector3(Point point)
    {
        return new Vector3(point.x, 0f, point.y);
    }

    public override bool Equals(object other)
    {
        return this == (other as Point);
    }

    public override int GetHashCode()
    {
        return (this.x * 73856093) ^ (this.y * 19349663);
    }

    public override string ToString()
    {
        return "(" + this.x + ", " + this.y + ")";
    }
}
