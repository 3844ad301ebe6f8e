// Stand-in for iTweenPath (iTween's companion component; outside code that no registry serves): a named list of
// world-space path nodes. Enabled paths can be found by name (case-insensitive, the first one enabled wins).
using System;
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	private static readonly List<iTweenPath> s_paths = new List<iTweenPath>();

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>() { Vector3.zero, Vector3.zero };

	// Kept equal to the node count; setting it adds or removes nodes at the end, as the inspector does.
	public int nodeCount
	{
		get { return nodes.Count; }
		set
		{
			while (nodes.Count < value)
				nodes.Add(nodes.Count > 0 ? nodes[nodes.Count - 1] : Vector3.zero);
			if (nodes.Count > value)
				nodes.RemoveRange(Math.Max(value, 0), nodes.Count - Math.Max(value, 0));
		}
	}

	private void OnEnable()
	{
		if (!s_paths.Contains(this))
			s_paths.Add(this);
	}

	private void OnDisable()
	{
		s_paths.Remove(this);
	}

	// A copy of the nodes of the path with that name, or null.
	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath path in s_paths)
		{
			if (path != null && string.Equals(path.pathName, requestedName, StringComparison.OrdinalIgnoreCase))
				return path.nodes.ToArray();
		}
		Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
		return null;
	}
}
