// Stand-in for the A* Pathfinding Project 3.0 (namespace Pathfinding): a Seeker that searches a
// five-unit grid over the walkable ground (colliders on layer 8, "Pathable"), kept clear of solid
// colliders, and hands the path back on the next frame as A* does. RandomPath and FleePath walk
// grid steps at random / away from a point. Lengths are in A*'s units, 1000 to the world unit.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// Seeker.StartPath builds a fresh grid of five-unit cells from the enabled, non-trigger
    /// colliders of active objects, snaps the start to the nearest cell and lets the path type
    /// search it: plain Path runs A* to the cell nearest its end, RandomPath takes random unvisited
    /// steps until its length is walked or it is boxed in, and FleePath takes only steps that move
    /// away from its point. No ground, or a search that finds nothing, sets error; the callback
    /// runs on the next frame.
    /// </summary>
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public bool error;
        public Vector3[] vectorPath = new Vector3[0];
        internal Vector3 start, end;
        internal virtual List<(int, int)> Search(Grid g, (int, int) from) => g.AStar(from, g.Nearest(end));
    }

    public class RandomPath : Path
    {
        internal readonly int length;
        public RandomPath(Vector3 start, int length, OnPathDelegate callback) { this.start = start; this.length = length; }
        internal virtual bool Allowed(Grid g, (int, int) from, (int, int) to) => true;
        internal override List<(int, int)> Search(Grid g, (int, int) from)
        {
            var path = new List<(int, int)> { from };
            var seen = new HashSet<(int, int)> { from };
            for (float walked = 0; walked < length / 1000f;)
            {
                var cur = path[path.Count - 1];
                var next = g.Neighbours(cur).Where(n => !seen.Contains(n) && Allowed(g, cur, n)).ToList();
                if (next.Count == 0) break;
                var pick = next[UnityEngine.Random.Range(0, next.Count)];
                walked += Vector3.Distance(g.World(cur), g.World(pick));
                path.Add(pick); seen.Add(pick);
            }
            return path.Count > 1 ? path : null;
        }
    }

    public class FleePath : RandomPath
    {
        readonly Vector3 avoid;
        public FleePath(Vector3 start, Vector3 avoid, int length, OnPathDelegate callback) : base(start, length, callback) { this.avoid = avoid; }
        internal override bool Allowed(Grid g, (int, int) from, (int, int) to) =>
            Vector3.Distance(g.World(to), avoid) > Vector3.Distance(g.World(from), avoid);
    }

    public class Seeker : MonoBehaviour
    {
        public void StartPath(Vector3 start, Vector3 end, OnPathDelegate callback) => StartPath(new Path { start = start, end = end }, callback, -1);
        /// <summary>
        /// graphMask is ignored here, unlike A*, where it limits which graphs are searched.
        /// </summary>
        public void StartPath(Path p, OnPathDelegate callback, int graphMask)
        {
            var g = new Grid(gameObject);
            var from = g.Nearest(p.start);
            var cells = g.Any ? p.Search(g, from) : null;
            p.error = cells == null;
            if (!p.error) p.vectorPath = cells.Select(g.World).ToArray();
            Engine.NextFrame(() => callback?.Invoke(p));
        }
    }

    internal class Grid
    {
        public const int Cell = 5;
        readonly Dictionary<(int, int), float> ground = new Dictionary<(int, int), float>();
        public bool Any => ground.Count > 0;
        public Grid(GameObject self)
        {
            var colliders = Engine.Live.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled && !c.isTrigger).ToList();
            var solid = colliders.Where(c => c.gameObject.layer != 8 && !(c is CharacterController) && c.transform.root != self.transform.root).Select(c => c.bounds).ToList();
            foreach (var c in colliders.Where(c => c.gameObject.layer == 8))
            {
                Bounds b = c.bounds;
                for (int x = Mathf.FloorToInt(b.min.x / Cell) + 1; x * Cell < b.max.x; x++)
                    for (int z = Mathf.FloorToInt(b.min.z / Cell) + 1; z * Cell < b.max.z; z++)
                    {
                        var foot = new Bounds(new Vector3(x * Cell, b.max.y + 1f, z * Cell), new Vector3(Cell * 0.6f, 1.6f, Cell * 0.6f));
                        if (solid.Any(s => s.Intersects(foot))) continue;
                        if (!ground.TryGetValue((x, z), out var y) || b.max.y > y) ground[(x, z)] = b.max.y;
                    }
            }
        }
        public Vector3 World((int x, int z) n) => new Vector3(n.x * Cell, ground[n], n.z * Cell);
        public (int, int) Nearest(Vector3 p) =>
            ground.Keys.OrderBy(k => Vector3.SqrMagnitude(World(k) - new Vector3(p.x, World(k).y, p.z))).FirstOrDefault();
        public IEnumerable<(int, int)> Neighbours((int x, int z) n)
        {
            for (int dx = -1; dx <= 1; dx++)
                for (int dz = -1; dz <= 1; dz++)
                {
                    var m = (n.x + dx, n.z + dz);
                    // A diagonal step needs both sides open, so paths do not cut corners.
                    if ((dx != 0 || dz != 0) && ground.ContainsKey(m) && ground.ContainsKey((n.x + dx, n.z)) && ground.ContainsKey((n.x, n.z + dz))) yield return m;
                }
        }
        public List<(int, int)> AStar((int, int) from, (int, int) to)
        {
            var cost = new Dictionary<(int, int), float> { [from] = 0 };
            var came = new Dictionary<(int, int), (int, int)>();
            var open = new PriorityQueue<(int, int), float>();
            open.Enqueue(from, 0);
            while (open.TryDequeue(out var cur, out _))
            {
                if (cur.Equals(to))
                {
                    var path = new List<(int, int)> { cur };
                    while (came.TryGetValue(cur, out cur)) path.Insert(0, cur);
                    return path;
                }
                foreach (var n in Neighbours(cur))
                {
                    float c = cost[cur] + Vector3.Distance(World(cur), World(n));
                    if (cost.TryGetValue(n, out var old) && old <= c) continue;
                    cost[n] = c; came[n] = cur;
                    open.Enqueue(n, c + Vector3.Distance(World(n), World(to)));
                }
            }
            return null;
        }
    }
}
