/*
 * Keeps an undirected tree as adjacency lists and picks a central node as its root. After nodes
 * and edges are added, GetNewRoot runs two breadth-first searches to find a longest path and
 * returns its middle node.
 */
using System.Collections.Generic;

namespace TelbeVo.Services.NetworkDiagram
{
    // 木構造かつ、グラフは無向グラフを想定
    public partial class TreeRerooting<T>
    {
        /// <summary>
        /// Adjacency lists keyed by node; AddEdge writes each edge into both endpoints' lists.
        /// </summary>
        private readonly Dictionary<T, List<T>> _graph = new();

        // あるノードから隣接するノードのIDを取得
        public List<T> GetEdges(T node)
        {
            _graph.TryGetValue(node, out var @out);

            // Hands back the stored list itself, so changing it changes the graph; an unknown node
            // gets a new empty list.
            return @out ?? [];
        }

        public void AddNode(T node) => _graph.TryAdd(node, []);

        public T GetNewRoot(T currentRoot)
        {
            // BFSを２回実行することで直径を求める
            var (farestNode1, _, _) = BFS(currentRoot);
            // The farthest node from any start ends a longest path; searching again from it finds
            // the other end, and its parent links trace that path.
            var (farestNode2, _, parents) = BFS(farestNode1);

            // 直径を求める手順
            // ・２回目のBFSから、farestNode1からfarestNode2に到達するためには「どのノードを返ってくれば良いのか（「parents」viz.「Parents」）」が分かる
            // ・ここで、farestNode1からfarestNode2までの経路が求まる
            // ・もし、奇数個のノードから成る経路だったら
            //   ・中心はただ一つ求まるので、これをそのまま根に設定した方が良いよね
            // ・もし偶数個のノードから成る経路だったら
            //   ・中心が２つになるので、そのうちの一方を根に設定する

            var currentNode = farestNode2;
            var path = new List<T>();

            // farestNode1 has no parent entry, so the loop stops there without adding it.
            while (parents.ContainsKey(currentNode))
            {
                path.Add(currentNode);

                currentNode = parents[currentNode];
            }

            // farestNode2 -> farestNode1の順番に並んでいるので、逆順にする
            path.Reverse();

            // Also reached when currentRoot is isolated or was never added.
            if (path.Count == 0)
                return currentRoot; // edge case：ノードが１つもない場合
            else if (path.Count % 2 == 1) // 奇数個のノードから成る経路だった場合、真ん中のノードを選ぶ
                return path[path.Count / 2];
            else // 偶数個のノードから成る経路だった場合、真ん中の２つのノードのうち、前側を選ぶ
            {
                // For a-b-c, path is [b, c] and this gives b; for a-b-c-d, path is [b, c, d] and
                // the odd branch gives c.
                var node = path[path.Count / 2 - 1];

                return node;
            }
        }

        // ２つのノードを結ぶエッジをグラフに追加
        public void AddEdge(T a, T b)
        {
            // ノードAがグラフにあるかどうか
            if (_graph.TryGetValue(a, out var _a))
                _a.Add(b);
            else
            {
                // Lists are created on demand, so AddNode is optional; a repeated call stores the
                // neighbour again.
                _a = [];
                _graph[a] = _a;
                _a.Add(b);
            }

            // ノードBがグラフにあるかどうか
            if (_graph.TryGetValue(b, out var _b))
                _b.Add(a);
            else
            {
                _b = [];
                _graph[b] = _b;
                _b.Add(a);
            }
        }

        /// <summary>
        /// Maps each node in root's component to its neighbour one step nearer root; root has no
        /// entry.
        /// </summary>
        public Dictionary<T, T> GetParents(T rootNode) => BFS(rootNode).Parents;

        /// <summary>
        /// Breadth-first walk from start: the node farthest from it, that distance, and the node
        /// each reached node was first reached from (start itself has no entry).
        /// </summary>
        private BFSResult<T> BFS(T start)
        {
            // distances doubles as the visited set; the first visit is along a shortest path.
            var distances = new Dictionary<T, int> { [start] = 0 };
            var parents = new Dictionary<T, T>();
            var queue = new Queue<T>();
            queue.Enqueue(start);
            var farestNode = start;
            var longestDistance = 0;

            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                foreach (var neighbor in GetEdges(node))
                {
                    if (distances.ContainsKey(neighbor))
                        continue;

                    distances[neighbor] = distances[node] + 1;
                    parents[neighbor] = node;
                    // Strictly greater, so among equally distant nodes the first one reached wins.
                    if (distances[neighbor] > longestDistance)
                    {
                        longestDistance = distances[neighbor];
                        farestNode = neighbor;
                    }

                    queue.Enqueue(neighbor);
                }
            }

            return new BFSResult<T>(farestNode, longestDistance, parents);
        }
    }
}
