// Stand-in for the Poly2Tri C# port: triangulates a simple polygon by ear clipping.
using System;
using System.Collections.Generic;

namespace Poly2Tri
{
    public class PolygonPoint
    {
        public double X, Y;
        public float Xf { get { return (float)X; } }
        public float Yf { get { return (float)Y; } }

        public PolygonPoint(double x, double y) { X = x; Y = y; }
    }

    public struct FixedArray3<T>
    {
        public T _0, _1, _2;
    }

    public class DelaunayTriangle
    {
        public FixedArray3<PolygonPoint> Points;

        public DelaunayTriangle(PolygonPoint a, PolygonPoint b, PolygonPoint c)
        {
            Points._0 = a; Points._1 = b; Points._2 = c;
        }
    }

    public class Polygon
    {
        internal readonly List<PolygonPoint> puntos;
        public IList<DelaunayTriangle> Triangles { get; } = new List<DelaunayTriangle>();

        public Polygon(IList<PolygonPoint> points)
        {
            if (points == null || points.Count < 3) throw new ArgumentException("List has fewer than 3 points", "points");
            puntos = new List<PolygonPoint>(points);
        }
    }

    public static class P2T
    {
        /// <summary>
        /// Ear clipping in this stub gives a valid triangulation but not the constrained Delaunay
        /// one that Poly2Tri's sweep builds, so the triangles can differ for the same polygon, and
        /// holes and Steiner points are not supported.
        /// </summary>
        public static void Triangulate(Polygon p)
        {
            List<PolygonPoint> pts = p.puntos;
            if (pts.Count < 3) throw new ArgumentException("List has fewer than 3 points");
            p.Triangles.Clear();

            double area = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                PolygonPoint a = pts[i], b = pts[(i + 1) % pts.Count];
                area += a.X * b.Y - b.X * a.Y;
            }
            if (area == 0 || double.IsNaN(area)) throw new InvalidOperationException("Polygon has no area");

            // Work on a counter-clockwise ring so every ear comes out counter-clockwise.
            List<PolygonPoint> anillo = new List<PolygonPoint>(pts);
            if (area < 0) anillo.Reverse();

            int inicio = 0;
            while (anillo.Count > 3)
            {
                int n = anillo.Count, oreja = -1;
                for (int k = 0; k < n && oreja < 0; k++)
                {
                    int i = (inicio + k) % n;
                    if (EsOreja(anillo, i)) oreja = i;
                }
                if (oreja >= 0)
                {
                    p.Triangles.Add(new DelaunayTriangle(anillo[(oreja + n - 1) % n], anillo[oreja], anillo[(oreja + 1) % n]));
                    anillo.RemoveAt(oreja);
                    inicio = oreja % anillo.Count;
                    continue;
                }
                // No ear: drop a degenerate corner (collinear or repeated point) without a triangle.
                int degenerado = -1;
                for (int i = 0; i < n && degenerado < 0; i++)
                    if (Cruz(anillo[(i + n - 1) % n], anillo[i], anillo[(i + 1) % n]) == 0) degenerado = i;
                if (degenerado < 0) throw new InvalidOperationException("Polygon is not simple");
                anillo.RemoveAt(degenerado);
                inicio = degenerado % anillo.Count;
            }
            if (Cruz(anillo[0], anillo[1], anillo[2]) > 0)
                p.Triangles.Add(new DelaunayTriangle(anillo[0], anillo[1], anillo[2]));
            if (p.Triangles.Count == 0) throw new InvalidOperationException("Polygon has no area");
        }

        static double Cruz(PolygonPoint a, PolygonPoint b, PolygonPoint c)
        {
            return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
        }

        static bool EsOreja(List<PolygonPoint> anillo, int i)
        {
            int n = anillo.Count;
            PolygonPoint a = anillo[(i + n - 1) % n], b = anillo[i], c = anillo[(i + 1) % n];
            if (Cruz(a, b, c) <= 0) return false;
            for (int j = 0; j < n; j++)
            {
                PolygonPoint q = anillo[j];
                if (Igual(q, a) || Igual(q, b) || Igual(q, c)) continue;
                if (Cruz(a, b, q) >= 0 && Cruz(b, c, q) >= 0 && Cruz(c, a, q) >= 0) return false;
            }
            return true;
        }

        static bool Igual(PolygonPoint p, PolygonPoint q) { return p.X == q.X && p.Y == q.Y; }
    }
}
