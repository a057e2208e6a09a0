/*
 * Builds a two-way graph of item combinations from the combine master data, on the worker thread
 * that the constructor queues. Every recipe result gets a node mapping each material id to its
 * amount, and every material gets a node listing the results it is used in. isInitialized turns
 * true only after parsing finishes. Lookups made before then see an empty or partial graph. The
 * getters return the node's own collections, or shared empty ones, so callers changing them would
 * change the tree.
 */
using System;
using System.Collections.Generic;
using Saga.Threading;

namespace Saga
{

	public class CombineTree
	{
		/// <summary>
		/// One item: the results it feeds into (parents) and its materials with amounts (children).
		/// </summary>
		private class CombineNode
		{
			public int root;
			public List<int> parents = new List<int>();
			public Dictionary<int, int> children = new Dictionary<int, int>();
		}

		/// <summary>
		/// Runs the parse off the main thread through WorkerThread.
		/// </summary>
		private class CombineRequest : WorkRequest
		{
			private CombineTree tree;
			public CombineRequest(CombineTree _tree)
			{
				this.tree = _tree;
			}

			public override void Execute()
			{
				this.tree.ParseWithSetup();
			}
		}

		public bool isInitialized
		{
			get;
			private set;
		}

		private Dictionary<int, CombineNode> nodes = new Dictionary<int, CombineNode>();
		/// <summary>
		/// Visited set for one GetChildrenRecursive call; it is replaced at the start of each call.
		/// </summary>
		private HashSet<int> checkedItems = null;

		private Dictionary<int, int> emptyDictionary = new Dictionary<int, int>();
		private List<int> emptyList = new List<int>();

		public const int TSV_ROOT = 0;
		public const int TSV_CHILD = 1;
		public const int TSV_AMOUNT = 2;
		public const int TSV_COUNT = 3;

		/// <summary>
		/// Returns before parsing is done, so callers must check isInitialized.
		/// </summary>
		public CombineTree()
		{
			isInitialized = false;
			WorkerThread.Instance.PushRequest(new CombineRequest(this));
		}

		private void ParseWithSetup()
		{
			List<CombineData> _combineDatas = GameManager.Instance.master.CombineMaster.Data.combineDatas;

			for(int _rootIndex = 0; _rootIndex < _combineDatas.Count; _rootIndex++) {
				int _root = _combineDatas[_rootIndex].itemId;
				for(int _childIndex = 0; _childIndex < _combineDatas[_rootIndex].materials.Count; _childIndex++) {
					int _child = _combineDatas[_rootIndex].materials[_childIndex].itemId;
					int _amount = _combineDatas[_rootIndex].materials[_childIndex].amount;
					AddRootNode(_root, _child, _amount);
					AddParentNode(_child, _root);
				}
			}
			this.isInitialized = true;
		}

		/// <summary>
		/// When a material repeats within a result's recipe, the first amount is kept.
		/// </summary>
		private void AddRootNode(int root, int child, int amount)
		{
			CombineNode node;
			if(!nodes.TryGetValue(root, out node)) {
				node = new CombineNode() {
					root = root
				};
				nodes.Add(root, node);
			}
			if(!node.children.ContainsKey(child)) {
				node.children.Add(child, amount);
			}
		}

		/// <summary>
		/// A result is listed once per material node, even when the material appears in it several
		/// times.
		/// </summary>
		private void AddParentNode(int child, int parent)
		{
			CombineNode node;
			if(!nodes.TryGetValue(child, out node)) {
				node = new CombineNode() {
					root = child
				};
				nodes.Add(child, node);
			}
			if(!node.parents.Contains(parent)) {
				node.parents.Add(parent);
			}
		}

		private string[] SplitCombineRow(string _itemCombineRow)
		{
			return _itemCombineRow.Split('\t');
		}

		public Dictionary<int, int> GetChildren(int _itemId)
		{
			if(nodes.ContainsKey(_itemId)) {
				return nodes[_itemId].children;
			}
			return emptyDictionary;
		}

		/// <summary>
		/// Example: A needs B×2 and B needs C×3, so [A] gives {B:2, C:3}. Amounts are taken from
		/// each direct recipe and are not multiplied down the chain.
		/// </summary>
		public Dictionary<int, int> GetChildrenRecursive(List<int> _itemIds)
		{
			checkedItems = new HashSet<int>();
			return this.GetChildrenIds(_itemIds);
		}

		private Dictionary<int, int> GetChildrenIds(IEnumerable<int> _itemIds)
		{
			Dictionary<int, int> _children = new Dictionary<int, int>();
			foreach(int _itemId in _itemIds) {
				if(!nodes.ContainsKey(_itemId)) {
					continue;
				}
				// Skipping visited items stops repeats and ends recursion on cyclic recipes.
				if(checkedItems.Contains(_itemId)) {
					continue;
				}
				checkedItems.Add(_itemId);
				foreach(KeyValuePair<int, int> _pair in GetChildren(_itemId)) {
					if(_children.ContainsKey(_pair.Key)) {
						continue;
					}
					_children.Add(_pair.Key, _pair.Value);
				}
			}
			// Recurses one level deeper; a material found at a shallower level keeps its amount.
			if(_children.Count > 0) {
				Dictionary<int, int> _childs = this.GetChildrenIds(_children.Keys);
				foreach(KeyValuePair<int, int> _pair in _childs) {
					if(_children.ContainsKey(_pair.Key)) {
						continue;
					}
					_children.Add(_pair.Key, _pair.Value);
				}
			}
			return _children;
		}

		public bool HasChildren(int _itemId)
		{
			return GetChildren(_itemId).Count != 0;
		}

		/// <summary>
		/// Unknown items get the shared empty list.
		/// </summary>
		public List<int> GetParents(int _itemId)
		{
			if(nodes.ContainsKey(_itemId)) {
				return nodes[_itemId].parents;
			}
			return emptyList;
		}

		public bool HasParents(int _itemId)
		{
			return GetParents(_itemId).Count != 0;
		}
	}
}
