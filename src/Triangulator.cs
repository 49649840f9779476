/*
 * Splits a simple polygon, given as its outline points, into triangles by ear clipping. It returns
 * a flat array of indices into the input points, three per triangle. Triangulate first orders the
 * vertices counter-clockwise using the signed area. It then repeatedly cuts off a convex corner
 * whose triangle holds no other vertex, until only two vertices remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class Triangulator
{
    private List<Vector2> m_points = new List<Vector2>();
 
    public Triangulator(Vector2[] points)
    {
        m_points = new List<Vector2>(points);
    }
 
    public int[] Triangulate()
    {
        List<int> indices = new List<int>();
 
        int n = m_points.Count;
        // Fewer than three points make no triangle, so an empty array is returned.
        if (n < 3)
            return indices.ToArray();
 
        int[] V = new int[n];
        // A positive signed area means the points run counter-clockwise, so V keeps input order;
        // otherwise V lists them backwards. Either way, the clipping always sees counter-clockwise
        // order.
        if (Area() > 0)
        {
            for (int v = 0; v < n; v++)
                V[v] = v;
        }
        else
        {
            for (int v = 0; v < n; v++)
                V[v] = n - 1 - v;
        }
 
        int nv = n;
        // Allows 2 * nv tries without cutting an ear, reset after every cut. When the tries run
        // out, as with self-intersecting outlines, the triangles found so far are returned.
        int count = 2 * nv;
        int v_count = 0;
        for (int m = 0, v = nv - 1; nv > 2;)
        {
            if ((count--) <= 0)
                return indices.ToArray();
 
            // u, v and w are three neighbouring positions in V, wrapping to 0 past the end.
            int u = v;
            if (nv <= u)
                u = 0;
            v = u + 1;
            if (nv <= v)
                v = 0;
            int w = v + 1;
            if (nv <= w)
                w = 0;
 
            // Example with the square (0,0),(1,0),(1,1),(0,1): the first try has u=3, v=0, w=1 and
            // cuts triangle 3,0,1, leaving V = [1,2,3]. It then cuts 1,2,3, and reversing gives
            // 3,2,1,1,0,3.
            if (Snip(u, v, w, nv, V))
            {
                int a, b, c, s, t;
                a = V[u];
                b = V[v];
                c = V[w];
                indices.Add(a);
                indices.Add(b);
                indices.Add(c);
                v_count++;
                // Removes the clipped middle vertex from V by shifting the later entries down one
                // place.
                for (s = v, t = v + 1; t < nv; s++, t++)
                    V[s] = V[t];
                nv--;
                count = 2 * nv;
            }
        }
        
        // Reversing the list flips each triangle's vertex order, so the returned triangles are
        // clockwise.
        indices.Reverse();
        return indices.ToArray();
    }
 
    /// <summary>
    /// Signed area by the shoelace formula: positive for counter-clockwise points, negative for
    /// clockwise.
    /// </summary>
    private float Area()
    {
        int n = m_points.Count;
        float A = 0.0f;
        for (int p = n - 1, q = 0; q < n; p = q++)
        {
            Vector2 pval = m_points[p];
            Vector2 qval = m_points[q];
            A += pval.x * qval.y - qval.x * pval.y;
        }
 
        return (A * 0.5f);
    }
 
    private bool Snip(int u, int v, int w, int n, int[] V)
    {
        int p;
        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];
        // The cross product must be positive, so reflex or collinear corners are never treated as
        // ears.
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
            return false;
        for (p = 0; p < n; p++)
        {
            // Any other remaining vertex inside or on the triangle blocks the cut.
            if (p == u || p == v || p == w) continue;
            Vector2 P = m_points[V[p]];
            if (InsideTriangle(A, B, C, P))
                return false;
        }
 
        return true;
    }
 
    private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;
 
        ax = C.x - B.x;  ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;
        apx= P.x - A.x;  apy= P.y - A.y;
        bpx = P.x - B.x; bpy = P.y - B.y;
        cpx = P.x - C.x; cpy = P.y - C.y;
 
        aCROSSbp = ax*bpy - ay*bpx;
        cCROSSap = cx*apy - cy*apx;
        bCROSScp = bx*cpy - by*cpx;
 
        // P counts as inside when it lies left of, or on, all three edges of the counter-clockwise
        // triangle, so points on an edge count as inside.
        return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
    }
}
