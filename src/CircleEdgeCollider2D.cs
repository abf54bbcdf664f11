/*
 * Builds a closed ring of points for the sibling EdgeCollider2D and rebuilds it at runtime
 * whenever NumPoints or Radius has changed since the last build.
 */
using UnityEngine;

public class CircleEdgeCollider2D : MonoBehaviour
{
    private EdgeCollider2D EdgeCollider;
    private float CurrentRadius;

    public float Radius = 1f;
    public int NumPoints = 32;

    // Use this for initialization
    void Start()
    {
        CreateCircle();
    }

    // Update is called once per frame
    void Update()
    {
        // The collider holds NumPoints + 1 points because the first point is repeated at the end
        // to close the ring, so a mismatch here means NumPoints was changed.
        if (NumPoints + 1 != EdgeCollider.pointCount || CurrentRadius != Radius)
        {
            CreateCircle();
        }
    }

    private void CreateCircle()
    {
        Vector2[] points = new Vector2[NumPoints + 1];
        EdgeCollider = GetComponent<EdgeCollider2D>();

        for (int i = 0; i <= NumPoints; i++)
        {
            // With NumPoints 4 the angles are 0, π/2, π, 3π/2 and 2π; the last one lands on the
            // same spot as the first, which closes the loop.
            float angle = ((float)i / NumPoints) * Mathf.PI * 2;

            // Sin feeds x and Cos feeds y, so point 0 is (0, Radius) at the top and the points run
            // clockwise: π/2 gives (Radius, 0).
            points[i] = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * Radius;
        }

        EdgeCollider.points = points;
        CurrentRadius = Radius;
    }
}
