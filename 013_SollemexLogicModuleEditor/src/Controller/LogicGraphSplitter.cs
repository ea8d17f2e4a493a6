/*
 * Splits a set of nodes joined by directed connections into separately connected groups and orders
 * each group so that every node comes before the nodes it feeds, throwing
 * InvalidOperationException when a cycle is found. Objects and connections are wrapped in Vertex
 * and Edge instances whose Color is shared traversal state: a first depth-first pass that ignores
 * edge direction groups the vertices, the colors are reset to White, and a second directed pass
 * per group yields a reversed post-order. The PageElements extension feeds node ids through this
 * and packs each ordered group, with its connections and node descriptions, into a LogicGraph
 * carrying the page name and id.
 */
namespace Sollemex.LogicModule.Editor.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using global::LogicModule.Engine.Core.LogicPageModel;

    public static class LogicGraphSplitter
    {
        private const string GraphContainsCycle = "Graph contains a cycle.";

        /// <summary>
        /// Traversal state of a vertex: White not yet visited, Grey while its neighbours are being
        /// visited, Black once it is finished and appended to the output.
        /// </summary>
        private enum Color
        {
            White,
            Grey,
            Black
        }

        /// <summary>
        /// Returns one LogicGraph per connected group; node descriptions are added in the group's
        /// dependency order, and only for ids present in NodeDescriptions.
        /// </summary>
        public static IEnumerable<LogicGraph> SplitGraphs(this PageElements pageElements)
        {
            if (pageElements == null)
            {
                throw new ArgumentNullException("pageElements");
            }

            var nodeDescriptions = pageElements.NodeDescriptions;
            var connections = pageElements.Connections;

            var orderedNodes = GetOrderedNodes(connections, nodeDescriptions);

            var result = new List<LogicGraph>();
            foreach (var graphNode in orderedNodes)
            {
                var logicGraph = new LogicGraph();

                // A connection belongs to the group if either end's id is in it; since groups are
                // connected components, both ends land in the same group.
                foreach (var con in connections.Where(con => graphNode.Contains(GetId(con.Key)) || graphNode.Contains(GetId(con.Value))))
                {
                    logicGraph.Add(con.Key, con.Value);
                }

                foreach (var nodeId in graphNode)
                {
                    if (nodeDescriptions.ContainsKey(nodeId))
                    {
                        logicGraph.Add(nodeId, nodeDescriptions[nodeId]);
                    }
                }

                logicGraph.PageName = pageElements.LogicPageName;
                logicGraph.PageId = pageElements.LogicPageId;
                result.Add(logicGraph);
            }

            return result;
        }

        /// <summary>
        /// Every connection endpoint must be among objects, otherwise WrapEdges throws from First.
        /// Example: objects A, B, C, D with A-&gt;B and B-&gt;C give two arrays, A, B, C in that
        /// order, and D alone.
        /// </summary>
        public static IEnumerable<T>[] SplitAndSortGraphs<T>(IEnumerable<T> objects, IEnumerable<Tuple<T, T>> connections)
        {
            var vertices = WrapObjects(objects);
            var edges = WrapEdges(connections, vertices);

            var graphs = SplitGraphs(vertices, edges);
            // The split pass leaves every vertex Black, and SearchDepthFirst only starts DfsVisit
            // on White vertices, so without this reset the sorting pass would emit nothing.
            foreach (var u in vertices)
            {
                u.Color = Color.White;
            }

            return graphs.Select(graph => SearchDepthFirst(graph.Value, edges)).ToArray();
        }

        private static IEnumerable<IEnumerable<string>> GetOrderedNodes(IEnumerable<KeyValuePair<NodePort, NodePort>> connections, IDictionary<string, NodeDescription> nodeDescriptions)
        {
            if (nodeDescriptions == null)
            {
                throw new ArgumentNullException("nodeDescriptions");
            }

            // Node description keys become the vertices and each connection a pair of node ids, so
            // grouping and ordering work on strings compared by value.
            return SplitAndSortGraphs(nodeDescriptions.Keys, connections.Select(connection => Tuple.Create(GetId(connection.Key), GetId(connection.Value))).ToArray());
        }

        private static string GetId(NodePort port)
        {
            return port == null ? port.UniqueId : port.NodeId;
        }

        private static IDictionary<Vertex<T>, List<Vertex<T>>> SplitGraphs<T>(IEnumerable<Vertex<T>> vertices, IEnumerable<Edge<T>> edges)
        {
            CheckForSelfCycle(edges);

            var graphs = new Dictionary<Vertex<T>, List<Vertex<T>>>();
            foreach (var u in vertices)
            {
                // Each still-White vertex starts a new group, keyed by that vertex, holding every
                // vertex reachable from it when edge direction is ignored.
                if (u.Color == Color.White)
                {
                    var ordered = new List<Vertex<T>>();
                    DfsVisitSplit(u, edges, ordered);
                    graphs.Add(u, ordered);
                }
            }

            return graphs;
        }

        private static void CheckForSelfCycle<T>(IEnumerable<Edge<T>> edges)
        {
            // A connection from a node to itself is rejected up front because the directed pass
            // would not catch it: a vertex is only pushed onto pathStack when descending from it,
            // so it is not on the stack while its own edges are checked.
            if (edges.Any(x => Equals(x.Source, x.Target)))
            {
                throw new InvalidOperationException(GraphContainsCycle);
            }
        }

        private static IEnumerable<Edge<T>> WrapEdges<T>(IEnumerable<Tuple<T, T>> connections, IEnumerable<Vertex<T>> vertices)
        {
            // Endpoints are matched to the single Vertex instance made for each object, so all
            // edges share those instances and see their Color changes.
            return connections.Select(connection => new Edge<T>(vertices.First(v => Equals(v.Object, connection.Item1)), vertices.First(v => Equals(v.Object, connection.Item2)))).ToArray();
        }

        private static IEnumerable<Vertex<T>> WrapObjects<T>(IEnumerable<T> objects)
        {
            return objects.Select(vertex => new Vertex<T> { Object = vertex }).ToArray();
        }

        private static void DfsVisitSplit<T>(Vertex<T> u, IEnumerable<Edge<T>> edges, IList<Vertex<T>> ordered)
        {
            foreach (var v in GetAdjacentVertexes(u, edges))
            {
                u.Color = Color.Grey;
                if (v.Color == Color.White)
                {
                    DfsVisitSplit(v, edges, ordered);
                }
            }

            u.Color = Color.Black;
            ordered.Add(u);
        }
        private static IEnumerable<Vertex<T>> GetAdjacentVertexes<T>(Vertex<T> source, IEnumerable<Edge<T>> edges)
        {
            // Yields the opposite end of every edge touching source in either direction, which
            // makes the split pass follow connections both ways.
            return edges.Where(edge => new[] { edge.Source.Object, edge.Target.Object }.Any(x => Equals(x, source.Object))).Select(x => Equals(source.Object, x.Target.Object) ? x.Source : x.Target);
        }

        private static IEnumerable<T> SearchDepthFirst<T>(IEnumerable<Vertex<T>> vertices, IEnumerable<Edge<T>> edges)
        {
            var nodes = vertices;
            // HasRootNode returns true when every vertex in the group is the target of some edge;
            // such a group has no starting point and is rejected as cyclic.
            var haveRootNode = HasRootNode(nodes, edges);
            if (haveRootNode)
            {
                throw new InvalidOperationException(GraphContainsCycle);
            }

            var ordered = new List<T>();

            // Holds the vertices on the current descent path, which tells an edge back into that
            // path apart from an edge to a vertex already finished along another path.
            var pathStack = new Stack<Vertex<T>>();

            foreach (var u in nodes)
            {
                if (u.Color == Color.White)
                {
                    DfsVisit(u, edges, ordered, pathStack);
                }
            }

            // Vertices are appended after all their targets, so reversing puts each source before
            // its targets; for A->B and B->C the list is C, B, A and becomes A, B, C.
            ordered.Reverse();
            return ordered;
        }

        private static bool HasRootNode<T>(IEnumerable<Vertex<T>> nodes, IEnumerable<Edge<T>> edges)
        {
            // Except compares Vertex instances by reference, which works because edge targets are
            // the same wrapped instances as the group lists.
            var rootNodes = nodes.Except(edges.Select(edge => edge.Target));
            var haveRootNode = rootNodes.Any();
            return !haveRootNode;
        }

        private static void DfsVisit<T>(Vertex<T> source, IEnumerable<Edge<T>> edges, IList<T> ordered, Stack<Vertex<T>> pathStack)
        {
            // Unlike the split pass, this follows edges only from source to target, and only those
            // edges stay within the group.
            var s = from edge in edges
                    where Equals(edge.Source.Object, source.Object)
                    select edge.Target;

            foreach (var u in s)
            {
                source.Color = Color.Grey;
                if (u.Color == Color.White)
                {
                    pathStack.Push(source);
                    DfsVisit(u, edges, ordered, pathStack);
                    pathStack.Pop();
                }
                else if (pathStack.Contains(u))
                {
                    // A target that is already visited and still on the descent path closes a
                    // loop; one that is finished but off the path is a shared descendant and is
                    // skipped.
                    throw new InvalidOperationException(GraphContainsCycle);
                }
            }

            source.Color = Color.Black;
            ordered.Add(source.Object);
        }


        /// <summary>
        /// Directed connection from Source to Target between two wrapped vertices, fixed at
        /// construction.
        /// </summary>
        class Edge<T>
        {
            private readonly Vertex<T> source;
            private readonly Vertex<T> target;

            public Edge(Vertex<T> source, Vertex<T> target)
            {
                this.source = source;
                this.target = target;
            }

            public Vertex<T> Source
            {
                get { return source; }
            }

            public Vertex<T> Target
            {
                get { return target; }
            }

            public override string ToString()
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} -> {1}", Source, Target);
            }
        }

        /// <summary>
        /// Wraps one object with its traversal color, which starts White; without an Equals
        /// override, comparisons of vertices are by instance.
        /// </summary>
        class Vertex<T>
        {
            public Vertex()
            {
                Color = Color.White;
            }
            public T Object { get; set; }
            public Color Color { get; set; }

            public override string ToString()
            {
                return Object.ToString();
            }
        }
    }
}
